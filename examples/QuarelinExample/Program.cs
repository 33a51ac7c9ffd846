// The start: plays the host (Rhino + Grasshopper stand-ins) and runs a Quarelin definition.
namespace QuarelinExample
{
    class Program
    {
        static void Main(string[] args)
        {
        }
    }
}
