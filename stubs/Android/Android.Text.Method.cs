// Stand-in for Android.Text.Method of Xamarin.Android (Mono.Android): the scrolling movement
// method an editor is given.
namespace Android.Text.Method
{
    public interface IMovementMethod
    {
    }

    public class ScrollingMovementMethod : Java.Lang.Object, IMovementMethod
    {
        public static IMovementMethod Instance { get; } = new ScrollingMovementMethod();
    }
}
