// Stand-in for Xamarin.Forms.Forms.Init of Xamarin.Forms.Platform.Android (the Android platform
// assembly, which no registry serves for this machine), written from Xamarin.Forms' public API:
// it installs the platform services Xamarin.Forms needs (main thread, timers, animations, named
// sizes, system resources, RuntimePlatform "Android") and shows each alert and action sheet a
// page asks for, printing it and answering it as StandIn.AndroidState says.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using StandIn;
using Xamarin.Forms.Internals;

namespace Xamarin.Forms
{
    public static class Forms
    {
        private static readonly object alertSubscriber = new object();

        static Forms()
        {
            MessagingCenter.Subscribe<Page, AlertArguments>(alertSubscriber, Page.AlertSignalName, (page, arguments) => ShowAlert(arguments));
            MessagingCenter.Subscribe<Page, ActionSheetArguments>(alertSubscriber, Page.ActionSheetSignalName, (page, arguments) => ShowActionSheet(arguments));
        }

        public static void Init(global::Android.Content.Context activity, global::Android.OS.Bundle bundle)
        {
            Device.PlatformServices = new Platform.Android.AndroidPlatformServices();
            Device.Info = new Platform.Android.AndroidDeviceInfo();
            Device.SetIdiom(TargetIdiom.Phone);
            DependencyService.Register<ISystemResourcesProvider, Platform.Android.AndroidSystemResourcesProvider>();
            Registrar.RegisterAll(new[] { typeof(ExportRendererAttribute) });
        }

        private static void ShowAlert(AlertArguments arguments)
        {
            var buttons = new[] { arguments.Accept, arguments.Cancel }.Where(button => button != null).ToArray();
            bool accepted = arguments.Accept != null && (AndroidState.AcceptAlerts || arguments.Cancel == null);
            string answer = accepted ? arguments.Accept : arguments.Cancel;
            AndroidState.Record(AndroidState.AlertList, new AndroidState.Alert { Kind = "alert", Title = arguments.Title, Message = arguments.Message, Buttons = buttons, Answer = answer });
            Console.WriteLine($"alert: {arguments.Title}: {arguments.Message} [{string.Join(" | ", buttons)}] -> {answer}");
            arguments.SetResult(accepted);
        }

        private static void ShowActionSheet(ActionSheetArguments arguments)
        {
            var choices = new[] { arguments.Destruction }.Concat(arguments.Buttons ?? Enumerable.Empty<string>()).Where(button => button != null).ToArray();
            var buttons = choices.Concat(new[] { arguments.Cancel }).Where(button => button != null).ToArray();
            string wanted = AndroidState.ActionSheetAnswer;
            string answer = wanted == null ? choices.FirstOrDefault() ?? arguments.Cancel : buttons.Contains(wanted) ? wanted : arguments.Cancel;
            AndroidState.Record(AndroidState.AlertList, new AndroidState.Alert { Kind = "action sheet", Title = arguments.Title, Buttons = buttons, Answer = answer });
            Console.WriteLine($"action sheet: {arguments.Title} [{string.Join(" | ", buttons)}] -> {answer}");
            arguments.SetResult(answer);
        }
    }

    [AttributeUsage(AttributeTargets.Assembly, AllowMultiple = true)]
    public sealed class ExportRendererAttribute : HandlerAttribute
    {
        public ExportRendererAttribute(Type handler, Type target) : base(handler, target)
        {
        }
    }
}

namespace Xamarin.Forms.Platform.Android
{
    /// <summary>
    /// There is no UI thread: work for the main thread runs on the calling thread, but one piece
    /// at a time, as on the main thread.
    /// </summary>
    internal class AndroidPlatformServices : IPlatformServices
    {
        private static readonly Queue<Action> mainThreadWork = new Queue<Action>();
        private static bool mainThreadBusy;

        public bool IsInvokeRequired => false;

        public string RuntimePlatform => Device.Android;

        public OSAppTheme RequestedTheme => OSAppTheme.Light;

        /// <summary>
        /// Runs the action at once, unless other main-thread work runs (on another thread, or the
        /// work that posts this): then the action runs after it, in order, and the call returns.
        /// </summary>
        public void BeginInvokeOnMainThread(Action action)
        {
            lock (mainThreadWork)
            {
                mainThreadWork.Enqueue(action);
                if (mainThreadBusy)
                {
                    return;
                }
                mainThreadBusy = true;
            }
            while (true)
            {
                Action next;
                lock (mainThreadWork)
                {
                    if (mainThreadWork.Count == 0)
                    {
                        mainThreadBusy = false;
                        return;
                    }
                    next = mainThreadWork.Dequeue();
                }
                try
                {
                    next();
                }
                catch
                {
                    lock (mainThreadWork)
                    {
                        mainThreadBusy = false;
                    }
                    throw;
                }
            }
        }

        public Ticker CreateTicker() => new TimerTicker();

        public Assembly[] GetAssemblies() => AppDomain.CurrentDomain.GetAssemblies();

        public string GetHash(string input) => GetMD5Hash(input);

        public string GetMD5Hash(string input)
        {
            using (var md5 = MD5.Create())
            {
                return string.Concat(md5.ComputeHash(Encoding.UTF8.GetBytes(input)).Select(b => b.ToString("x2")));
            }
        }

        public Color GetNamedColor(string name) => Color.Default;

        /// <summary>Android's text sizes, in scaled pixels.</summary>
        public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes)
        {
            switch (size)
            {
                case NamedSize.Micro: return 10;
                case NamedSize.Medium: return 17;
                case NamedSize.Large: return 22;
                case NamedSize.Body: return 16;
                case NamedSize.Header: return 96;
                case NamedSize.Title: return 24;
                case NamedSize.Subtitle: return 16;
                case NamedSize.Caption: return 12;
                default: return 14;
            }
        }

        public SizeRequest GetNativeSize(VisualElement view, double widthConstraint, double heightConstraint) => new SizeRequest(new Size(0, 0));

        public async Task<Stream> GetStreamAsync(Uri uri, CancellationToken cancellationToken)
        {
            using (var client = new HttpClient())
            {
                var response = await client.GetAsync(uri, cancellationToken).ConfigureAwait(false);
                response.EnsureSuccessStatusCode();
                return new MemoryStream(await response.Content.ReadAsByteArrayAsync().ConfigureAwait(false));
            }
        }

        public IIsolatedStorageFile GetUserStoreForApplication() => throw new NotSupportedException("No isolated storage on the Android stand-in.");

        /// <summary>The system opens the address in another app: the device stand-in's Launcher.</summary>
        public void OpenUriAction(Uri uri)
        {
            Xamarin.Essentials.Launcher.OpenAsync(uri);
        }

        public void QuitApplication()
        {
            Console.WriteLine("quit");
        }

        /// <summary>Runs the callback every interval, on a pool thread, until it returns false.</summary>
        public void StartTimer(TimeSpan interval, Func<bool> callback)
        {
            Timer timer = null;
            timer = new Timer(_ =>
            {
                if (callback())
                {
                    timer.Change(interval, Timeout.InfiniteTimeSpan);
                }
                else
                {
                    timer.Dispose();
                }
            });
            timer.Change(interval, Timeout.InfiniteTimeSpan);
        }
    }

    /// <summary>Drives Xamarin.Forms' animations at about 60 frames a second.</summary>
    internal class TimerTicker : Ticker
    {
        private Timer timer;

        protected override void EnableTimer()
        {
            timer = new Timer(_ => SendSignals(), null, 16, 16);
        }

        protected override void DisableTimer()
        {
            timer?.Dispose();
            timer = null;
        }
    }

    /// <summary>A 1080 x 1920 phone screen at 420 dpi.</summary>
    internal class AndroidDeviceInfo : DeviceInfo
    {
        public override Size PixelScreenSize => new Size(1080, 1920);

        public override Size ScaledScreenSize => new Size(PixelScreenSize.Width / ScalingFactor, PixelScreenSize.Height / ScalingFactor);

        public override double ScalingFactor => 2.625;
    }

    /// <summary>The system's resources; the app uses none of Device.Styles.</summary>
    internal class AndroidSystemResourcesProvider : ISystemResourcesProvider
    {
        public IResourceDictionary GetSystemResources() => new ResourceDictionary();
    }
}
