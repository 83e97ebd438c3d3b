using System;
using TrackIT.Controls;
using TrackIT.Models;
using TrackIT.Views;
using TrackIT.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using TrackIT.Renderers;

namespace TrackIT.Views
{
    public partial class AssignmentDetailPage : ContentPage
    {
        public AssignmentDetailPage()
        {
            InitializeComponent();

            // Starts every user on the blue style; it is swapped to black only once the binding
            // context shows no ticket-view permission.
            this.Resources["CustomTextStyle22"] = this.Resources["BlueTextStyle22"];
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            // Handlers are attached here and removed in OnDisappearing, so returning to the page
            // never adds a second subscription and each arrow turns once per change.
            ExpandableView.IsExpandChanged += IsExpandChangedHandler;
            SolutionExpandableView.IsExpandChanged += IsExpandChangedHandler;
            NoteExpandableView.IsExpandChanged += IsExpandChangedHandler;
            AttachmentExpandableView.IsExpandChanged += IsExpandChangedHandler;
            SuccessorExpandableView.IsExpandChanged += IsExpandChangedHandler;
            PredecessorExpandableView.IsExpandChanged += IsExpandChangedHandler;

            // Only the general-info arrow is set on appearing, so that section is treated as open;
            // the other arrows keep their markup rotation.
            GetRotationRatio(GIArrow);
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();

            ExpandableView.IsExpandChanged -= IsExpandChangedHandler;
            SolutionExpandableView.IsExpandChanged -= IsExpandChangedHandler;
            NoteExpandableView.IsExpandChanged -= IsExpandChangedHandler;
            AttachmentExpandableView.IsExpandChanged -= IsExpandChangedHandler;
            SuccessorExpandableView.IsExpandChanged -= IsExpandChangedHandler;
            PredecessorExpandableView.IsExpandChanged -= IsExpandChangedHandler;
        }

        /// <summary>
        /// Async void: callers do not wait for the 250 ms turn, so quick toggles can start a new
        /// rotation while one is still running.
        /// </summary>
        private async void GetRotationRatio(Image image, ExpandChangedEventArgs e = null)
        {
            // Without event args the arrow snaps to 90 degrees with no animation, the open
            // position.
            if (e is null)
            {
                image.Rotation = 90;
                return;
            }

            var rotation = 90;
            if (!e.IsExpanded)
            {
                rotation = 0;
            }
            await image.RotateTo(rotation, 250, Easing.BounceIn);
        }

        private void IsExpandChangedHandler(object sender, ExpandChangedEventArgs e)
        {
            var expander = sender as ExpandableView;
            // Sections are matched by ClassId, so each ClassId in the markup must match one of
            // these strings exactly or its arrow never turns.
            if (expander?.ClassId == "ExpandableView")
            {
                GetRotationRatio(GIArrow, e);
            }
            else if (expander?.ClassId == "PredecessorExpandableView")
            {
                GetRotationRatio(PredecessorArrow, e);
            }
            else if (expander?.ClassId == "NoteExpandableView")
            {
                GetRotationRatio(NoteArrow, e);
            }
            else if (expander?.ClassId == "SolutionExpandableView")
            {
                GetRotationRatio(SolutionArrow, e);
            }
            else if (expander?.ClassId == "SuccessorExpandableView")
            {
                GetRotationRatio(SuccessorArrow, e);
            }
            else if (expander?.ClassId == "AttachmentExpandableView")
            {
                GetRotationRatio(AttachmentArrow, e);
            }
        }

        private void GeneralInfo_SizeChanged(object sender, EventArgs e)
        {
            var stackLayout = sender as StackLayout;

            if (stackLayout != null)
            {
                var viewModel = stackLayout.BindingContext as AssignmentDetailPageViewModel;
                if (viewModel != null)
                {
                    // The height is cut to a whole number, for example 312.7 becomes 312.
                    viewModel.GeneralInfoHeight = (int)stackLayout.Height;
                }
            }
        }
        private void ExpandableView_BindingContextChanged(object sender, EventArgs e)
        {
            var expander = sender as ExpandableView;

            if (expander != null)
            {
                var viewModel = expander.BindingContext as AssignmentDetailPageViewModel;
                if (viewModel != null)
                {
                    if (!viewModel.HasTicketViewPermission)
                    {
                        // Replacing the resource entry rather than setting a view's style makes
                        // every DynamicResource reference to CustomTextStyle22 update at once.
                        this.Resources["CustomTextStyle22"] = this.Resources["BlackTextStyle22"];
                    }
                }
            }
        }
    }
}
