// Stand-in for Android.Views and Android.Views.InputMethods of Xamarin.Android (Mono.Android):
// views as plain property bags with the members TrackIT.Droid's renderers use. Nothing is laid
// out or drawn: no renderer runs here.
using System;
using Android.Content;
using Android.Content.Res;
using Android.Graphics;
using Android.Graphics.Drawables;

namespace Android.Views
{
    public class View : Java.Lang.Object
    {
        public View(Context context)
        {
            Context = context;
        }

        public Context Context { get; }

        public Resources Resources => Context.Resources;

        public IViewParent Parent { get; internal set; }

        public Drawable Background { get; set; }

        public ViewGroup.LayoutParams LayoutParameters { get; set; }

        public ViewStates Visibility { get; set; }

        public OverScrollMode OverScrollMode { get; set; }

        public ScrollbarStyles ScrollBarStyle { get; set; }

        public bool VerticalScrollBarEnabled { get; set; }

        /// <summary>
        /// This is always 0 here, because nothing is laid out; on Android it gives the view's
        /// measured width.
        /// </summary>
        public int Width { get; }

        /// <summary>
        /// No member of this stub raises Click, unlike Android, where a tap on the view raises it.
        /// </summary>
        public event EventHandler Click;

        public void SetPadding(int left, int top, int right, int bottom)
        {
        }

        public void SetBackgroundColor(Color color)
        {
            Background = new ColorDrawable(color);
        }

        public void SetBackground(Drawable background)
        {
            Background = background;
        }

        /// <summary>
        /// The listener is dropped, so OnTouch is never called, unlike Android, which passes it
        /// each touch on the view.
        /// </summary>
        public void SetOnTouchListener(IOnTouchListener listener)
        {
        }

        public void ClearFocus()
        {
        }

        protected void InitializeScrollbars(TypedArray a)
        {
        }

        protected virtual void DispatchDraw(Canvas canvas)
        {
        }

        public interface IOnTouchListener
        {
            bool OnTouch(View v, MotionEvent e);
        }
    }

    public interface IViewParent
    {
        void RequestDisallowInterceptTouchEvent(bool disallowIntercept);
    }

    public class ViewGroup : View, IViewParent
    {
        public ViewGroup(Context context) : base(context)
        {
        }

        public DescendantFocusability DescendantFocusability { get; set; }

        /// <summary>
        /// Only the child's Parent is set; no child list is kept, unlike Android, which adds the
        /// child to the group for layout and drawing.
        /// </summary>
        public void AddView(View child)
        {
            child.Parent = this;
        }

        public void RequestDisallowInterceptTouchEvent(bool disallowIntercept)
        {
        }

        public class LayoutParams : Java.Lang.Object
        {
            public LayoutParams(int width, int height)
            {
                Width = width;
                Height = height;
            }

            public int Width { get; set; }

            public int Height { get; set; }
        }

        public class MarginLayoutParams : LayoutParams
        {
            public MarginLayoutParams(LayoutParams source) : base(source?.Width ?? 0, source?.Height ?? 0)
            {
            }

            public int LeftMargin { get; set; }

            public int TopMargin { get; set; }

            public int RightMargin { get; set; }

            public int BottomMargin { get; set; }

            public void SetMargins(int left, int top, int right, int bottom)
            {
                LeftMargin = left;
                TopMargin = top;
                RightMargin = right;
                BottomMargin = bottom;
            }
        }
    }

    public class MotionEvent : Java.Lang.Object
    {
        public MotionEventActions Action { get; set; }

        public MotionEventActions ActionMasked => Action & MotionEventActions.Mask;

        public float X { get; set; }

        public float GetX() => X;
    }

    [Flags]
    public enum MotionEventActions
    {
        Down = 0,
        Up = 1,
        Mask = 0xff,
    }

    [Flags]
    public enum GravityFlags
    {
        Left = 3,
        Right = 5,
    }

    public enum ViewStates
    {
        Visible = 0,
    }

    public enum OverScrollMode
    {
        Always = 0,
    }

    public enum ScrollbarStyles
    {
        InsideInset = 0x01000000,
    }

    public enum DescendantFocusability
    {
        BlockDescendants = 0x60000,
    }
}

namespace Android.Views.InputMethods
{
    public enum ImeAction
    {
        Unspecified = 0,
    }

    [Flags]
    public enum ImeFlags
    {
        NoExtractUi = 0x10000000,
    }
}
