using TeDaSharp.Analyses;

// An Analysis together with its Output settings, as handed between the components

namespace Quarelin.StructuralElements
{
    public class StructuralAnalysis
    {
        private Analysis analysis;
        private Output output;

        public Analysis Analysis { get => analysis; set => analysis = value; }
        public Output Output { get => output; set => output = value; }

        public StructuralAnalysis()
        {
        }

        public StructuralAnalysis(Analysis Analysis)
        {
            this.Analysis = Analysis;
        }
    }
}
