/*
 * Drives the asset management screens against a server fixture: signing in, opening the asset page
 * from the menu, feeding codes to the scanner through Camera.Scan, and creating, editing and
 * locking assets. AssetJobs<TRun> holds the shared facts and helpers and takes the fixture plus
 * the view-model type CreateAssetPage must be bound to; AssetTests and AssetTests_20_19_2 only
 * choose those two, so each shared fact runs once per server version. The helpers chain:
 * OpenAssetPage returns the page's view model, OpenScanner pushes the scanner popup, Scan feeds a
 * code, and WaitForForm polls until a loaded asset form shows. The fixture's store, AndroidState,
 * the popup stack and the AuthManager singleton outlive each fact, so facts count alerts and
 * toasts before acting and inspect only what was added afterwards.
 */
using System;
using System.Linq;
using System.Threading;
using System.Windows.Input;
using Permission = Plugin.Permissions.Abstractions.Permission;
using PermissionStatus = Plugin.Permissions.Abstractions.PermissionStatus;
using Rg.Plugins.Popup.Services;
using StandIn;
using TrackIT.Helpers;
using TrackIT.Models;
using TrackIT.ViewModels;
using TrackIT.Views;
using TrackIT.Views.AssetTypeView;
using TrackIT.Views.AssetView;
using TrackIT.Views.PopUp;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xunit;
using ZXing;

namespace TrackIT.Tests
{
    /// <summary>
    /// The asset jobs on a newer server (CreateAssetPageViewModel_2019_03), and the scanner's
    /// device registration from the asset page.
    /// </summary>
    public class AssetTests : AssetJobs<ServerRun>
    {
        /// <summary>
        /// The type passed up is what the shared facts check with Assert.IsType, and its Name is
        /// also appended to the asset name they create.
        /// </summary>
        public AssetTests(ServerRun run) : base(run, typeof(ViewModels.v2019_03.CreateAssetPageViewModel_2019_03))
        {
        }

        [Fact]
        public void ScanRegistersTheDeviceAndOpensTheScannerOnceTheCameraIsAllowed()
        {
            var assets = OpenAssetPage();
            // With the camera denied, the scan tap must finish without pushing the scanner popup.
            PhoneRun.SetPermission(Permission.Camera, PermissionStatus.Denied);
            try
            {
                Tap(assets.NavigateToScanView);
                // The tap runs asynchronously, so the wait is on IsBusy going false rather than on
                // the command's return.
                PhoneRun.WaitUntil(() => !assets.IsBusy, "the scan tap to end");
            }
            finally
            {
                // Restored in finally so a failed wait cannot leave the camera denied for the
                // other facts that share this fixture.
                PhoneRun.SetPermission(Permission.Camera, PermissionStatus.Granted);
            }
            // An empty popup stack shows the denied camera kept the scanner closed.
            Assert.Empty(PopupNavigation.Instance.PopupStack);

            // With the camera granted the scanner opens, and the device record and the registered
            // flag checked below exist after this step.
            OpenScanner(assets);
            PopupNavigation.Instance.PopAsync();

            // Single throws unless exactly one device record exists after the scanner opened.
            var device = run.WithStore(store => store.Devices.Single());
            // The stored device is keyed by the DeviceId preference and credited to the signed-in
            // user name.
            Assert.Equal((Preferences.Get("DeviceId", null), "jsmith"), (device.MacAddress, device.RegisteredBy));
            // The registered flag is kept as the string "true", not a bool.
            Assert.Equal("true", AuthManager.Instance.GetIsDeviceRegister());
        }
    }

    /// <summary>
    /// The asset jobs on a 20.19.2 server (CreateAssetPageViewModel).
    /// </summary>
    public class AssetTests_20_19_2 : AssetJobs<ServerRun_20_19_2>
    {
        public AssetTests_20_19_2(ServerRun_20_19_2 run) : base(run, typeof(CreateAssetPageViewModel))
        {
        }
    }

    /// <summary>
    /// Scanning, creating and editing assets from the menu's asset page, with the view model the
    /// server's version gives CreateAssetPage. The scan comes through the scanner stand-in.
    /// </summary>
    public abstract class AssetJobs<TRun> : IClassFixture<TRun> where TRun : ServerRun
    {
        /// <summary>
        /// Protected so the deriving AssetTests can read the store through the same fixture.
        /// </summary>
        protected readonly TRun run;
        private readonly Type formViewModel;

        protected AssetJobs(TRun run, Type formViewModel)
        {
            this.run = run;
            this.formViewModel = formViewModel;
        }

        [Fact]
        public void ScanOpensTheMatchOffersAChoiceOfSeveralANewAssetForNoneAndUnregisters()
        {
            var assets = OpenAssetPage();

            // TAG-1001 matches one asset, so the scan goes straight to its edit form.
            var one = Scan(assets, "TAG-1001");
            // Back returns to the asset page; the scanner is opened again from there for each
            // scan.
            run.Back();
            OpenScanner(assets);
            // TAG-2002 matches two assets, so a choice popup appears instead of a form; its count
            // label reads "Records 1 to 2 of Total 2".
            Camera.Scan("TAG-2002", BarcodeFormat.CODE_128);
            var choice = ServerRun.WaitForPopup<MultipleScanAssetPage>();
            var count = choice.FindByName<Label>("lblResultCount").Text;
            // Tapping a row in the choice popup opens that asset, which the asserts expect to be
            // asset 3.
            ServerRun.TapRow<Asset>(choice, asset => asset.AssetName.Value == "LT-SPARE");
            var picked = WaitForForm();
            run.Back();
            // TAG-9999 matches nothing, so a Create Asset form opens with the scanned tag filled
            // in and the name empty.
            var none = Scan(assets, "TAG-9999");
            run.Back();
            var scanner = OpenScanner(assets);
            // The Unregister button is found by its localized text; Single fails when none or
            // several show it.
            var unregister = TicketScreens.Find<Button>(scanner).Single(button => button.Text == Text("Unregister"));
            // SendClicked raises Clicked as a tap would; AlertFrom returns the confirmation alert
            // that click raises.
            var confirm = ServerRun.AlertFrom(() => ((IButtonController)unregister).SendClicked());
            // The scanner popup closes once unregistering has finished.
            PhoneRun.WaitUntil(() => PopupNavigation.Instance.PopupStack.Count == 0, "the scanner to close");

            Assert.IsType(formViewModel, one);
            Assert.Equal(("Edit Asset 1", "PRN-FL2-01", "TAG-1001"), (one.Title, one.AssetField.AssetName.Value, one.AssetField.AssetTag.Value));
            Assert.Equal("Records 1 to 2 of Total 2", count);
            Assert.Equal(("Edit Asset 3", "LT-SPARE"), (picked.Title, picked.AssetField.AssetName.Value));
            Assert.Equal(("Create Asset", "TAG-9999", null), (none.Title, none.AssetField.AssetTag.Value, none.AssetField.AssetName.Value));
            Assert.Equal(Text("Unregister_Confirm_Header"), confirm.Title);
            // The confirmation message is the localized template with the device's name filled in.
            Assert.Equal(string.Format(Text("Unregister_Confirm"), Xamarin.Essentials.DeviceInfo.Name), confirm.Message);
            Assert.Equal(Text("Unregister_Success"), AndroidState.Alerts.Last().Message);
            // Unregistering removes the device record from the store and clears the registered
            // flag to null.
            Assert.Empty(run.WithStore(store => store.Devices.ToList()));
            Assert.Null(AuthManager.Instance.GetIsDeviceRegister());
        }

        [Fact]
        public void CreateAsksForANameStoresThePickedFieldsAndOpensTheAssetWithADuplicateName()
        {
            var assets = OpenAssetPage();
            Tap(assets.CreateAssetNavigationCommand);
            var form = WaitForForm();

            // Tapping create on an empty form raises the FieldsCanntBeEmpty alert and saves
            // nothing.
            var empty = ServerRun.AlertFrom(() => Tap(form.CreateClickCommand));
            form.AssetField.AssetName.Value = "LT-RUGGED-" + formViewModel.Name;
            form.AssetField.AssetTag.Value = "TAG-7007";
            // The serial number comes from a scan: the tap opens BarcodeScanPage and the scanned
            // code becomes the stored serial.
            Tap(form.ClickOnSerialNumber);
            ServerRun.WaitForPopup<BarcodeScanPage>();
            Camera.Scan("SN-RL-007", BarcodeFormat.CODE_128);
            // Asset types are chosen over three pages (main, secondary, nested); each is awaited
            // through AssetTypes until its list has loaded.
            Tap(form.ClickOnTIAssetType);
            var main = AssetTypes<AssetTypeMainPage>();
            Tap(main.SelectMainAssetTypeCommand, main.AssetType.Single(type => type.Type == "Computer"));
            var secondary = AssetTypes<AssetTypeSecondaryPage>();
            Tap(secondary.SelectSecondryAssetTypeCommand, secondary.AssetType.Single(type => type.Type == "Laptop"));
            var nested = AssetTypes<AssetTypeDynamicPage>();
            // On the nested page the type is set directly and then confirmed through
            // OnClickSelectCommand.
            nested.SelectedAssetType = nested.AssetType.Single(type => type.Type == "Rugged Laptop");
            Tap(nested.OnClickSelectCommand);
            // The form counts as updated only when it is visible again and carries the nested
            // type.
            PhoneRun.WaitUntil(() => AndroidState.VisiblePage is CreateAssetPage && form.SelectedAssetType?.Type == "Rugged Laptop", "the asset form");
            Pick(form.ClickOnOwner, "Diana Prince");
            Pick(form.ClickOnLocation, "Warehouse");
            Pick(form.ClickOnDepartment, "Logistics");
            Save(form, "created");
            // Last is taken as the record this save created.
            var stored = run.WithStore(store => store.Assets.Last());
            // Saving a new asset leaves it locked by the user.
            PhoneRun.WaitUntil(() => Locked(stored.Id), "the new asset's lock");
            form.AssetField.AssetName.Value = "lt-diana";
            // An existing asset's name typed in lowercase raises ConfirmEditExistingAsset, and the
            // form turns into that asset's edit form with the name shown in upper case.
            var duplicate = ServerRun.AlertFrom(() => Tap(form.CreateClickCommand));
            PhoneRun.WaitUntil(() => form.Title == "Edit Asset 2", "the existing asset");

            Assert.Equal(Text("FieldsCanntBeEmpty"), empty.Message);
            // The text fields under these keys hold the typed name, the typed tag, the scanned
            // serial and "Mobile".
            Assert.Equal(("LT-RUGGED-" + formViewModel.Name, "TAG-7007", "SN-RL-007", "Mobile"), (stored.Text("7"), stored.Text("12"), stored.Text("27"), stored.Text("100")));
            // The picked type, owner, location and department are stored as numbers under these
            // keys.
            Assert.Equal((7, 3, 2, 2), (stored.Int("81"), stored.Int("31"), stored.Int("32"), stored.Int("33")));
            Assert.NotNull(stored.Date("101"));
            Assert.Equal(Text("ConfirmEditExistingAsset"), duplicate.Message);
            Assert.Equal("LT-DIANA", form.AssetField.AssetName.Value);
            // The lock follows the form: it is now held on the existing asset and let go on the
            // new one.
            PhoneRun.WaitUntil(() => Locked(2) && !Locked(stored.Id), "the lock to move to the existing asset");
        }

        [Fact]
        public void EditLocksTheAssetOnceSavesItAndUnlocksItOnLeaving()
        {
            var assets = OpenAssetPage();
            // TAG-3003 opens asset 4, whose lock the rest of the fact follows.
            var form = Scan(assets, "TAG-3003");
            // Kept so a second CreateAssetPage can be told apart from this form.
            var page = AndroidState.VisiblePage;
            PhoneRun.WaitUntil(() => Locked(4), "the asset's lock");
            // The app goes to sleep, which lets the lock go, and resumes, which takes it again.
            Application.Current.SendSleep();
            PhoneRun.WaitUntil(() => !Locked(4), "the unlock on sleep");
            Application.Current.SendResume();
            PhoneRun.WaitUntil(() => Locked(4), "the lock on resume");

            // A tag no asset has opens a new asset form over this one; coming back reloads the asset.
            form.AssetField.SerialNumber.Value = "SN-UNSAVED";
            // Taken before the tag scan so only alerts raised from here on are inspected.
            var alerts = AndroidState.Alerts.Count;
            // Tapping the asset tag opens the scanner over the edit form; a tag with no asset then
            // opens a separate create form.
            Tap(form.ClickOnAssetTag);
            ServerRun.WaitForPopup<BarcodeScanPage>();
            Camera.Scan("TAG-4004", BarcodeFormat.CODE_128);
            run.WaitFor(shown => shown is CreateAssetPage && shown != page, "a new asset form");
            run.Back();
            // Coming back discards the unsaved serial: the form shows the stored SN-SW-004 and
            // asset 4 is locked again.
            PhoneRun.WaitUntil(() => form.AssetField.SerialNumber.Value == "SN-SW-004" && Locked(4), "the asset again, locked");
            // A second lock request (the asset is locked already) would have alerted by now.
            Thread.Sleep(1000);
            // Alerts raised since the count above; the asserts expect none, as a repeated lock
            // request would have shown one.
            var again = AndroidState.Alerts.Skip(alerts).ToList();
            form.AssetField.SerialNumber.Value = "SN-SW-004-R2";
            Save(form, "updated");
            // Read before Back so the stored serial is the one this save wrote.
            var serial = run.WithStore(store => store.Asset(4).Text("27"));
            run.Back();
            // Leaving the form lets the lock on asset 4 go.
            PhoneRun.WaitUntil(() => !Locked(4), "the unlock");

            Assert.Empty(again);
            // After saving, the form stays an editable edit form with Save still enabled.
            Assert.Equal(("Edit Asset 4", false, true), (form.Title, form.IsReadOnlyView, form.IsSaveEnabled));
            Assert.Equal("SN-SW-004-R2", serial);
        }

        /// <summary>Signs in (once a class, on the class's data folder) and opens the asset page from the menu.</summary>
        protected AssetManagementPageViewModel OpenAssetPage()
        {
            // Sign-in is skipped when a session is open and the home page is the main page, so
            // later facts reuse the earlier login.
            if (!AuthManager.Instance.GetLoginIn() || !(Application.Current.MainPage is HomePage))
            {
                run.SignIn();
            }
            // Kept so the wait accepts only an asset page other than the one already visible.
            var before = AndroidState.VisiblePage;
            ServerRun.OpenMenu("AssetManagementPage");
            return (AssetManagementPageViewModel)run.WaitFor(page => page is AssetManagementPage && page != before, "the asset page").BindingContext;
        }

        protected BarcodeScanPage OpenScanner(AssetManagementPageViewModel assets)
        {
            Tap(assets.NavigateToScanView);
            return ServerRun.WaitForPopup<BarcodeScanPage>();
        }

        /// <summary>Scans a tag from the asset page and returns the asset form it opens.</summary>
        private CreateAssetPageViewModel Scan(AssetManagementPageViewModel assets, string tag)
        {
            OpenScanner(assets);
            // Taken once the scanner is up, so a form that was visible before the scan is not
            // mistaken for the one it opens.
            var before = AndroidState.VisiblePage;
            Camera.Scan(tag, BarcodeFormat.CODE_128);
            return WaitForForm(before);
        }

        /// <summary>Waits for an asset form other than the one shown before, done loading.</summary>
        private static CreateAssetPageViewModel WaitForForm(Page before = null)
        {
            // The predicate assigns form as a side effect, so the returned value is the view model
            // of the page that passed the wait.
            CreateAssetPageViewModel form = null;
            // A null Title means the form has not loaded yet; IsBusy false means its loading has
            // ended.
            PhoneRun.WaitUntil(() => AndroidState.VisiblePage is CreateAssetPage page && page != before
                && (form = (CreateAssetPageViewModel)page.BindingContext).Title != null && !form.IsBusy, "the asset form");
            return form;
        }

        private AssetTypeMainPageViewModel AssetTypes<TPage>() where TPage : Page
        {
            // Each of the three type pages is cast to AssetTypeMainPageViewModel, and its
            // AssetType list is null until loaded.
            var types = (AssetTypeMainPageViewModel)run.WaitFor<TPage>().BindingContext;
            PhoneRun.WaitUntil(() => types.AssetType != null && !types.IsBusy, "the asset types");
            return types;
        }

        /// <summary>Opens an asset picker and taps the row that shows the text.</summary>
        private static void Pick(ICommand open, string text)
        {
            Tap(open);
            // A row matches on its full name, location name or department name, so one helper
            // serves the owner, location and department pickers.
            ServerRun.TapRow<CustomLookup>(ServerRun.WaitForPopup<AssetPickerPopupPage>(), row => new[] { row.FullName, row.LocationName, row.DepartmentName }.Contains(text));
        }

        private static void Save(CreateAssetPageViewModel form, string done)
        {
            // Toasts shown before the save are skipped so an earlier success toast cannot satisfy
            // the wait.
            var toasts = AndroidState.Toasts.Count;
            Tap(form.CreateClickCommand);
            // EndsWith lets the toast carry any prefix before "Asset created successfully" or
            // "Asset updated successfully".
            PhoneRun.WaitUntil(() => AndroidState.Toasts.Skip(toasts).Any(toast => toast.EndsWith("Asset " + done + " successfully")) && !form.IsBusy, "the save");
        }

        private bool Locked(int asset)
        {
            // An asset counts as locked when a lock row for module 139 has its id as sequence and
            // is held by the signed-in user name.
            return run.WithStore(store => store.Locks.Any(l => l.Module == 139 && l.Sequence == asset && l.UserName == "jsmith"));
        }

        protected static void Tap(ICommand command, object parameter = null)
        {
            // Execute is called without checking CanExecute.
            command.Execute(parameter);
        }

        private static string Text(string key)
        {
            // Expected messages come from the localized resources, so the asserts follow whichever
            // resource strings the app loads.
            return LocalizedResources.Instance.GetString(key);
        }
    }
}
