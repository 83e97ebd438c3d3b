/*
 * A StackLayout holding a header followed by one body, rebuilt by ShowChildren whenever the
 * header, either fixed view, the template or IsExpanded changes. The template body is built once
 * and cached in secondaryView until the template changes. Height properties go through BodyHeight
 * into that cached body's HeightRequest. Expanding animates the cached body's HeightRequest up
 * from 0, and IsExpandChanged fires after every change of IsExpanded.
 */
using System;
using Xamarin.Forms;

namespace TrackIT.Renderers
{
    /// <summary>
    /// A section with a header (PrimaryView) and a body made from SecondaryViewTemplate that shows
    /// while IsExpanded is true; a tap on TouchHandlerView toggles it. The body is
    /// SecondaryViewHeightRequest high when that is set, else StaticHeight plus RHeight for each of
    /// Count rows when either height is set, and grows open over ExpandAnimationLength
    /// milliseconds. In the other form, ExpandedView and CollapsedView take the body's place by
    /// turns.
    /// </summary>
    public class ExpandableView : StackLayout
    {
        public static readonly BindableProperty PrimaryViewProperty =
            BindableProperty.Create(nameof(PrimaryView), typeof(View), typeof(ExpandableView), propertyChanged: OnLayoutChanged);

        public static readonly BindableProperty SecondaryViewTemplateProperty =
            BindableProperty.Create(nameof(SecondaryViewTemplate), typeof(DataTemplate), typeof(ExpandableView), propertyChanged: OnTemplateChanged);

        public static readonly BindableProperty ExpandedViewProperty =
            BindableProperty.Create(nameof(ExpandedView), typeof(View), typeof(ExpandableView), propertyChanged: OnLayoutChanged);

        public static readonly BindableProperty CollapsedViewProperty =
            BindableProperty.Create(nameof(CollapsedView), typeof(View), typeof(ExpandableView), propertyChanged: OnLayoutChanged);

        /// <summary>
        /// TwoWay, so a tap that flips IsExpanded is written back to a bound source.
        /// </summary>
        public static readonly BindableProperty IsExpandedProperty =
            BindableProperty.Create(nameof(IsExpanded), typeof(bool), typeof(ExpandableView), false, BindingMode.TwoWay, propertyChanged: OnIsExpandedChanged);

        public static readonly BindableProperty ExpandAnimationLengthProperty =
            BindableProperty.Create(nameof(ExpandAnimationLength), typeof(uint), typeof(ExpandableView), 250u);

        /// <summary>
        /// -1 means unset; any value from 0 up wins over StaticHeight, RHeight and Count in
        /// BodyHeight.
        /// </summary>
        public static readonly BindableProperty SecondaryViewHeightRequestProperty =
            BindableProperty.Create(nameof(SecondaryViewHeightRequest), typeof(double), typeof(ExpandableView), -1d, propertyChanged: OnHeightChanged);

        public static readonly BindableProperty StaticHeightProperty =
            BindableProperty.Create(nameof(StaticHeight), typeof(int), typeof(ExpandableView), 0, propertyChanged: OnHeightChanged);

        public static readonly BindableProperty RHeightProperty =
            BindableProperty.Create(nameof(RHeight), typeof(int), typeof(ExpandableView), 0, propertyChanged: OnHeightChanged);

        public static readonly BindableProperty CountProperty =
            BindableProperty.Create(nameof(Count), typeof(int), typeof(ExpandableView), 0, propertyChanged: OnHeightChanged);

        /// <summary>
        /// The body built from SecondaryViewTemplate, reused on each expand instead of being
        /// rebuilt; only OnTemplateChanged clears it.
        /// </summary>
        View secondaryView;
        View touchHandlerView;
        /// <summary>
        /// One recognizer, moved from view to view by the TouchHandlerView setter.
        /// </summary>
        readonly TapGestureRecognizer toggle;

        public event EventHandler<ExpandChangedEventArgs> IsExpandChanged;

        public ExpandableView()
        {
            // Removes the StackLayout gap between header and body.
            Spacing = 0;
            toggle = new TapGestureRecognizer();
            // Setting IsExpanded runs OnIsExpandedChanged, which rebuilds the children and may
            // animate.
            toggle.Tapped += (sender, e) => IsExpanded = !IsExpanded;
        }

        public View PrimaryView
        {
            get { return (View)GetValue(PrimaryViewProperty); }
            set { SetValue(PrimaryViewProperty, value); }
        }

        public DataTemplate SecondaryViewTemplate
        {
            get { return (DataTemplate)GetValue(SecondaryViewTemplateProperty); }
            set { SetValue(SecondaryViewTemplateProperty, value); }
        }

        public View ExpandedView
        {
            get { return (View)GetValue(ExpandedViewProperty); }
            set { SetValue(ExpandedViewProperty, value); }
        }

        public View CollapsedView
        {
            get { return (View)GetValue(CollapsedViewProperty); }
            set { SetValue(CollapsedViewProperty, value); }
        }

        public bool IsExpanded
        {
            get { return (bool)GetValue(IsExpandedProperty); }
            set { SetValue(IsExpandedProperty, value); }
        }

        public uint ExpandAnimationLength
        {
            get { return (uint)GetValue(ExpandAnimationLengthProperty); }
            set { SetValue(ExpandAnimationLengthProperty, value); }
        }

        public double SecondaryViewHeightRequest
        {
            get { return (double)GetValue(SecondaryViewHeightRequestProperty); }
            set { SetValue(SecondaryViewHeightRequestProperty, value); }
        }

        public int StaticHeight
        {
            get { return (int)GetValue(StaticHeightProperty); }
            set { SetValue(StaticHeightProperty, value); }
        }

        public int RHeight
        {
            get { return (int)GetValue(RHeightProperty); }
            set { SetValue(RHeightProperty, value); }
        }

        public int Count
        {
            get { return (int)GetValue(CountProperty); }
            set { SetValue(CountProperty, value); }
        }

        public View TouchHandlerView
        {
            get { return touchHandlerView; }
            set
            {
                // Taken off the previous view first, so a replaced header no longer toggles.
                touchHandlerView?.GestureRecognizers.Remove(toggle);
                touchHandlerView = value;
                touchHandlerView?.GestureRecognizers.Add(toggle);
            }
        }

        double BodyHeight
        {
            get
            {
                if (SecondaryViewHeightRequest >= 0)
                    return SecondaryViewHeightRequest;
                // For example, StaticHeight 40, RHeight 30 and Count 3 give 40 + 30 × 3 = 130.
                // With both heights 0 the result is -1, the unset HeightRequest, so the body sizes
                // itself and Count alone has no effect.
                return StaticHeight > 0 || RHeight > 0 ? StaticHeight + RHeight * Count : -1;
            }
        }

        static void OnLayoutChanged(BindableObject bindable, object oldValue, object newValue)
        {
            ((ExpandableView)bindable).ShowChildren();
        }

        static void OnTemplateChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var view = (ExpandableView)bindable;
            // Dropping the cache makes the next ShowChildren build the body from the new template.
            view.secondaryView = null;
            view.ShowChildren();
        }

        static void OnHeightChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var view = (ExpandableView)bindable;
            // A body that is not built yet gets these heights when CreateSecondaryView makes it.
            if (view.secondaryView != null)
                view.secondaryView.HeightRequest = view.BodyHeight;
        }

        static void OnIsExpandedChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var view = (ExpandableView)bindable;
            // Runs first, so the body is already a child when its height starts to animate.
            view.ShowChildren();
            var height = view.BodyHeight;
            // Only the cached template body animates, and only to a positive height; with no
            // height set, it appears at full size at once. Collapsing has no animation:
            // ShowChildren simply removes the body.
            if (view.IsExpanded && view.secondaryView != null && height > 0)
            {
                var body = view.secondaryView;
                // Stops a running expansion, so quick toggles restart from 0 instead of two
                // animations writing HeightRequest.
                view.AbortAnimation("Expand");
                new Animation(value => body.HeightRequest = value, 0, height)
                    .Commit(view, "Expand", length: view.ExpandAnimationLength);
            }
            // Fires on every change of IsExpanded, whether it came from a tap or a binding, after
            // the children have been rebuilt.
            view.IsExpandChanged?.Invoke(view, new ExpandChangedEventArgs(view.IsExpanded));
        }

        void ShowChildren()
        {
            // Clearing and re-adding puts the header back first on every rebuild, whatever was
            // shown before.
            Children.Clear();
            if (PrimaryView != null)
                Children.Add(PrimaryView);
            // An ExpandedView takes precedence over the template. When collapsed, only
            // CollapsedView is shown, or nothing.
            var body = IsExpanded ? ExpandedView ?? CreateSecondaryView() : CollapsedView;
            if (body != null)
                Children.Add(body);
        }

        View CreateSecondaryView()
        {
            // Built at most once per template; its height is taken from the height properties at
            // the moment it is created.
            if (secondaryView == null && SecondaryViewTemplate != null)
            {
                secondaryView = (View)SecondaryViewTemplate.CreateContent();
                secondaryView.HeightRequest = BodyHeight;
            }
            return secondaryView;
        }
    }
}
