using System;
using System.ComponentModel;
using Android.Content;
using Android.Webkit;
using TrackIT.Droid.Renderers;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

[assembly: ExportRenderer(typeof(Xamarin.Forms.WebView), typeof(TrackIT.Droid.Renderers.WebViewRenderer))]
namespace TrackIT.Droid.Renderers
{
    /// <summary>
    /// Shows HTML sources and opens tapped links outside the app.
    /// </summary>
    public class WebViewRenderer : ViewRenderer<Xamarin.Forms.WebView, Android.Webkit.WebView>
    {
        private Android.Webkit.WebView AndroidWebView; 

        public WebViewRenderer(Context context) : base(context)
        {
        }
        protected override void OnElementChanged(ElementChangedEventArgs<Xamarin.Forms.WebView> e)
        {
            base.OnElementChanged(e);

            // The native view is built once; later element changes reuse it.
            if (Control == null)
            {
                AndroidWebView = new Android.Webkit.WebView(Context);

                AndroidWebView.SetWebViewClient(new Client());

                Xamarin.Forms.WebView view = e.NewElement;

                (view.Source as HtmlWebViewSource).PropertyChanged += WebViewRenderer_PropertyChanged;

                AndroidWebView.Settings.JavaScriptEnabled = true;

                SetNativeControl(AndroidWebView);
            }
        }

        private void WebViewRenderer_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only changes to Html reload the page.
            if (e.PropertyName == "Html") {
                var data = (sender as HtmlWebViewSource).Html;

                AndroidWebView.LoadDataWithBaseURL(null, data, "text/html; charset=utf-8", "base64", null);
            }
        }

        private class Client : WebViewClient
        {
            /// <summary>
            /// Each navigation goes to the system launcher, and returning true keeps the page from
            /// loading it.
            /// </summary>
            public override bool ShouldOverrideUrlLoading(Android.Webkit.WebView view, IWebResourceRequest request)
            {
                try
                {
                    Launcher.OpenAsync(new UriBuilder(request.Url?.ToString()).Uri);
                }
                catch { }
                return true;
            }
        }
    }
}
