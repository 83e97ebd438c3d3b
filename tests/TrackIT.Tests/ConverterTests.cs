/*
 * Each test builds a fresh converter, feeds it one input with the invariant culture through the
 * Convert helper, and checks the value a page binding would receive. No state is shared between
 * tests, so they can run in any order.
 */
using System.Globalization;
using TrackIT.Converters;
using Xamarin.Forms;
using Xunit;

namespace TrackIT.Tests
{
    /// <summary>
    /// The converters that decide what the pages show: empty-list labels, field rows, status icons,
    /// drill-down arrows, solution text, the login name and the selected language.
    /// </summary>
    public class ConverterTests
    {
        /// <summary>
        /// Passes typeof(object) as the target type, so only the returned value is checked and not
        /// any conversion to a particular binding target. The parameter defaults to null for
        /// converters that ignore it.
        /// </summary>
        static object Convert(IValueConverter converter, object value, object parameter = null)
        {
            return converter.Convert(value, typeof(object), parameter, CultureInfo.InvariantCulture);
        }

        [Fact]
        public void InverseBooleanHidesTheListWhileItsEmptyLabelShows()
        {
            // Only the true input is covered: true must come back as false.
            Assert.Equal(false, Convert(new InverseBooleanConverter(), true));
        }

        [Theory]
        [InlineData(null, true)]
        [InlineData("https://helpdesk.example", false)]
        public void IsNullIsTrueOnlyWithoutAValue(string url, bool expected)
        {
            Assert.Equal(expected, Convert(new IsNullConverter(), url));
        }

        [Theory]
        [InlineData(null, false)]
        [InlineData("CR-12", true)]
        public void IsInverseNullShowsARowOnlyForASetField(string field, bool expected)
        {
            Assert.Equal(expected, Convert(new IsInverseNullConverter(), field));
        }

        [Theory]
        [InlineData(null, false)]
        [InlineData("Open", true)]
        public void StringNullOrEmptyShowsTheIconOnlyBesideText(string status, bool expected)
        {
            Assert.Equal(expected, Convert(new StringNullOrEmptyBoolConverter(), status));
        }

        [Theory]
        [InlineData(0, false)]
        [InlineData(3, true)]
        public void IntToBoolShowsTheArrowOnlyForChildren(int children, bool expected)
        {
            Assert.Equal(expected, Convert(new IntToBoolConverter(), children));
        }

        [Fact]
        public void StripHtmlTagsLeavesTheDecodedText()
        {
            // Checks both tag removal and entity decoding: the p and b tags go, and &amp; becomes
            // a single & with the spaces around it kept.
            Assert.Equal("Restart & retry", Convert(new StringStripHTMLTags(), "<p>Restart <b>&amp;</b> retry</p>"));
        }

        [Fact]
        public void StringCaseUpperCasesTheLoginNameBothWays()
        {
            var converter = new StringCaseConverter();

            // The same u parameter upper-cases in both directions, so a login name typed in lower
            // case reaches the bound property in the same form as it is shown.
            Assert.Equal("DOMAIN\\JDOE", Convert(converter, "domain\\jdoe", "u"));
            Assert.Equal("DOMAIN\\JDOE", converter.ConvertBack("domain\\jdoe", typeof(string), "u", CultureInfo.InvariantCulture));
        }

        [Fact]
        public void ConvertStyleMakesOnlyTheSelectedLanguageBold()
        {
            var converter = new ConvertStyle();
            var selected = (Style)Convert(converter, true);
            var other = (Style)Convert(converter, false);

            // The selected style must carry a Bold font-attributes setter, while the other style
            // must have no font-attributes setter at all, not merely a non-bold one.
            Assert.Contains(selected.Setters, setter => setter.Property == Label.FontAttributesProperty && (FontAttributes)setter.Value == FontAttributes.Bold);
            Assert.DoesNotContain(other.Setters, setter => setter.Property == Label.FontAttributesProperty);
        }
    }
}
