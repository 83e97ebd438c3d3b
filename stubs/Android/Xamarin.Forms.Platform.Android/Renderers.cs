// Stand-in for the renderer base classes of Xamarin.Forms.Platform.Android (the Android platform
// assembly, which no registry serves for this machine): the shapes TrackIT.Droid's renderers
// derive from. No renderer is created here; the pages run without native views.
using System.ComponentModel;
using AColor = Android.Graphics.Color;
using AContext = Android.Content.Context;
using AView = Android.Views.View;
using AViewGroup = Android.Views.ViewGroup;
using EditText = Android.Widget.EditText;
using TextView = Android.Widget.TextView;

namespace Xamarin.Forms.Platform.Android
{
    public class ElementChangedEventArgs<TElement> : System.EventArgs where TElement : Element
    {
        public ElementChangedEventArgs(TElement oldElement, TElement newElement)
        {
            OldElement = oldElement;
            NewElement = newElement;
        }

        public TElement OldElement { get; }

        public TElement NewElement { get; }
    }

    public class VisualElementRenderer<TElement> : AViewGroup, IRegisterable where TElement : VisualElement
    {
        protected VisualElementRenderer() : base(global::Android.App.Application.Context)
        {
        }

        protected VisualElementRenderer(AContext context) : base(context)
        {
        }

        public TElement Element { get; private set; }

        /// <summary>
        /// Xamarin.Forms calls this when it gives the renderer its element, then held in Element;
        /// here nothing sets Element or calls it.
        /// </summary>
        protected virtual void OnElementChanged(ElementChangedEventArgs<TElement> e)
        {
        }
    }

    public class ViewRenderer<TView, TNativeView> : VisualElementRenderer<TView> where TView : View where TNativeView : AView
    {
        protected ViewRenderer(AContext context) : base(context)
        {
        }

        public TNativeView Control { get; private set; }

        protected void SetNativeControl(TNativeView control)
        {
            Control = control;
            AddView(control);
        }
    }

    public class EditorRenderer : ViewRenderer<Editor, EditText>
    {
        public EditorRenderer(AContext context) : base(context)
        {
        }
    }

    public class EntryRenderer : ViewRenderer<Entry, EditText>
    {
        public EntryRenderer(AContext context) : base(context)
        {
        }
    }

    public class PickerRenderer : ViewRenderer<Picker, EditText>
    {
        public PickerRenderer(AContext context) : base(context)
        {
        }
    }

    public class LabelRenderer : ViewRenderer<Label, TextView>
    {
        public LabelRenderer(AContext context) : base(context)
        {
        }
    }

    public class ViewCellRenderer : IRegisterable
    {
        /// <summary>
        /// Xamarin.Forms builds the cell's native view here; this stub returns convertView, or a
        /// new empty view when it is null.
        /// </summary>
        protected virtual AView GetCellCore(Cell item, AView convertView, AViewGroup parent, AContext context) => convertView ?? new AView(context);

        protected virtual void OnCellPropertyChanged(object sender, PropertyChangedEventArgs args)
        {
        }
    }

    public static class ColorExtensions
    {
        public static AColor ToAndroid(this Color self)
        {
            int Channel(double value) => (int)(System.Math.Max(0, System.Math.Min(1, value)) * 255 + 0.5);
            return new AColor(Channel(self.R), Channel(self.G), Channel(self.B), Channel(self.A));
        }
    }
}
