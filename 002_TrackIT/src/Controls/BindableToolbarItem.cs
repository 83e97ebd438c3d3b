using Xamarin.Forms;

namespace TrackIT.Controls
{
    /// <summary>
    /// A toolbar item that leaves its page's toolbar while IsVisible is false and comes back when
    /// it turns true. Parent must be set to the page before IsVisible changes.
    /// </summary>
    public class BindableToolbarItem : ToolbarItem
    {
        public static readonly BindableProperty IsVisibleProperty =
            BindableProperty.Create(nameof(IsVisible), typeof(bool), typeof(BindableToolbarItem), true, propertyChanged: OnIsVisibleChanged);

        Page page;
        object appliedContext;

        public bool IsVisible
        {
            get { return (bool)GetValue(IsVisibleProperty); }
            set { SetValue(IsVisibleProperty, value); }
        }

        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();
            appliedContext = BindingContext;
        }

        static void OnIsVisibleChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var item = (BindableToolbarItem)bindable;
            item.page = item.Parent as Page ?? item.page;
            if (item.page == null)
                return;
            // A change that comes with a new binding context arrives while the page is still
            // handing that context to its toolbar items, when their list may not change; it is
            // made when the page appears.
            if (!Equals(item.BindingContext, item.appliedContext))
            {
                item.page.Appearing -= item.OnPageAppearing;
                item.page.Appearing += item.OnPageAppearing;
                return;
            }
            item.UpdateToolbar();
        }

        void OnPageAppearing(object sender, System.EventArgs e)
        {
            page.Appearing -= OnPageAppearing;
            UpdateToolbar();
        }

        void UpdateToolbar()
        {
            var items = page.ToolbarItems;
            if (IsVisible && !items.Contains(this))
                items.Add(this);
            else if (!IsVisible)
                items.Remove(this);
        }
    }
}
