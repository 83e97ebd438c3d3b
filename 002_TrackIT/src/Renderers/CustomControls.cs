/*
 * Provides Xamarin.Forms controls and event-argument types. BindableStackLayout keeps its Children
 * in step with an assigned ObservableCollection<View> by handling collection-change events, and
 * separately swaps a single view in and out through Item. CustomPicker adds a bindable string
 * Image and CustomLabel a plain LetterSpacing value. The two EventArgs classes carry an expand
 * status or flag that is fixed when they are constructed.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using Xamarin.Forms;

namespace TrackIT.Renderers
{
    internal class BindableStackLayout : StackLayout
    {
        /// <summary>
        /// The new keyword hides a member of StackLayout with the same name. When a collection is
        /// assigned, the change callback subscribes to it (and lets go of the one it replaces), so
        /// views added or removed later are mirrored into Children. Views already in the
        /// collection at that moment are not added.
        /// </summary>
        public static new readonly BindableProperty ItemsProperty = BindableProperty.Create("Items", typeof(ObservableCollection<View>),
                            typeof(BindableStackLayout), null, BindingMode.OneWay,
                            null, (BindableObject bindable, object oldValue, object newValue) =>
                            {
                                if (oldValue is ObservableCollection<View> old)
                                    old.CollectionChanged -= (bindable as BindableStackLayout).Items_CollectionChanged;
                                if (newValue is ObservableCollection<View> items)
                                    items.CollectionChanged += (bindable as BindableStackLayout).Items_CollectionChanged;
                            });

        private void Items_CollectionChanged(object coll, NotifyCollectionChangedEventArgs arg)
        {
            // Only Add and Remove are mirrored. Replace, Move and Reset, which Clear() raises,
            // leave Children as it is.
            switch (arg.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    // Each new view is appended to the end of Children regardless of
                    // arg.NewStartingIndex, so Items.Insert(0, v) still places v last.
                    foreach (object item in arg.NewItems)
                        Children.Add(item as View);
                    break;

                case NotifyCollectionChangedAction.Remove:
                    // Removal is by reference, so the view leaves Children wherever it sits, even
                    // if it arrived through Item or a direct Children.Add.
                    foreach (object item in arg.OldItems)
                        Children.Remove(item as View);
                    break;
            };
        }

        /// <summary>
        /// This returns null until a collection is assigned, because the default value is null.
        /// </summary>
        public ObservableCollection<View> Items
        {
            get { return (ObservableCollection<View>)GetValue(ItemsProperty); }
            set { SetValue(ItemsProperty, value); }
        }

        /// <summary>
        /// Item shares Children with Items. If Items adds A and B and then Item is set to C,
        /// Children holds A, B, C.
        /// </summary>
        public static new readonly BindableProperty ItemProperty = BindableProperty.Create("Item", typeof(View),
                    typeof(BindableStackLayout), null, BindingMode.OneWay,
                    null, (BindableObject bindable, object oldValue, object newValue) =>
                    {
                        // The new view takes the old one's place at the end of Children.
                        if (oldValue is View old)
                            (bindable as BindableStackLayout).Children.Remove(old);
                        // Setting Item to null only removes the previous view.
                        if (newValue is View view)
                            (bindable as BindableStackLayout).Children.Add(view);
                    });

        public View Item
        {
            get { return (View)GetValue(ItemProperty); }
            set { SetValue(ItemProperty, value); }
        }


    }

  
    public sealed class StatusChangedEventArgs : EventArgs
    {
        public StatusChangedEventArgs(Expandable.ExpandStatus status)
        {
            Status = status;
        }

        public Expandable.ExpandStatus Status { get; }
    }
    //custom picker
    public class CustomPicker : Picker
    {
        /// <summary>
        /// The default value is an empty string. Nothing in these types reads the value.
        /// </summary>
        public static readonly BindableProperty ImageProperty =
           BindableProperty.Create(propertyName: nameof(Image),
               returnType: typeof(string),
               declaringType: typeof(CustomPicker),
               defaultValue: string.Empty);

        public string Image
        {
            get { return (string)GetValue(ImageProperty); }
            set { SetValue(ImageProperty, value); }
        }
    }
    //label
    public class CustomLabel : Label
    {
        /// <summary>
        /// This is a plain auto-property, not a BindableProperty, so it cannot be a binding target
        /// and raises no property-change notification.
        /// </summary>
        public float LetterSpacing { get; set; }
    }
    //expander
    public class ExpandChangedEventArgs : EventArgs
    {
        public ExpandChangedEventArgs(bool isExpand)
        {
            IsExpanded = isExpand;
        }

        public bool IsExpanded { get; }
    }

    //custom editor 
    public class CustomEditor : Editor
    {
        
    }
}
