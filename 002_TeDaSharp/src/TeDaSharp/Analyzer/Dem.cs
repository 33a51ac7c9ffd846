/*
 * Declares two parameterless callback delegate types and a generic struct that maps integer keys
 * to solution values kept in key order.
 */
using System.Collections.Generic;
using Rhino;


using System.Windows.Forms;

namespace TeDaSharp
{
    public delegate void AnalysesChanged();

    public delegate void MaterialChanged();
}

namespace TeDaSharp.DEM
{
    public struct SolutionVariable<T>
    {
        public SortedDictionary<int, T> solution_data;
    }
}
