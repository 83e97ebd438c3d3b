/*
 * Code-behind for an assignment-creation page that passes page visibility and app sleep/resume
 * events to its view model, and cuts off any decimal part typed into InputCustomInteger1. The app
 * and entry handlers are attached in OnAppearing and detached in OnDisappearing, so they only act
 * while the page is shown.
 */
using Prism.Services;
using System;
using TrackIT.Views;
using TrackIT.ViewModels;
using Xamarin.Forms;

namespace TrackIT.Views
{
    public partial class CreateAssignmentPage : ContentPage
    {
        public CreateAssignmentPage(Services.Record.IRecordService recordService)
        {
            // If loading the XAML throws, the exception is written to the console and construction
            // still completes.
            try
            {
                InitializeComponent();
            }
            catch (Exception e)
            { 
                Console.WriteLine(e); 
            }
        }

        #region App State Change Handler
        /// <summary>
        /// Resuming the app is treated like the page appearing again.
        /// </summary>
        private void Handle_OnResumeHandler(object sender, EventArgs e)
        {
            if (BindingContext is CreateAssignmentPageViewModel vm)
                vm.ViewOnAppearing();
        }

        /// <summary>
        /// Sending the app to the background is treated like the page disappearing.
        /// </summary>
        private void Handle_OnSleepHandler(object sender, EventArgs e)
        {
            if (BindingContext is CreateAssignmentPageViewModel vm)
                vm.ViewOnDisappearing();
        }
        #endregion


        protected override void OnDisappearing()
        {
            (Xamarin.Forms.Application.Current as App).OnResumeHandler -= Handle_OnResumeHandler;
            (Xamarin.Forms.Application.Current as App).OnSleepHandler -= Handle_OnSleepHandler;

            base.OnDisappearing();
            InputCustomInteger1.TextChanged -= InputCustomInteger1_TextChanged;
            if (BindingContext is CreateAssignmentPageViewModel vm)
                vm.ViewOnDisappearing();
        }

        protected override void OnAppearing()
        {
            (Xamarin.Forms.Application.Current as App).OnResumeHandler += Handle_OnResumeHandler;
            (Xamarin.Forms.Application.Current as App).OnSleepHandler += Handle_OnSleepHandler;

            base.OnAppearing();
            InputCustomInteger1.TextChanged += InputCustomInteger1_TextChanged;
            if (BindingContext is CreateAssignmentPageViewModel vm)
                vm.ViewOnAppearing();
        }

        private void InputCustomInteger1_TextChanged(object sender, TextChangedEventArgs e)
        {
            var entry = sender as Entry;
            if (!string.IsNullOrEmpty(entry.Text) && entry.Text.Contains("."))
            {
                // For example, "12.5" becomes "12". Setting Text raises TextChanged again, but the
                // new text has no dot, so nothing more changes.
                entry.Text = entry.Text.Remove(entry.Text.IndexOf('.'));
            }
        }
    }
}
