// Stand-in for Android.Webkit of Xamarin.Android (Mono.Android): the web view shapes that
// TrackIT.Droid's WebViewRenderer uses. No page is loaded or shown: no renderer runs here.
using Android.Content;
using Android.Views;

namespace Android.Webkit
{
    public class WebView : ViewGroup
    {
        public WebView(Context context) : base(context)
        {
        }

        public WebSettings Settings { get; } = new WebSettings();

        public WebViewClient WebViewClient { get; private set; }

        public void SetWebViewClient(WebViewClient client)
        {
            WebViewClient = client;
        }

        public void LoadDataWithBaseURL(string baseUrl, string data, string mimeType, string encoding, string historyUrl)
        {
        }
    }

    public class WebSettings : Java.Lang.Object
    {
        public bool JavaScriptEnabled { get; set; }
    }

    public class WebViewClient : Java.Lang.Object
    {
        public virtual bool ShouldOverrideUrlLoading(WebView view, IWebResourceRequest request) => false;
    }

    public interface IWebResourceRequest
    {
        Android.Net.Uri Url { get; }
    }
}
