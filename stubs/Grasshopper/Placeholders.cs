// Stand-in for Grasshopper: namespaces the plug-in names in using directives but takes nothing from.
namespace Grasshopper.Kernel.Attributes
{
    internal static class NamespacePlaceholder { }
}

namespace Grasshopper.Kernel.Parameters
{
    internal static class NamespacePlaceholder { }
}
