using System;
using System.Linq;
using System.Text;
using Xamarin.Forms;

namespace TrackIT.Behaviors
{
    /// <summary>
    /// Keeps a duration entry in the shape of Mask: each X takes the next digit typed and the
    /// other characters are put in between, so "123456" under "XX:XX:XX" reads "12:34:56". A
    /// separator appears only once a digit follows it, and digits beyond the mask are dropped.
    /// </summary>
    public class DurationMaskBehavior : Behavior<Entry>
    {
        public static readonly BindableProperty MaskProperty =
            BindableProperty.Create(nameof(Mask), typeof(string), typeof(DurationMaskBehavior));

        public string Mask
        {
            get { return (string)GetValue(MaskProperty); }
            set { SetValue(MaskProperty, value); }
        }

        protected override void OnAttachedTo(Entry entry)
        {
            base.OnAttachedTo(entry);
            BindingContext = entry.BindingContext;
            entry.BindingContextChanged += OnEntryBindingContextChanged;
            entry.TextChanged += OnEntryTextChanged;
        }

        protected override void OnDetachingFrom(Entry entry)
        {
            entry.BindingContextChanged -= OnEntryBindingContextChanged;
            entry.TextChanged -= OnEntryTextChanged;
            base.OnDetachingFrom(entry);
        }

        void OnEntryBindingContextChanged(object sender, EventArgs e)
        {
            BindingContext = ((Entry)sender).BindingContext;
        }

        void OnEntryTextChanged(object sender, TextChangedEventArgs e)
        {
            var entry = (Entry)sender;
            if (string.IsNullOrEmpty(Mask) || string.IsNullOrEmpty(e.NewTextValue))
                return;

            var digits = new string(e.NewTextValue.Where(char.IsDigit).ToArray());
            var masked = new StringBuilder();
            var next = 0;
            foreach (var place in Mask)
            {
                if (next == digits.Length)
                    break;
                masked.Append(place == 'X' ? digits[next++] : place);
            }

            if (masked.ToString() != entry.Text)
                entry.Text = masked.ToString();
        }
    }
}
