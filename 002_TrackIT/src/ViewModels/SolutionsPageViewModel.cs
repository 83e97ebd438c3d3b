/*
 * Backs a page that shows one solution record and its attachments. Navigation passes the solution
 * id as "pageSolutionId". OnNavigatedTo parses it, sets the title and starts LoadData, which
 * checks view permissions and wraps the fetched solution in a SolutionViewModel for binding.
 * Attachments are fetched only when IsAttachmentsExpanded is set to true, using the stored
 * solutionId. The download command asks for storage permission, fetches the bytes through the
 * help-desk service and passes them to a platform downloader.
 */
using Plugin.Permissions;
using Plugin.Permissions.Abstractions;
using Prism.Commands;
using Prism.Mvvm;
using Prism.Navigation;
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Text;
using System.Threading.Tasks;
using TrackIT.DependencyServices;
using TrackIT.Extensions;
using TrackIT.Helpers;
using TrackIT.Models;
using TrackIT.Services.HelpDesk;
using TrackIT.Services.Solutions;
using Xamarin.Forms;

namespace TrackIT.ViewModels
{
    public class SolutionsPageViewModel : ViewModelBase
    {
        #region Field Variables 

        public IHelpDeskService _helpDeskService;
        private bool _IsAttachmentViewPermission;
        private bool isAttachmentsExpanded;
        private bool _IsAttachmentEmptyLabelVisible;
        private ObservableCollection<TicketAttachment> _Attachments;
        private SolutionViewModel _SolutionDetail;
        private INavigationService NavigationService { get; set; }
        private SolutionService _solutionService { get; set; }
        public bool IsLabelEmptyVisible { get; set; }
        /// <summary>
        /// Set by OnNavigatedTo. The IsAttachmentsExpanded setter reads .Value, so expanding before
        /// an id arrives throws InvalidOperationException.
        /// </summary>
        public int? solutionId { get; set; }
        #endregion

        #region Properties

        public bool IsAttachmentViewPermission { get => _IsAttachmentViewPermission; set => SetProperty(ref _IsAttachmentViewPermission, value); }
        public bool IsAttachmentExpanded { get; set; }
        public bool IsSolutionInfoExpanded { get; set; }
        public bool IsAttachmentEmptyLabelVisible { get => _IsAttachmentEmptyLabelVisible; set => SetProperty(ref _IsAttachmentEmptyLabelVisible, value); }
        public ObservableCollection<TicketAttachment> Attachments { get => _Attachments; set => SetProperty(ref _Attachments, value); }

        public bool IsAttachmentsExpanded { get => isAttachmentsExpanded;
            set {
                SetProperty(ref isAttachmentsExpanded, value);
                // The result of SetProperty is not checked, so every set to true fetches the list
                // again, even when the value was already true.
                if (isAttachmentsExpanded)
                {
                    var attachements=  _solutionService.GetSolutionAttachments(solutionId.Value, 0, 0);
                    // Both setters notify, so the bound view gets the new list and empty label.
                    Attachments = new ObservableCollection<TicketAttachment>(attachements);
                    IsAttachmentEmptyLabelVisible = Attachments.Count == 0;
                }
            } }

        public SolutionViewModel SolutionDetail { get => _SolutionDetail; set => SetProperty(ref _SolutionDetail, value); }
        #endregion
        public SolutionsPageViewModel(INavigationService navigationService,SolutionService solutionService, IHelpDeskService helpDeskService)
           : base(navigationService)
        {
            NavigationService = navigationService;
            _solutionService = solutionService;
            _helpDeskService = helpDeskService;
            this.IsLabelEmptyVisible = false;
        }
        public override void OnNavigatedTo(NavigationParameters parameters)
        {
            base.OnNavigatedTo(parameters);

            // Any parameter count above zero leads to the "pageSolutionId" lookup. Its string form
            // must parse as an int: "42" gives a title of the localized "Solution" text followed
            // by " 42".
            if (parameters.Count > 0)
            {
                this.solutionId = int.Parse(parameters["pageSolutionId"].ToString());
                Title = LocalizedResources.Instance.GetString("Solution") + $" {solutionId}";
                LoadData(solutionId.Value);
            }
        }
        /// <summary>
        /// async void, so the caller cannot await it. Failures are caught here, written to the
        /// console and shown to the user.
        /// </summary>
        public async void LoadData(int solutionId)
        {
            IsBusy = true;
            // The await returns control to the caller, so OnNavigatedTo finishes before the
            // blocking lookups below run.
            await Task.Delay(100);
            try
            {
                
                // .Result blocks until the permission task completes.
                var permission = PermissionDBHelper.Instance.GetPermission(PermissionId.SolutionView).Result;

                IsAttachmentViewPermission = PermissionDBHelper.Instance.GetPermission(77).Result.CanView;
                // Without view permission, SolutionDetail stays null and only the empty-label flag
                // changes. The finally block still clears IsBusy.
                if (!permission.CanView)
                {
                    IsLabelEmptyVisible = true;
                    return;
                }
                var solutionDetail =  _solutionService.GetSolutionById(solutionId);
                SolutionDetail = new SolutionViewModel() { SolutionData = solutionDetail };
                // The rating is copied into its own notifying int, separate from the derived
                // display strings in SolutionViewModel.
                SolutionDetail.SolutionRating = solutionDetail.Rating.Value;
            }
            catch (Exception ex)
            {
                // Errors go to the console and to UtilLog, and IsBusy is still cleared in finally.
                Console.WriteLine(ex.Message);
                UtilLog.Instance.Write(ex);
            }
            finally
            {
                IsBusy = false;
            }
        }
        #region Commands
        private DelegateCommand<TicketAttachment> downLoadCommand;
        private IDownloader downloader = Xamarin.Forms.DependencyService.Get<IDownloader>(DependencyFetchTarget.GlobalInstance);

        private DelegateCommand<string> openURICommand;

        /// <summary>
        /// Each command is created on first read and then reused for later reads.
        /// </summary>
        public DelegateCommand<TicketAttachment> DownLoadCommand => downLoadCommand ?? (downLoadCommand = new DelegateCommand<TicketAttachment>(DownLoadAttachment));
        public DelegateCommand<string> OpenURLCommand => openURICommand ?? (openURICommand = new DelegateCommand<string>(OpenURL));

        private async void DownLoadAttachment(TicketAttachment attachment)
        {
            try
            {
                Plugin.Permissions.Abstractions.PermissionStatus status = await Plugin.Permissions.CrossPermissions.Current.CheckPermissionStatusAsync(Plugin.Permissions.Abstractions.Permission.Storage);
                // When storage access is not granted, the rationale alert appears only if the
                // platform asks for one. The permission is then requested, and its result replaces
                // status.
                if (status != PermissionStatus.Granted)
                {
                    if (await Plugin.Permissions.CrossPermissions.Current.ShouldShowRequestPermissionRationaleAsync(Plugin.Permissions.Abstractions.Permission.Storage))
                    {
                        await Application.Current.MainPage.DisplayAlert(LocalizedResources.Instance.GetString("Alert"), LocalizedResources.Instance.GetString("NeedStorage"), LocalizedResources.Instance.GetString("OK"));
                    }
                    var results = await CrossPermissions.Current.RequestPermissionsAsync(Plugin.Permissions.Abstractions.Permission.Storage);
                    status = results[Plugin.Permissions.Abstractions.Permission.Storage];
                }

                if (status == PermissionStatus.Granted)
                {
                    IsBusy = true;
                    await Task.Delay(300);
                    // With permission granted and a null attachment, the only effect is the busy
                    // flag turning on and off.
                    if (attachment != null)
                    {
                        var bytes = await _helpDeskService.DownloadAsync(attachment.Sequence.Value);
                        downloader.SaveandOpenFile(bytes, attachment.FileName.Value);
                    }
                }
                else if (status != PermissionStatus.Unknown)
                {
                    await Application.Current.MainPage.DisplayAlert(LocalizedResources.Instance.GetString("StorageDenied"), LocalizedResources.Instance.GetString("TryLater"), LocalizedResources.Instance.GetString("OK"));
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
                UtilLog.Instance.Write(ex);
            }
            finally
            {
                IsBusy = false;
            }
        }

        private void OpenURL(string url)
        {
            try
            {
                if (!string.IsNullOrEmpty(url))
                {
                    Device.OpenUri(new UriBuilder(url).Uri);
                }
            }
            catch (Exception ex)
            {
                // Unlike the other handlers, this one writes only to the console and not to
                // UtilLog.
                Console.WriteLine(ex.Message);
            }
        }
        #endregion
    }
    /// <summary>
    /// Wraps a Solution for binding. Every text property is derived from SolutionData each time it
    /// is read, and only SolutionData and SolutionRating raise change notifications.
    /// </summary>
    public class SolutionViewModel:BindableBase
    {
        private Solution _SolutionData;
        private int _SolutionRating;

        public Solution SolutionData { get => _SolutionData; set => SetProperty(ref _SolutionData, value); }
        /// <summary>
        /// A solution shown in self-service is "Public"; one kept from requesters is "Private".
        /// </summary>
        public string SolutionType => SolutionData.DisplayInSelfService.Value ? LocalizedResources.Instance.GetString("Public") : LocalizedResources.Instance.GetString("Private");
        /// <summary>
        /// A null summary is shown as an empty string.
        /// </summary>
        public string SolutionSummaryText=>SolutionData.Summary.Value??""; 
        public string IssuesResolved=>$"{LocalizedResources.Instance.GetString("IssuesResolved")}: {SolutionData.RelevanceCount.Value}";
        public string SolutionText => SolutionData.SolutionText.Value;
        public string SolutionRatingText => SolutionData.Rating.DisplayName;
        public string LastUpdatedByText
        {
            get {
                // The service is resolved on each read. The timestamp is converted to local time
                // before the platform helper formats it.
                var lastModifiedText = DependencyService.Get<ISystemSettingsHelper>().GetLocalDateTimeToString(SolutionData.LastModified.Value.ToLocalTime());
                // The localized label is joined directly to the user name, followed by two spaces
                // and the formatted time.
                return LocalizedResources.Instance.GetString("SolutionLastUpdated") + $"{SolutionData.LastUser.Value}  {lastModifiedText}"; }
        }
       public int SolutionRating { get => _SolutionRating; set => SetProperty(ref _SolutionRating, value); }
    }


}
