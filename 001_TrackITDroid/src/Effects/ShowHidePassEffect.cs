using Android.Text.Method;
using Android.Views;
using Android.Widget;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

[assembly: ResolutionGroupName("Xamarin")]
[assembly: ExportEffect(typeof(TrackIT.Droid.Effects.ShowHidePassEffect), "ShowHidePassEffect")]
namespace TrackIT.Droid.Effects
{
    /// <summary>
    /// Puts the eye icon at the end of the password field; a tap on it shows the hidden password,
    /// the next one hides it again.
    /// </summary>
    public class ShowHidePassEffect : PlatformEffect
    {
        protected override void OnAttached()
        {
            var editText = (EditText)Control;
            editText.SetCompoundDrawablesRelativeWithIntrinsicBounds(0, 0, Resource.Drawable.HidePass, 0);
            editText.SetOnTouchListener(new IconTouchListener());
        }

        protected override void OnDetached()
        {
        }

        private class IconTouchListener : Java.Lang.Object, Android.Views.View.IOnTouchListener
        {
            /// <summary>
            /// Only a touch that ends on the icon switches; any other touch goes on to the field.
            /// </summary>
            public bool OnTouch(Android.Views.View v, MotionEvent e)
            {
                var editText = (EditText)v;
                if (e.Action != MotionEventActions.Up || e.GetX() < editText.Width - editText.TotalPaddingRight)
                {
                    return false;
                }
                editText.TransformationMethod = editText.TransformationMethod is HideReturnsTransformationMethod
                    ? (ITransformationMethod)PasswordTransformationMethod.Instance
                    : HideReturnsTransformationMethod.Instance;
                return true;
            }
        }
    }
}
