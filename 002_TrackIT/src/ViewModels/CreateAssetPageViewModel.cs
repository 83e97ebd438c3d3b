/*
 * Drives a page that creates a new asset or edits an existing one. The constructor loads the
 * asset's field definitions into AssetField and subscribes to messages that deliver a chosen asset
 * type, a scanned asset or a popup notice. Navigation parameters then put the page into create or
 * edit mode. Pickers, the barcode scanner and those messages fill the Selected* lookups and field
 * values through callback delegates. Save checks the input, writes the selections back into
 * AssetField, calls the asset service, and rebinds the page from the result. Binding an existing
 * asset can request a record lock, and the lock status decides whether the form stays editable; a
 * duplicate-name error offers to switch to the existing asset with that name.
 */
using System;
using Xamarin.Forms;
using System.Linq;
using Prism.Services;
using Prism.Common;
using Prism.Navigation;
using System.Threading.Tasks;
using Prism.Commands;
using TrackIT.Helpers;
using TrackIT.Models;
using TrackIT.Services.Asset;
using TrackIT.Views;
using TrackIT.Views.AssetView;
using ZXing;
using Rg.Plugins.Popup.Services;
using ZXing.Net.Mobile.Forms;
using static TrackIT.Helpers.LocalizedResources;
using Prism.Autofac;
using TrackIT.ViewModels;
using TrackIT.Views.PopUp;
using TrackIT.Utils;
using TrackIT.Extensions;
using TrackIT.Services.Device;
using TrackIT.DependencyServices;
using TrackIT.Services.Record;
using System.Linq.Expressions;
using Rg.Plugins.Popup.Pages;

namespace TrackIT.ViewModels
{
    public class CreateAssetPageViewModel : ViewModelBase
    {
        /// <summary>
        /// Shared by all instances and resolved once, through DependencyService, when the type is
        /// first used; scan navigation, save and duplicate-name lookups log through it, while the
        /// other handlers write to UtilLog.
        /// </summary>
        protected static ILogger logger = DependencyService.Get<ILogManager>().GetLog();

        /// <summary>
        /// Shape of HandleAddItemDelegate, which is handed to AssetPickerPopupPage; the lookupType
        /// string ("Requestor", "Location" or "Department") picks which selection the chosen item
        /// fills.
        /// </summary>
        public delegate void AddItemDelegate(CustomLookup customLookup, string lookupType);
        /// <summary>
        /// Shape of HandleScanDelegate, which is handed to BarcodeScanPage; scanType tells whether
        /// the value is an asset tag or a serial number, and asset carries a matching record when
        /// one comes with the scan.
        /// </summary>
        public delegate void AddScanDelegate(string scanValue, string scanType, Asset asset);
        public INavigationService _navigationService { get; set; }
        public IDeviceService _deviceService;
        /// <summary>
        /// Id of the asset being edited; 0 while creating. It is set from the "assetId" navigation
        /// parameter or by BindDataTOView, and OnAppearing only reloads when it is above 0.
        /// </summary>
        private int assetId;
        private IAssetService _assetService { get; set; }
        private Asset assetField;
        /// <summary>
        /// IsScanned makes CreateUpdateAsset stamp LastScannedDate with the current UTC time;
        /// isOnPopup is raised by the "OnPopup" message and makes the next OnAppearing skip its
        /// reload once.
        /// </summary>
        private bool IsScanned, isOnPopup;
        private string _buttonTitle;
        /// <summary>
        /// Sent to CreateAsset to choose update over create, and picks the update or create success
        /// text; several paths write the field directly instead of the IsEditMode property.
        /// </summary>
        private bool isEditMode;
        /// <summary>
        /// The four selection fields hold lookups rebuilt from a sequence or id plus a display
        /// name, never full records fetched from the service.
        /// </summary>
        public AssetType _selectedAssetType;
        public Requestor _selectedOwner;
        public Location _seletedLocation;
        public Department _seletedDepartment;

        #region  Field Initialization
        /// <summary>
        /// Field set returned by GetFields in the constructor. Each member carries a DisplayName,
        /// used for picker titles and when building assets by name, and a Value that binding fills
        /// and saving sends to the service.
        /// </summary>
        public Asset AssetField
        {
            get => assetField;
            set { SetProperty(ref this.assetField, value); }
        }

        public string ButtonTitle
        {
            get { return _buttonTitle; }
            set { SetProperty(ref _buttonTitle, value); }
        }

        public bool IsEditMode
        {
            get { return isEditMode; }
            set { SetProperty(ref isEditMode, value); }
        }


        public AssetType SelectedAssetType
        {
            get { return _selectedAssetType; }
            set { SetProperty(ref this._selectedAssetType, value); }
        }


        public Requestor SelectedOwner
        {
            get { return _selectedOwner; }
            set { SetProperty(ref this._selectedOwner, value); }
        }

        public Location SelectedLocation
        {
            get { return _seletedLocation; }
            set { SetProperty(ref this._seletedLocation, value); }
        }


        public Department SelectedDepartment
        {
            get { return _seletedDepartment; }
            set { SetProperty(ref this._seletedDepartment, value); }
        }

        /// <summary>
        /// Each command is created on first read and then cached, so bindings that read the
        /// property again get the same instance.
        /// </summary>
        private DelegateCommand clickOnAssetTag;
        public DelegateCommand ClickOnAssetTag
        {
            get { return clickOnAssetTag ?? (clickOnAssetTag = new DelegateCommand(ClickAssetTag)); }
        }

        private DelegateCommand clickOnSerialNumber;
        public DelegateCommand ClickOnSerialNumber
        {
            get { return clickOnSerialNumber ?? (clickOnSerialNumber = new DelegateCommand(ClickSerialNumber)); }
        }

        private DelegateCommand clickOnTIAssetType;
        public DelegateCommand ClickOnTIAssetType
        {
            get { return clickOnTIAssetType ?? (clickOnTIAssetType = new DelegateCommand(ClickTIAssetType)); }
        }

        private DelegateCommand clickOnLocation;
        public DelegateCommand ClickOnLocation
        {
            get { return clickOnLocation ?? (clickOnLocation = new DelegateCommand(ClickLocation)); }
        }

        private DelegateCommand clickOnDepartment;
        public DelegateCommand ClickOnDepartment
        {
            get { return clickOnDepartment ?? (clickOnDepartment = new DelegateCommand(ClickDepartment)); }
        }

        private DelegateCommand clickOnOwner;
        public DelegateCommand ClickOnOwner
        {
            get { return clickOnOwner ?? (clickOnOwner = new DelegateCommand(ClickOwner)); }
        }

        private DelegateCommand createClickCommand;
        public DelegateCommand CreateClickCommand
        {
            get { return createClickCommand ?? (createClickCommand = new DelegateCommand(Save)); }
        }
        private string lastScannedDate;
        /// <summary>
        /// Reloads the edited asset when the page shows again. It does nothing while creating
        /// (assetId 0). After a popup or the asset type page reports back with "OnPopup", the flag
        /// is cleared and the reload skipped, since BindDataTOView would first reset the selection
        /// that was just made.
        /// </summary>
        public void OnAppearing()
        {
            if (this.assetId > 0)
            {
                if (this.isOnPopup)
                {
                    this.isOnPopup = false;
                    return;
                }

                // Expects a MasterDetailPage whose Detail is a NavigationPage; any other shape
                // gives null, and then no reload happens.
                var page = (((Application.Current.MainPage as MasterDetailPage)?.Detail as NavigationPage)?.Navigation.NavigationStack.LastOrDefault());
                if (page is CreateAssetPage && this.IsEditMode)
                {
                    // Fetches by id and binds with the default lock request, so each reappearance
                    // also runs LockRecord again.
                    BindDataTOView(assetId);
                }
            }
        }
        /// <summary>
        /// Holds text already formatted for display in local time, not a DateTime; BindDataTOView
        /// clears it before filling it again.
        /// </summary>
        public string LastScannedDate
        {
            get => lastScannedDate;
            set { SetProperty(ref lastScannedDate, value); }
        }
        #endregion

        public IRecordService _recordService { get; set; }
        private bool _isReadOnlyView;
        /// <summary>
        /// Raised when the record cannot be edited: the field load failed, another user holds the
        /// lock, or the user declined to continue on a lock they already hold.
        /// </summary>
        public bool IsReadOnlyView
        {
            get
            {
                return _isReadOnlyView;
            }
            set
            {
                SetProperty(ref _isReadOnlyView, value);
            }
        }

        public bool _IsSaveEnabled;
        /// <summary>
        /// Starts true and is cleared in the same cases that make the view read-only; LockRecord
        /// sets it back to true only when the lock status is normal.
        /// </summary>
        public bool IsSaveEnabled
        {
            get
            {
                return _IsSaveEnabled;
            }
            set
            {
                SetProperty(ref _IsSaveEnabled, value);
            }
        }
        /// <summary>
        /// Stores the services, loads AssetField, and registers three MessagingCenter subscriptions
        /// with this instance as subscriber. Any exception while doing so leaves the view read-only
        /// with saving disabled.
        /// </summary>
        public CreateAssetPageViewModel(INavigationService navigationService, IAssetService assetService, IDeviceService deviceService, IRecordService recordService)
            : base(navigationService)
        {
            this._navigationService = navigationService;
            this._assetService = assetService;
            this._deviceService = deviceService;
            this._recordService = recordService;

            this.IsSaveEnabled = true;
            this.IsReadOnlyView = false;
            try
            {
                Task.Delay(100);
                this.IsBusy = true;

                this.AssetField = this._assetService.GetFields(ModuleSequeceEnum.Asset);

                // Copies only Id and Type into a new AssetType, and sets it on the main thread
                // because the property change updates bound controls.
                MessagingCenter.Subscribe<AssetTypeMainPageViewModel, AssetType>(this, "SelectAssetType", (page, assetType) =>
                {
                    Device.BeginInvokeOnMainThread(() =>
                    {
                        this.SelectedAssetType = new AssetType { Id = assetType.Id, Type = assetType.Type };
                    });
                });


                // A non-null asset marks the form as scanned and is bound with the default lock
                // request, which also switches the view into edit mode.
                MessagingCenter.Subscribe<Asset>(this, "BindAssetTags", (asset) =>
                {
                    Device.BeginInvokeOnMainThread(() =>
                    {
                        if (asset != null)
                        {
                            IsScanned = true;
                            BindDataTOView(asset);
                        }
                    });
                });

                SubscribeToPopupAction<AssetTypeMainPageViewModel>();
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
                this.IsBusy = false;
                // Without its field definitions the form can be neither filled nor saved.
                this.IsReadOnlyView = true;
                this.IsSaveEnabled = false;
                UtilLog.Instance.Write(ex);
            }
            finally
            {
                this.IsBusy = false;
            }

        }
        /// <summary>
        /// The type argument limits which sender's "OnPopup" message is received; the handler only
        /// raises the flag that OnAppearing reads.
        /// </summary>
        private void SubscribeToPopupAction<T>() where T : class
        {
            MessagingCenter.Subscribe<T>(this, "OnPopup", (sender) => { isOnPopup = true; });
        }
        /// <summary>
        /// NavigateToScanPage catches and reports its own errors; passing false makes it check
        /// device registration first.
        /// </summary>
        private async void ClickAssetTag()
        {
            try
            {
                NavigateToScanPage("AssetTag", false);
            }
            catch (Exception ex)
            {
                UtilLog.Instance.Write(ex);
            }
        }
        /// <summary>
        /// Builds the scan popup wired to HandleScanDelegate, makes sure the device is registered,
        /// then checks for camera permission and asks for it if missing. The popup opens only when
        /// the device ends up registered and permission is granted; otherwise the method returns
        /// quietly. Errors are logged and shown in an alert, and IsBusy is cleared in every case.
        /// </summary>
        private async void NavigateToScanPage(string scanFieldType, bool isRegistered)
        {
            try
            {
                var barcodeScanPage = new BarcodeScanPage(_assetService, _navigationService, _deviceService, scanFieldType)
                {
                    AddScanDelegate = HandleScanDelegate
                };
                IsBusy = true;
                await Task.Delay(100);

                // Stays null when isRegistered is true; the condition below tests isRegistered
                // first, so it is never read in that case.
                TrackIT.Models.DeviceInfo deviceInfo = null;
                if (!isRegistered) // to make sure we are not registering every time.
                {
                    deviceInfo = _deviceService.DeviceStatus();
                    // Registration runs only when the reported status is not Registered, and its
                    // returned status is what the camera check below uses.
                    if (deviceInfo.RegistrationStatus != (int)RegistrationStatus.Registered) // register device
                    {
                        deviceInfo = _deviceService.RegisterDevice();
                    }
                }

                // Allow to camera if device registered first time or we directly opened camera as it is already registered.
                if (isRegistered || deviceInfo.RegistrationStatus == (int)RegistrationStatus.Registered)
                {
                    // The permission is requested only when the check fails, and the result of
                    // that request decides whether the popup opens.
                    var cameraAccess = await PremissionHelper.CheckCameraPermissions();

                    if (!cameraAccess)
                    {
                        cameraAccess = await PremissionHelper.RequestCameraPermissions();
                    }

                    if (cameraAccess)
                    {
                        await PopupNavigation.Instance.PushAsync(barcodeScanPage);
                    }
                }
            }
            catch (Exception ex)
            {
                logger.Error(ex, null, $"NavigateToScanPage",
                 typeof(CreateAssetPageViewModel).Name);
                await Application.Current.MainPage.DisplayAlert(LocalizedResources.Instance.GetString("Alert"),ex?.Message, LocalizedResources.Instance.GetString("OK"));
            }
            finally
            {
                IsBusy = false;
            }
        }
        private async void ClickSerialNumber()
        {
            NavigateToScanPage("SerialNumber", false);
        }
        /// <summary>
        /// Opens the asset type page with type id 0, the field's display name as title and the
        /// current assetId; the choice comes back through the "SelectAssetType" message, not
        /// through navigation results.
        /// </summary>
        private async void ClickTIAssetType()
        {
            var navigationParams = new NavigationParameters();
            navigationParams.Add("pageAssetTypeId", 0);
            navigationParams.Add("pagetitle", AssetField.TIAssetType.DisplayName);
            navigationParams.Add("assetId", assetId);
            await NavigationService.NavigateAsync("AssetTypeMainPage", navigationParams);
        }
        private async void ClickOwner()
        {
            // Requestors are listed ordered by full name and titled with the Owner field's name;
            // the pick comes back through HandleAddItemDelegate as "Requestor".
            var page = new AssetPickerPopupPage(_assetService, "Requestor", ModuleSequeceEnum.Asset, AssetFieldSequeceEnum.Requestors, OrderBySequenceEnum.RequestorFullName, null, false, AssetField.Owner.DisplayName)
            {
                AddItemDelegate = HandleAddItemDelegate
            };
             await PopupNavigation.Instance.PushAsync(page, true);
        }

        private async void ClickLocation()
        {
            // Same picker in default order for locations; the pick returns as "Location".
            var page = new AssetPickerPopupPage(_assetService, "Location", ModuleSequeceEnum.Asset, AssetFieldSequeceEnum.Location,OrderBySequenceEnum.OrderByDefaultSequence, null,false, AssetField.Location.DisplayName)
            {
                AddItemDelegate = HandleAddItemDelegate
            };
             await PopupNavigation.Instance.PushAsync(page, true);
        }

        private async void ClickDepartment()
        {
            // Same picker in default order for departments; the pick returns as "Department".
            var page = new AssetPickerPopupPage(_assetService, "Department", ModuleSequeceEnum.Asset, AssetFieldSequeceEnum.Department, OrderBySequenceEnum.OrderByDefaultSequence, null,false,AssetField.Department.DisplayName)
            {
                AddItemDelegate = HandleAddItemDelegate
            };
            await PopupNavigation.Instance.PushAsync(page, true);
        }

        /// <summary>
        /// Runs the save and sorts its failures. The exception message is compared, after
        /// lowercasing, with the two localized duplicate-name texts, the second formatted with the
        /// current asset name. For example, if the second text formatted with "Printer" equals the
        /// message apart from case, the user is offered the existing asset. Any other error is
        /// logged and shown.
        /// </summary>
        private async void Save()
        {
            try
            {
                await CreateUpdateAsset();
            }
            catch (Exception ex)
            {
                var allErrorMsgs = new[] { LocalizedResources.Instance.GetString("DuplicateAssetName").ToLower(),
                $"{string.Format(LocalizedResources.Instance.GetString("DuplicateAssetName2"), AssetField.AssetName.Value).ToLower()}" };

                if (allErrorMsgs.Contains(ex.Message.ToLower()))
                {
                    HandleDuplicateAssetName();
                }
                else
                {
                    logger.Error(ex, "Error while saving asset.",
                        $"Save", typeof(CreateAssetPageViewModel).Name);
                    await Application.Current.MainPage.DisplayAlert(LocalizedResources.Instance.GetString("Alert"),ex?.Message, LocalizedResources.Instance.GetString("OK"));
                }
            }
        }
        /// <summary>
        /// Without an internet connection it returns with no alert and no save. Asset name and
        /// asset type are required. Each selection is then written into AssetField before
        /// CreateAsset is called, and on success the returned asset is bound back into the page.
        /// </summary>
        protected virtual async Task CreateUpdateAsset()
        {
            try
            {
                var networkAccess = Xamarin.Essentials.Connectivity.NetworkAccess;

                if (networkAccess != Xamarin.Essentials.NetworkAccess.Internet)
                    return;

                if (string.IsNullOrEmpty(AssetField.AssetName.Value) || SelectedAssetType == null)
                {
                    await Application.Current.MainPage.DisplayAlert(LocalizedResources.Instance.GetString("Alert"),LocalizedResources.Instance.GetString("FieldsCanntBeEmpty"), LocalizedResources.Instance.GetString("OK"));
                    return;
                }

                this.IsBusy = true;
                // Lets the busy state render before the service call below, which runs
                // synchronously on this thread.
                await Task.Delay(300);

                // Missing selections are stored as 0 in the sequence fields; asset type was
                // checked above, so its branch always takes the Id.
                this.AssetField.Seq_TIAssetType.Value = SelectedAssetType != null ? SelectedAssetType.Id : 0;
                this.AssetField.Seq_Location.Value = SelectedLocation != null ? SelectedLocation.Sequence : 0;
                // Department is stored by name, not sequence; if the selected name is the
                // localized select placeholder, null is stored as if nothing were chosen.
                this.AssetField.Department.Value = SelectedDepartment == null || LocalizedResources.Instance.GetString("PlaceholderSelect").Equals(SelectedDepartment.DepartmentName) ? null : SelectedDepartment.DepartmentName;
                this.AssetField.Seq_Owner.Value = SelectedOwner != null ? SelectedOwner.Sequence : 0;
                // Set to the current UTC time only after a scan in this session (for example via
                // the "IsScanned" parameter or a scan delegate); otherwise it is cleared to null.
                this.AssetField.LastScannedDate.Value = !this.IsScanned ? (DateTime?)null : DateTime.Now.ToUniversalTime();

                // True only for a record whose id is still 0, so a newly created asset is locked
                // when rebound, while a record under edit is not locked again; a null AssetID also
                // gives false.
                var isLockRec = AssetField.AssetID?.Value == 0 ? true : false;
                var assetResult = _assetService.CreateAsset(this.AssetField, this.isEditMode);

                // A result without a positive id counts as not saved, and nothing is shown.
                if (assetResult?.AssetID?.Value > 0)
                {
                    this.IsBusy = false;

                    string message = this.isEditMode
                        ? $"{string.Format(LocalizedResources.Instance.GetString("UpdateSuccess"), LocalizedResources.Instance.GetString("Asset"))}"
                        : $"{string.Format(LocalizedResources.Instance.GetString("CreateSuccess"), LocalizedResources.Instance.GetString("Asset"))}";
                    // Short toast such as "#42" followed by the localized create or update text.
                    DependencyService.Get<IMessage>().ShortAlert($"#{assetResult?.AssetID?.Value} {message}");

                    if (this._navigationService != null)
                    {
                        if (Device.RuntimePlatform == Device.iOS)
                        {
                            // On iOS the rebind waits two seconds after the toast is shown.
                            await Task.Delay(2000);
                        }
                        BindDataTOView(assetResult, isLockRec);
                    }
                }
            }
            finally
            {
                this.IsBusy = false;
            }
        }
        /// <summary>
        /// Chooses the mode from the parameters. "IsScanned" only counts as a key; its value is
        /// ignored. With "assetId" (for example 42, which gives the title "Edit Asset 42" in
        /// localized words) the page edits that id and binds "assetData" when it holds an Asset.
        /// With "AssetTag" it creates an asset with the tag filled in. Parameters with neither key
        /// leave title and mode as they were, and an empty set means create mode.
        /// </summary>
        public override void OnNavigatedTo(NavigationParameters parameters)
        {

            base.OnNavigatedTo(parameters);
            if (parameters.Count > 0)
            {
                IsScanned = parameters.ContainsKey("IsScanned");

                if (parameters.ContainsKey("assetId"))
                {
                    // The value is parsed from its text, so anything whose ToString is not an
                    // integer throws here.
                    assetId = int.Parse(parameters["assetId"].ToString());
                    Title = $"{LocalizedResources.Instance.GetString("Edit")} {LocalizedResources.Instance.GetString("Asset")} {assetId}";
                    ButtonTitle = LocalizedResources.Instance.GetString("Save");
                    isEditMode = true;

                    Asset asset = parameters["assetData"] as Asset;

                    if (asset != null)
                        BindDataTOView(asset);
                }
                else if (parameters.ContainsKey("AssetTag"))
                {
                    Title = LocalizedResources.Instance.GetString("Create") + " " + LocalizedResources.Instance.GetString("Asset");
                    ButtonTitle = LocalizedResources.Instance.GetString("Save");
                    isEditMode = false;
                    AssetField.AssetTag.Value = parameters["AssetTag"].ToString();
                }
            }
            else
            {

                Title = LocalizedResources.Instance.GetString("Create") + " " + LocalizedResources.Instance.GetString("Asset");
                ButtonTitle = LocalizedResources.Instance.GetString("Save");
                isEditMode = false;
            }
        }

        /// <summary>
        /// Builds a fresh lookup from only the sequence and the matching name field; any other
        /// lookupType leaves every selection unchanged.
        /// </summary>
        private void HandleAddItemDelegate(CustomLookup customLookup, string lookupType)
        {
            switch (lookupType)
            {
                case "Requestor":
                    this.SelectedOwner = new Requestor { Sequence = customLookup.Sequence, FullName = customLookup.FullName };
                    break;
                case "Location":
                    this.SelectedLocation = new Location { Sequence = customLookup.Sequence, LocationName = customLookup.LocationName };
                    break;
                case "Department":
                    this.SelectedDepartment = new Department { Sequence = customLookup.Sequence, DepartmentName = customLookup.DepartmentName };
                    break;
            }
        }
        
        /// <summary>
        /// Asks the record service to lock this asset and reacts to the status it reports through
        /// the out value, showing the returned message text. Every outcome sets the view state
        /// through Device.BeginInvokeOnMainThread, because BindDataTOView calls this from inside
        /// Task.Run. Exceptions are written to UtilLog and only clear IsBusy.
        /// </summary>
        private async void LockRecord(int assetid)
        {
            try
            {
                int returnResult = 0;

                IsBusy = true;
                await Task.Delay(200);

                var recordLock = _recordService.RecordLock((int)RecordFieldEnum.Asset, assetid, out returnResult);

                // The current user already holds the lock: OK keeps the form editable and leaves
                // IsSaveEnabled unchanged, while Cancel makes it read-only and disables saving.
                if (returnResult == (int)RecordStatusEnum.RecordLockByThisUserAlreadySet) // locked by current user can continue updating
                {
                    Device.BeginInvokeOnMainThread(async () =>
                    {
                        var isLockConfirm = await Application.Current.MainPage.DisplayAlert(LocalizedResources.Instance.GetString("Alert"), recordLock, LocalizedResources.Instance.GetString("OK"), LocalizedResources.Instance.GetString("Cancel"));

                        if (isLockConfirm)
                        {
                            IsReadOnlyView = false;
                        }
                        else
                        {
                            IsReadOnlyView = true;
                            IsSaveEnabled = false;
                        }
                    });
                }
                else if (returnResult == (int)RecordStatusEnum.LockByAnotherUserIsPreventing) // locked by another user we need to show error message.
                {
                    Device.BeginInvokeOnMainThread(async () =>
                    {
                        this.IsReadOnlyView = true;
                        this.IsSaveEnabled = false;
                        await Application.Current.MainPage.DisplayAlert(LocalizedResources.Instance.GetString("Alert"), recordLock, LocalizedResources.Instance.GetString("OK"));
                    });
                }
                else
                {
                    // lock status is normal.
                    Device.BeginInvokeOnMainThread(async () =>
                    {
                        this.IsReadOnlyView = false;
                        this.IsSaveEnabled = true;
                    });
                }
                IsBusy = false;
            }
            catch (Exception ex)
            {
                IsBusy = false;
                UtilLog.Instance.Write(ex);
            }
            finally
            {
                this.IsBusy = false;
            }
        }
        /// <summary>
        /// Fetches the asset by id inside Task.Run, calling GetAssetAsync synchronously there and
        /// passing its result to the Asset overload with the default lock request.
        /// </summary>
        protected  async void BindDataTOView(int assetId)
        {
            try
            {
                IsBusy = true;
                await Task.Delay(200);

                await Task.Run(() =>
                {
                    BindDataTOView(_assetService.GetAssetAsync(assetId));
                }).ConfigureAwait(false);
                IsBusy = false;
            }
            catch (Exception ex)
            {
                IsBusy = false;
                UtilLog.Instance.Write(ex);
            }
            finally
            {
                this.IsBusy = false;
            }
        }
        /// <summary>
        /// Loads an asset into the form and puts the page into edit mode. It takes the id and title
        /// from the asset and requests a lock when isLockRec is true. Then it clears the four
        /// selections and the scan date and rebuilds them only from names that are not empty. Work
        /// runs inside Task.Run; any exception only clears IsBusy.
        /// </summary>
        protected async void BindDataTOView(Asset assetsValues, bool isLockRec = true,bool onlyNullFields= false)
        {
            try
            {
               
                this.IsBusy = true;
                this.isEditMode = true;
                await Task.Delay(200);

                await Task.Run(() =>
                {
                    assetId = assetsValues.AssetID.Value;
                    Title = $"{LocalizedResources.Instance.GetString("Edit")} {LocalizedResources.Instance.GetString("Asset")} {assetId}";

                    if (isLockRec)
                        LockRecord(assetId);

                    // Clearing first means a lookup the asset has no name for stays empty instead
                    // of keeping the previous asset's value.
                    SelectedAssetType = null;
                    SelectedDepartment = null;
                    SelectedLocation = null;
                    SelectedOwner = null;
                    LastScannedDate = null;

                    if (assetsValues.AssetID != null) { AssetField.AssetID.Value = assetsValues.AssetID.Value; }

                    if (assetsValues.AssetName != null) { AssetField.AssetName.Value = assetsValues.AssetName.Value; }

                    // An existing tag in the form wins: the asset's tag is copied only when the
                    // form's tag is empty, so a tag just scanned survives the bind that follows
                    // it.
                    if (assetsValues.AssetTag != null && !string.IsNullOrEmpty(assetsValues.AssetTag.Value))
                    {
                        if (string.IsNullOrEmpty(AssetField.AssetTag.Value))
                            AssetField.AssetTag.Value = assetsValues.AssetTag.Value;
                    }
                     // Unlike the tag, the serial number is always replaced, and becomes null when
                     // the asset has none.
                     AssetField.SerialNumber.Value = assetsValues.SerialNumber?.Value;

                    if (assetsValues.TIAssetType != null && !string.IsNullOrEmpty(assetsValues.TIAssetType.Value))
                    {
                        SelectedAssetType = new AssetType { Id = assetsValues.Seq_TIAssetType.Value, Type = assetsValues.TIAssetType.Value };
                    }
                    if (assetsValues.Location != null && !string.IsNullOrEmpty(assetsValues.Location.Value))
                    {
                        SelectedLocation = new Location { Sequence = assetsValues.Seq_Location.Value, LocationName = assetsValues.Location.Value };
                    }

                    if (assetsValues.Department != null && !string.IsNullOrEmpty(assetsValues.Department.Value))
                    {
                        SelectedDepartment = new Department { Sequence = assetsValues.Seq_Department.Value, DepartmentName = assetsValues.Department.Value };
                    }

                    if (assetsValues.Owner != null && !string.IsNullOrEmpty(assetsValues.Owner.Value))
                    {
                        SelectedOwner = new Requestor { Sequence = assetsValues.Seq_Owner.Value, FullName = assetsValues.Owner.Value };
                    }

                    // Null dates and DateTime.MinValue are both treated as never scanned; other
                    // values are converted to local time and formatted by ISystemSettingsHelper.
                    if (assetsValues.LastScannedDate != null && assetsValues.LastScannedDate.Value != null)
                    {
                        if (assetsValues.LastScannedDate.Value != DateTime.MinValue)
                        {
                            var scannedDateModified = assetsValues.LastScannedDate.Value.Value;

                            LastScannedDate = DependencyService.Get<ISystemSettingsHelper>().GetLocalDateTimeToString(scannedDateModified.ToLocalTime());
                        }
                    }
                }).ConfigureAwait(false);
                IsBusy = false;
            }
            catch (Exception ex)
            {
                IsBusy = false;
            }
            finally
            {
                this.IsBusy = false;
            }
        }

        /// <summary>
        /// Routes a scan result into the form. "AssetTagScan" sets the tag and, when a matching
        /// asset came with it, binds that asset; the tag set here is kept because binding does not
        /// replace a non-empty tag. "SerialNumScan" sets only the serial number. Any scan type,
        /// including one not listed, marks the form as scanned.
        /// </summary>
        private void HandleScanDelegate(string scanValue, string scantype, Asset asset = null)
        {
            switch (scantype)
            {
                case "AssetTagScan":
                    this.AssetField.AssetTag.Value = scanValue;
                    if (asset != null)
                        BindDataTOView(asset);
                    break;
                case "SerialNumScan":
                    this.AssetField.SerialNumber.Value = scanValue;
                    break;
            }
            this.IsScanned = true;
        }
        /// <summary>
        /// Asks whether to open the existing asset that has the entered name. On yes it looks the
        /// asset up on the main thread. When it is found, the page switches to edit mode, or, if it
        /// was already editing, first unlocks the current record by its AssetID. The found asset is
        /// then bound with a lock request. When no asset matches, the RetiredAssetEditError alert
        /// is shown, and lookup errors are only logged.
        /// </summary>
        protected async void HandleDuplicateAssetName()
        {
            bool answer = await Application.Current.MainPage.DisplayAlert(LocalizedResources.Instance.GetString("Alert"),
                            String.Format(LocalizedResources.Instance.GetString("ConfirmEditExistingAsset"), AssetField.AssetName.Value), LocalizedResources.Instance.GetString("Yes"), LocalizedResources.Instance.GetString("No"));

            if (answer)
            {
                Device.BeginInvokeOnMainThread(async () =>
                {
                    try
                    {
                        var existingAsset = GetAssetByName(AssetField.AssetName.Value);

                        if (existingAsset != null)
                        {
                            if (this._navigationService != null)
                            {
                                if (Device.RuntimePlatform == Device.iOS)
                                {
                                    await Task.Delay(2000);
                                }

                                if (!IsEditMode)
                                {
                                    IsEditMode = true;
                                }
                                else 
                                {
                                   _recordService.RecordUnLock((int)RecordFieldEnum.Asset, this.AssetField.AssetID.Value);
                                }
                                BindDataTOView(existingAsset, true,true);
                            }
                        }
                        else
                        {
                            await Application.Current.MainPage.DisplayAlert(LocalizedResources.Instance.GetString("Alert"), LocalizedResources.Instance.GetString("RetiredAssetEditError"), LocalizedResources.Instance.GetString("OK"));
                        }
                    }
                    catch (Exception ex)
                    {
                        logger.Error(ex, "Error while fetching asset details.",
                        $"HandleDuplicateAssetName", typeof(CreateAssetPageViewModel).Name);
                    }
                });
            }

        }

        /// <summary>
        /// Searches assets by name through the service's generic query and keeps the first result
        /// whose name matches ignoring case under the invariant culture, so "printer" finds
        /// "Printer" but not "Printer 2". The row becomes an Asset whose fields reuse AssetField's
        /// display names; Sequence becomes AssetID, the requestor columns fill Owner and Seq_Owner,
        /// and CompanyAssetTag fills AssetTag.
        /// </summary>
        protected Asset GetAssetByName(string assetName)
        {
            var assetresult = _assetService.GetData<AssetResult>(ModuleSequeceEnum.Ticket, FieldSequeceEnum.AssetName, OrderBySequenceEnum.TicketAssetName, 0, 0, assetName);

            if (assetresult.count != 0)
            {
                var result = assetresult.Results.FirstOrDefault(asset => asset.AssetName.Equals(assetName, StringComparison.InvariantCultureIgnoreCase));

                if (result != null)
                {
                    return new Asset
                    {
                        AssetID = new BaseFieldClass<int> { DisplayName = AssetField.AssetID.DisplayName, Value = result.Sequence },
                        Seq_TIAssetType = new BaseFieldClass<int> { DisplayName = AssetField.Seq_TIAssetType.DisplayName, Value = result.Seq_TIAssetType },
                        Seq_Owner = new BaseFieldClass<int> { DisplayName = AssetField.Seq_Owner.DisplayName, Value = result.Seq_Requestor },
                        Seq_Location = new BaseFieldClass<int> { DisplayName = AssetField.Seq_Location.DisplayName, Value = result.Seq_Location },
                        Seq_Department = new BaseFieldClass<int> { DisplayName = AssetField.Seq_Department.DisplayName, Value = result.Seq_Department },
                        AssetName = new BaseFieldClass<string> { DisplayName = AssetField.AssetName.DisplayName, Value = result.AssetName },
                        AssetTag = new BaseFieldClass<string> { DisplayName = AssetField.AssetTag.DisplayName, Value = result.CompanyAssetTag },
                        SerialNumber = new BaseFieldClass<string> { DisplayName = AssetField.SerialNumber.DisplayName, Value = result.SerialNumber },
                        TIAssetType = new BaseFieldClass<string> { DisplayName = AssetField.TIAssetType.DisplayName, Value = result.TIAssetType },
                        Owner = new BaseFieldClass<string> { DisplayName = AssetField.Owner.DisplayName, Value = result.Requestor },
                        Location = new BaseFieldClass<string> { DisplayName = AssetField.Location.DisplayName, Value = result.Location },
                        Department = new BaseFieldClass<string> { DisplayName = AssetField.Department.DisplayName, Value = result.Department },
                        LastScannedDate = new BaseFieldClass<DateTime?> { DisplayName = AssetField.LastScannedDate.DisplayName, Value = result.LastScannedDate }
                    };
                }
            }
            // Reached when the query has no results or none has exactly the same name, which
            // HandleDuplicateAssetName treats as an asset that cannot be edited.
            return null;
        }
    }
}
