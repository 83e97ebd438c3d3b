using System;
using System.Linq;
using System.Threading.Tasks;
using TrackIT.Services.Record;
using TrackIT.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TrackIT.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CreateAssetPage : ContentPage
    {
        public IRecordService _recordService;
        #region Constructors
 
        public CreateAssetPage (IRecordService recordService)
		{
            try
            {
                InitializeComponent();
                _recordService = recordService;
            }
            catch (Exception e)
            {
                Console.WriteLine(e);
            }
		}

        /// <summary>
        /// Resume reruns the view model's appearing logic.
        /// </summary>
        void Handle_OnResumeHandler(object sender, EventArgs e)
        {
            var viewModel = BindingContext as CreateAssetPageViewModel;
            if (viewModel != null)
                viewModel.OnAppearing();
        }


        void Handle_OnSleepHandler(object sender, EventArgs e)
        {
            // Sleep is treated as leaving the page: it may release the record lock. The page stays
            // shown, so resume (which locks again) and a later sleep still reach it.
            this.OnDisappearing();//Pause all the events
            ((App)Application.Current).OnResumeHandler += Handle_OnResumeHandler;
            ((App)Application.Current).OnSleepHandler += Handle_OnSleepHandler;
        }

        protected override void OnDisappearing()
        {
            ((App)Application.Current).OnResumeHandler -= Handle_OnResumeHandler;
            ((App)Application.Current).OnSleepHandler -= Handle_OnSleepHandler;

            base.OnDisappearing();

            // Release the lock only while this page is still the top of the detail navigation
            // stack: sleep (which calls this method) and leaving the page release it, while a page
            // opened on top of this one keeps the record locked. lblAssetId mirrors
            // AssetField.AssetID.Value; an empty value or an ID of zero or below means a new,
            // unsaved asset with no lock to release.
            if (((Application.Current.MainPage as MasterDetailPage)?.Detail is NavigationPage navPage) && navPage.Navigation.NavigationStack.LastOrDefault() is CreateAssetPage && !string.IsNullOrEmpty(lblAssetId.Text))
            {

                int assetId = Convert.ToInt32(lblAssetId.Text);
                if(assetId> 0)
                {
                    RecordUnLock(assetId);
                }
            }
        }

        /// <summary>
        /// async void so OnDisappearing does not wait on the unlock call; failures are only logged.
        /// </summary>
        async void RecordUnLock(int assetId)
        {
            try
            {
                await Task.Run(() => { _recordService.RecordUnLock((int)RecordFieldEnum.Asset, assetId); }).ConfigureAwait(false);
            }
            catch(Exception e)
            {
                Console.WriteLine(e);
            }
        }

        /// <summary>
        /// App events are hooked here and unhooked in OnDisappearing, keeping one subscription per
        /// visible page.
        /// </summary>
        protected override void OnAppearing()
        {
            ((App)Application.Current).OnResumeHandler += Handle_OnResumeHandler;
            ((App)Application.Current).OnSleepHandler += Handle_OnSleepHandler;

            base.OnAppearing();
            var viewModel = BindingContext as CreateAssetPageViewModel;
            if (viewModel != null)
                viewModel.OnAppearing();
        }

        #endregion
    }
}
