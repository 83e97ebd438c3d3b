/*
 * Gives App one shared logger, taken from the platform's registered log manager.
 */
using Prism.Ioc;
using TrackIT.DependencyServices;
using Xamarin.Forms;
using System.Net.Http;
using Prism.Autofac;
using Prism.Common;
using Xamarin.Forms.Xaml;
using TrackIT.Styles;

namespace TrackIT
{
    public partial class App : PrismApplication
    {
        /// <summary>
        /// Resolved once, at App's static initialization, so an ILogManager must already be
        /// registered.
        /// </summary>
        private static ILogger logger = DependencyService.Get<ILogManager>().GetLog();
    }
}
