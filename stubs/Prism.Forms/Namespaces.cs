// Stand-in for Prism's Services, Common, Events and AppModel namespaces, which the app only
// imports (C# using lines); no member of them is used, so each holds only an internal marker that
// makes the namespace exist in this assembly. Prism.Services deliberately holds no IDeviceService:
// the app's own TrackIT.Services.Device.IDeviceService is imported beside it.
namespace Prism.Services
{
    internal static class NamespaceMarker
    {
    }
}

namespace Prism.Common
{
    internal static class NamespaceMarker
    {
    }
}

namespace Prism.Events
{
    internal static class NamespaceMarker
    {
    }
}

namespace Prism.AppModel
{
    internal static class NamespaceMarker
    {
    }
}
