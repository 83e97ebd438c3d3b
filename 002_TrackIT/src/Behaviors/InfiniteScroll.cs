/*
 * A ListView behavior that watches each item as it appears and compares it with the last element
 * of the list's ItemsSource to decide when to ask for more. It copies the list's binding context
 * when attached and again on every change, so a command bound against that context resolves. Both
 * handlers are unhooked on detach.
 */
using System;
using System.Collections;
using System.Windows.Input;
using Xamarin.Forms;

namespace TrackIT.Behaviors
{
    /// <summary>
    /// Runs LoadMoreCommand when the list's last item appears, if the command can run. The
    /// behavior takes the list's binding context so the command can be bound in XAML.
    /// </summary>
    public class InfiniteScroll : Behavior<ListView>
    {
        public static readonly BindableProperty LoadMoreCommandProperty =
            BindableProperty.Create(nameof(LoadMoreCommand), typeof(ICommand), typeof(InfiniteScroll));

        public ICommand LoadMoreCommand
        {
            get { return (ICommand)GetValue(LoadMoreCommandProperty); }
            set { SetValue(LoadMoreCommandProperty, value); }
        }

        protected override void OnAttachedTo(ListView list)
        {
            base.OnAttachedTo(list);
            // Copied here because a context the list already had raises no BindingContextChanged
            // after attaching.
            BindingContext = list.BindingContext;
            list.BindingContextChanged += OnListBindingContextChanged;
            list.ItemAppearing += OnItemAppearing;
        }

        protected override void OnDetachingFrom(ListView list)
        {
            list.BindingContextChanged -= OnListBindingContextChanged;
            list.ItemAppearing -= OnItemAppearing;
            base.OnDetachingFrom(list);
        }

        void OnListBindingContextChanged(object sender, EventArgs e)
        {
            BindingContext = ((ListView)sender).BindingContext;
        }

        void OnItemAppearing(object sender, ItemVisibilityEventArgs e)
        {
            var items = ((ListView)sender).ItemsSource as IList;
            // An ItemsSource that is not an IList, or is empty, never triggers. Equals uses the
            // items' own equality, so an item equal to the last one also triggers when it appears.
            if (items != null && items.Count > 0 && Equals(e.Item, items[items.Count - 1]) && LoadMoreCommand != null && LoadMoreCommand.CanExecute(null))
            {
                LoadMoreCommand.Execute(null);
            }
        }
    }
}
