/*
 * Forwards the page's own appearing and disappearing, and the app's resume and sleep events, to a
 * CreateTicketPageViewModel held in BindingContext by calling its OnAppearing or OnDisappearing.
 * OnAppearing subscribes to the App's resume and sleep handlers and to the integer entry's
 * TextChanged, and OnDisappearing removes the same subscriptions, so they exist only while the
 * page is shown. The integer entry handler cuts its text at the first period.
 */
using System;
using TrackIT.Renderers;
using TrackIT.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TrackIT.Views
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class CreateTicketPage : ContentPage
	{
        #region constructors

        public CreateTicketPage()
		{
			try
			{
				InitializeComponent();
			}
			catch (Exception e)
			{
				// Exceptions from XAML loading are written to the console and not rethrown, so
				// construction still completes.
				Console.WriteLine(e);
			}
		}

        #endregion

        #region EventHandlers
        /// <summary>
        /// Handle when the app moves to active
        /// </summary>
        /// <param name="sender">Sender.</param>
        /// <param name="e">Eventargs.</param>
        private void Handle_OnResumeHandler(object sender, EventArgs e)
        {
            // The as cast gives null when BindingContext is unset or another type, and the ?. call
            // then does nothing.
            var vm = BindingContext as CreateTicketPageViewModel;
            vm?.OnAppearing();
        }

        /// <summary>
        /// Handle when the app moves to background
        /// </summary>
        /// <param name="sender">Sender.</param>
        /// <param name="e">Eventargs.</param>
        private void Handle_OnSleepHandler(object sender, EventArgs e)
        {
            var vm = BindingContext as CreateTicketPageViewModel;
            vm?.OnDisappearing();
        }
        #endregion

        #region Overrides

        /// <summary>
        /// Removing the handlers added in OnAppearing stops the App's events from reaching this
        /// page after it leaves the screen.
        /// </summary>
        protected override void OnDisappearing()
        {
            //Unsubscribe from app events
            ((App)Application.Current).OnResumeHandler -= Handle_OnResumeHandler;
            ((App)Application.Current).OnSleepHandler -= Handle_OnSleepHandler;

            //call base
            base.OnDisappearing();

            //unsubscribe integer input events
            InputCustomInteger1.TextChanged -= InputCustomInteger1_TextChanged;

            var vm = BindingContext as CreateTicketPageViewModel;
            vm?.OnDisappearing();
        }

        protected override void OnAppearing()
        {
            //Subscribe to app events
            ((App)Application.Current).OnResumeHandler += Handle_OnResumeHandler;
            ((App)Application.Current).OnSleepHandler += Handle_OnSleepHandler;

            //call base
            base.OnAppearing();

            //subscribe integer input events
            InputCustomInteger1.TextChanged += InputCustomInteger1_TextChanged;

            var vm = BindingContext as CreateTicketPageViewModel;
            vm?.OnAppearing();
        }

        void InputCustomInteger1_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (sender is Entry entry)
            {
                if (!string.IsNullOrEmpty(entry.Text))
                {
                    if (entry.Text.Contains("."))
                    {
                        // Remove drops everything from the first '.', so "12.5" becomes "12" and
                        // "3.4.5" becomes "3". The new text raises TextChanged again, but it has
                        // no period, so it is left unchanged.
                        entry.Text = entry.Text.Remove(entry.Text.IndexOf('.'));
                    }
                    
                }
            }
        }

        #endregion
    }
}
