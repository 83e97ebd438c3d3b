/*
 * Renders every Forms WebView as a native WebView with JavaScript enabled that shows HTML strings.
 * Links the user taps are handed to the system through the Essentials launcher instead of opening
 * in the view. The renderer subscribes to the element's HTML source when the element changes and
 * unsubscribes on element swaps and on Dispose, so a source never calls back into a renderer it no
 * longer belongs to.
 */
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
    public class WebViewRenderer : ViewRenderer<Xamarin.Forms.WebView, Android.Webkit.WebView>
    {
        /// <summary>
        /// Kept alongside Control so the property handler can load data into the view created here.
        /// </summary>
        private Android.Webkit.WebView AndroidWebView; 

        public WebViewRenderer(Context context) : base(context)
        {
        }
        protected override void OnElementChanged(ElementChangedEventArgs<Xamarin.Forms.WebView> e)
        {
            base.OnElementChanged(e);

            // Control is null only on first attach, so the native view is built once per renderer
            // and reused if the element changes.
            if (Control == null)
            {
                AndroidWebView = new Android.Webkit.WebView(Context);

                AndroidWebView.SetWebViewClient(new Client());

                AndroidWebView.Settings.JavaScriptEnabled = true;

                SetNativeControl(AndroidWebView);
            }

            // Only an HTML source is followed: the old element's is let go, and the new one's Html
            // loads now and again on each change.
            if (e.OldElement?.Source is HtmlWebViewSource oldSource)
                oldSource.PropertyChanged -= WebViewRenderer_PropertyChanged;

            if (e.NewElement?.Source is HtmlWebViewSource source)
            {
                source.PropertyChanged += WebViewRenderer_PropertyChanged;
                if (source.Html != null)
                    WebViewRenderer_PropertyChanged(source, new PropertyChangedEventArgs("Html"));
            }
        }

        /// <summary>
        /// Detaches from the current element's HTML source so its later changes no longer reach
        /// this disposed renderer.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && Element?.Source is HtmlWebViewSource source)
                source.PropertyChanged -= WebViewRenderer_PropertyChanged;
            base.Dispose(disposing);
        }

        private void WebViewRenderer_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "Html") {
                var data = (sender as HtmlWebViewSource).Html;

                // The HTML string is passed with no base URL and no history URL.
                AndroidWebView.LoadDataWithBaseURL(null, data, "text/html; charset=utf-8", "base64", null);
            }
        }

        private class Client : WebViewClient
        {
            /// <summary>
            /// Returning true cancels the WebView's own navigation. The URL goes to the launcher
            /// instead. A null or unparsable URL throws in UriBuilder, the error is swallowed, and
            /// the page stays where it is.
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
