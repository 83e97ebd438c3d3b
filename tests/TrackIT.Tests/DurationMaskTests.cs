using TrackIT.Behaviors;
using Xamarin.Forms;
using Xunit;

namespace TrackIT.Tests
{
    /// <summary>
    /// The add-note page's duration entry: DurationMaskBehavior shapes what is typed to the view
    /// model's mask, which the page binds from the entry's binding context.
    /// </summary>
    public class DurationMaskTests
    {
        static Entry EntryWithMask(string mask)
        {
            var entry = new Entry();
            var behavior = new DurationMaskBehavior();
            behavior.SetBinding(DurationMaskBehavior.MaskProperty, "DurationMaskString");
            entry.Behaviors.Add(behavior);
            entry.BindingContext = new { DurationMaskString = mask };
            return entry;
        }

        [Theory]
        [InlineData("123", "12:3")]
        [InlineData("12:3456789", "12:34:56")]
        public void TypedDigitsFollowTheMask(string typed, string shown)
        {
            var entry = EntryWithMask("XX:XX:XX");

            entry.Text = typed;

            Assert.Equal(shown, entry.Text);
        }
    }
}

