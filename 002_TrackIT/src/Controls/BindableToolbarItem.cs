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

        public bool IsVisible
        {
            get { return (bool)GetValue(IsVisibleProperty); }
            set { SetValue(IsVisibleProperty, value); }
        }

        static void OnIsVisibleChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var item = (BindableToolbarItem)bindable;
            item.page = item.Parent as Page ?? item.page;
            var items = item.page?.ToolbarItems;
            if (items == null)
                return;
            if ((bool)newValue && !items.Contains(item))
                items.Add(item);
            else if (!(bool)newValue)
                items.Remove(item);
        }
    }
}
