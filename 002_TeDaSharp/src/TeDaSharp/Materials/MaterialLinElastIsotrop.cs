namespace TeDaSharp.Materials
{
    /// <summary>
    /// linear elastic isotropic material (LIN_ELAST_ISOTROPIC)
    /// </summary>
    public class MaterialLinElastIsotrop : ElementMaterial
    {
        /// <param name="nonlinear">material nonlinearity flag (0 = linear elastic), not written</param>
        public MaterialLinElastIsotrop(int id, string name, string type, double youngsModulus, double nue, double density, double alphaT, int nonlinear, double yieldStrength)
            : base(id, name, type, youngsModulus, nue, density, alphaT, yieldStrength) { }
    }
}
