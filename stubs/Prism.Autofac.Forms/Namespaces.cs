// Stand-in for the Prism.Autofac.Forms namespace, which the app only imports (a C# using line); no
// member of it is used, so it holds only an internal marker that makes the namespace exist.
namespace Prism.Autofac.Forms
{
    internal static class NamespaceMarker
    {
    }
}
