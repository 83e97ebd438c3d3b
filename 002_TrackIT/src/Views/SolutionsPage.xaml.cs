/*
 * Rotates an arrow image beside each of two expandable sections as they open or close. Handlers
 * are attached in OnAppearing and removed in OnDisappearing, so each appearance adds exactly one
 * subscription per section, and no events are handled while the page is hidden. The shared handler
 * picks the arrow from the sender's ClassId.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using TrackIT.Renderers;

namespace TrackIT.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SolutionsPage : ContentPage
    {
        private bool isNavigated;
        public SolutionsPage()
        {
            InitializeComponent();
        }

        private void SolutionWebViewControl_Navigating(object sender, WebNavigatingEventArgs e)
        {
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            SolutionInfoExpandableView.IsExpandChanged += IsExpandChangedHandler;
            AttachmentExpandableView.IsExpandChanged += IsExpandChangedHandler;
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            SolutionInfoExpandableView.IsExpandChanged -= IsExpandChangedHandler;
            AttachmentExpandableView.IsExpandChanged -= IsExpandChangedHandler;
        }

        /// <summary>
        /// Without event args, the arrow snaps to 90 degrees at once. Otherwise it animates over
        /// 250 ms to 90 when expanded and to 0 when collapsed.
        /// </summary>
        async void GetRotationRatio(Xamarin.Forms.Image image, ExpandChangedEventArgs e = null)
        {
            if (e == null)
            {
                image.Rotation = 90;
                return;
            }
            double ratio = 90;
            if (!e.IsExpanded)
                ratio = 0;
            await image.RotateTo(ratio, 250, Easing.BounceIn);
        }

        void IsExpandChangedHandler(object sender, ExpandChangedEventArgs e)
        {
            ExpandableView view = sender as ExpandableView;
            // The ClassId strings must match the sections' ClassId values, which are not set in
            // this code. A sender that is not an ExpandableView, or one with another ClassId, is
            // ignored.
            if (view?.ClassId == "SolutionInfoExpandableView")
            {
                GetRotationRatio(SIArrow, e);
            }
            else if (view?.ClassId == "AttachmentExpandableView")
            {
                GetRotationRatio(AttachmentsArrow, e);
            }
        }
    }
}
