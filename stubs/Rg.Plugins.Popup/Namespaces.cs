// Stand-in for Rg.Plugins.Popup's Events and Animations namespaces, which the app only imports
// (a C# using and XAML xmlns declarations); no member of them is used, so each holds only an
// internal marker that makes the namespace exist in this assembly.
namespace Rg.Plugins.Popup.Events
{
    internal static class NamespaceMarker
    {
    }
}

namespace Rg.Plugins.Popup.Animations
{
    internal static class NamespaceMarker
    {
    }
}
