/*
 * Collects a ticket or assignment note from the form, checks it and saves it through the note
 * service, then returns to the previous page. OnNavigatedTo reads which parent the note belongs to
 * and whether it is a first or resolution note, then starts LoadData, which fills the note type
 * and activity code lists on a background task and picks defaults. AddNote reads IsBusy, which
 * LoadData and the save both set, and ignores taps while either runs. Saved notes are announced
 * through MessagingCenter, while resolution notes are not saved here but handed on in a message
 * before going back.
 */
using Prism.Autofac;
using Prism.Commands;
using Prism.Common;
using Prism.Ioc;
using Prism.Mvvm;
using Prism.Navigation;
using Rg.Plugins.Popup.Events;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Essentials;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using SQLite;
using TrackIT.Models;
using TrackIT.Utils;
using TrackIT.Services;
using ImageCircle.Forms.Plugin.Abstractions;
using TrackIT.Validation;
using TrackIT.Helpers;
using TrackIT.Services.HelpDesk;
using Plugin.Permissions;
using Plugin.Permissions.Abstractions;
using TrackIT.Services.Note;

namespace TrackIT.ViewModels
{
    public class AddNotePageViewModel : ViewModelBase
    {
        public INavigationService _navigationService { get; set; }
        /// <summary>
        /// Filled by LoadData: NoteTypes is fetched only while empty, ActivityCodes on every load.
        /// </summary>
        List<ActivityCode> activityCodes;

        public List<ActivityCode> ActivityCodes
        {
            get => activityCodes;
            set => SetProperty(ref activityCodes, value);
        }

        List<NoteType> noteTypes;

        public List<NoteType> NoteTypes
        {
            get => noteTypes;
            set => SetProperty(ref noteTypes, value);
        }

        /// <summary>
        /// Set to true whenever navigation parameters arrive, unless they say otherwise. It picks
        /// the default note type (Id 1 or Id 2) and is passed back to the caller. It turns false
        /// once a saved note gets a positive sequence.
        /// </summary>
        public bool IsFirstNote { get; set; }

        /// <summary>
        /// When set, LoadData forces the note type with Id 3, and AddNote skips the service call
        /// and hands the built note on by message.
        /// </summary>
        bool _IsResolutionNote;
        public bool IsResolutionNote
        {
            get => _IsResolutionNote;
            set => SetProperty(ref _IsResolutionNote, value);
        }
        public DelegateCommand AddClickCommand { get; set; }

        #region Properties
        ActivityCode _selectedActivityCode;
        public ActivityCode SelectedActivityCode
        {
            get => _selectedActivityCode;
            set => SetProperty(ref _selectedActivityCode, value);
        }
        public IHelpDeskService _helpDeskService;

        NoteType _selectedNoteType;
        public NoteType SelectedNoteType
        {
            get => _selectedNoteType;
            set => SetProperty(ref _selectedNoteType, value);
        }
        /// <summary>
        /// An empty duration is replaced by EmptyDuration. The mask, placeholder and maximum length
        /// of 8 all describe the same eight-character form, e.g. "01:30:00".
        /// </summary>
        public string EmptyDuration { get; set; }
        public string DurationMaskString { get; set; }
        public string DurationPlaceHolder { get; set; }
        public int MaxDurationLength { get; set; }
        public string InvalidDurationErrorString { get; set; }

        private string _duration;
        public string Duration
        {
            get => _duration;
            set => SetProperty(ref _duration, value);
        }

        private string _note;
        public string Note
        {
            get => _note;
            set => SetProperty(ref _note, value);

        }
        private bool _isPrivate;
        public bool IsPrivate
        {
            get => _isPrivate;
            set => SetProperty(ref _isPrivate, value);
        }

        bool _IsPrivateNoteControlVisible;
        public bool IsPrivateNoteControlVisible
        {
            get { return this._IsPrivateNoteControlVisible; }
            set
            {
                SetProperty(ref _IsPrivateNoteControlVisible, value);
            }
        }

        /// <summary>
        /// Id of the ticket or assignment the note belongs to. It is set in OnNavigatedTo and sent
        /// both to the note service and back to the previous page.
        /// </summary>
        int parentId;
        /// <summary>
        /// Starts at 0 and then holds the sequence the service returned for the saved note; it is
        /// written into each new Note's Id.
        /// </summary>
        int noteId;
        public int GetParentId()
        {
            return parentId;
        }


        private string _buttonTitle;
        public string ButtonTitle
        {
            get => _buttonTitle;
            set => SetProperty(ref _buttonTitle, value);
        }

        /// <summary>
        /// Set from the "IsAssignment" parameter. It chooses the assignment lists, service call,
        /// messages and return key instead of the ticket ones.
        /// </summary>
        bool IsAssignmentNote;

        #endregion

        readonly INoteService _noteService;

        public AddNotePageViewModel(INavigationService navigationService,
            INoteService noteService,
            IHelpDeskService helpDeskService) : base(navigationService)
        {
            _navigationService = navigationService;
            _noteService = noteService;
            _helpDeskService = helpDeskService;
            ButtonTitle = LocalizedResources.Instance.GetString("Add");
            Title = LocalizedResources.Instance.GetString("AddNote");
            // Notes start as private, and the private switch shows unless OnNavigatedTo hides it
            // for assignment notes.
            IsPrivate = true;
            IsPrivateNoteControlVisible = true;
            AddClickCommand = new DelegateCommand(AddNote);
            MessagingCenter.Send(this, "OnPopup");
            EmptyDuration = "00:00:00";
            DurationMaskString = "XX:XX:XX";
            DurationPlaceHolder = "hh:mm:ss";
            MaxDurationLength = 8;
            InvalidDurationErrorString = LocalizedResources.Instance.GetString("DurationError");
        }

        /// <summary>
        /// Checks run in order (busy, network, required fields, duration), and each failure shows
        /// an alert and returns without saving. IsBusy is cleared only in the catch blocks and the
        /// no-network branch, so after a successful save it stays set while the page goes back.
        /// </summary>
        async void AddNote()
        {
            // A tap while the lists load or a save runs does nothing, so one tap saves one note.
            if (IsBusy)
            {
                return;
            }
            if (Connectivity.NetworkAccess == NetworkAccess.Internet)
            {
                // The note type and activity code pickers count as fields too.
                if (string.IsNullOrEmpty(Note) || SelectedActivityCode == null || SelectedNoteType == null)
                {
                    await Application.Current.MainPage.DisplayAlert(
                          LocalizedResources.Instance.GetString("Alert"),
                          LocalizedResources.Instance.GetString("FieldsCanntBeEmpty"),
                          LocalizedResources.Instance.GetString("OK"));
                    return;
                }
                // An empty duration is saved as "00:00:00" rather than rejected; any other text
                // must pass ValidateDuration.
                if (string.IsNullOrEmpty(Duration))
                {
                    Duration = EmptyDuration;
                }
                else if (!ValidateDuration(Duration))
                {
                    await Application.Current.MainPage.DisplayAlert(
                     LocalizedResources.Instance.GetString("Alert"),
                     InvalidDurationErrorString,
                     LocalizedResources.Instance.GetString("OK"));
                    return;
                }

                // Newlines become HTML breaks, e.g. "a\nb" is stored as "a<br/>b". The activity
                // code is sent by its Description and the note type by its Name.
                Note newNote = new Note()
                {
                    Text = string.IsNullOrEmpty(Note) ? Note : Regex.Replace(Note, "[\n]", "<br/>"),
                    DurationTime = Duration,
                    ActionCode = SelectedActivityCode.Description,
                    IsPrivate = IsPrivate,
                    Id = noteId,
                    Type = SelectedNoteType.Name,
                };
                try
                {
                    IsBusy = true;
                    await Task.Delay(100);
                    if (!IsResolutionNote)
                    {
                        // The service calls run on a thread-pool task. The assignment result
                        // carries Sequence directly, while the ticket result wraps it in its Note.
                        if (IsAssignmentNote)
                        {
                            var Result = await Task.Run(() =>
                            {
                                return _noteService.CreateAssignmentNote(newNote, parentId);
                            });
                            MessagingCenter.Send(this, "RefreshAssignmentNote", Result);
                            noteId = Result.Sequence.Value;
                        }
                        else
                        {
                            var Result = await Task.Run(() =>
                            {
                                return _noteService.CreateNote(newNote, parentId);
                            });
                            MessagingCenter.Send(this, "RefreshTicketNote", Result.Note);
                            noteId = Result.Note.Sequence.Value;
                        }
                        // A positive sequence means the parent now has a note, so the caller is
                        // told IsFirstNote is false.
                        if (noteId > 0)
                        {
                            IsFirstNote = false;
                        }

                        if (IsAssignmentNote)
                        {
                            DependencyService.Get<TrackIT.DependencyServices.IMessage>().ShortAlert(string.Format(LocalizedResources.Instance.GetString("CreateSuccess"), LocalizedResources.Instance.GetString("AssignmentNote")));
                        }
                        else
                        {
                            DependencyService.Get<TrackIT.DependencyServices.IMessage>().ShortAlert(LocalizedResources.Instance.GetString("TicketNoteSave"));
                        }
                    }

                    if (_navigationService != null)
                    {
                        if (Device.RuntimePlatform == Device.iOS)
                        {
                            await Task.Delay(2000);
                        }
                        // These keys match those OnNavigatedTo reads, so the previous page gets
                        // the parent id under "assignmentId" or "ticketId" along with the updated
                        // IsFirstNote.
                        NavigationParameters navigationParam = new NavigationParameters();
                        navigationParam.Add("IsFirstNote", IsFirstNote);
                        if (IsAssignmentNote)
                        {
                            navigationParam.Add("assignmentId", parentId);
                        }
                        else
                        {
                            navigationParam.Add("ticketId", parentId);
                        }

                        // Resolution notes reach this point unsaved. The message, named by parent
                        // kind, passes the built note to its receivers before the page closes.
                        if (IsResolutionNote)
                        {
                            MessagingCenter.Send(this, IsAssignmentNote ? "AddAssignmentResolutionNote" : "AddTicketResolutionNote", newNote);
                        }
                        await _navigationService.GoBackAsync(navigationParam);
                    }
                }
                catch (CustomException ex)
                {
                    // Both catch blocks do the same work: they clear IsBusy so another tap can
                    // retry, log the message and show it in an alert.
                    IsBusy = false;
                    Console.WriteLine(ex.Message);
                    await Application.Current.MainPage.DisplayAlert(
                        LocalizedResources.Instance.GetString("Alert"),
                        ex.Message,
                        LocalizedResources.Instance.GetString("OK"));
                    return;
                }
                catch (Exception ex)
                {
                    IsBusy = false;
                    Console.WriteLine(ex.Message);
                    await Application.Current.MainPage.DisplayAlert(
                        LocalizedResources.Instance.GetString("Alert"),
                        ex.Message,
                        LocalizedResources.Instance.GetString("OK"));
                }
            }
            else
            {
                // Without internet nothing is validated or saved, and only an alert is shown.
                IsBusy = false;
                await Application.Current.MainPage.DisplayAlert(
                        LocalizedResources.Instance.GetString("Alert"),
                        LocalizedResources.Instance.GetString("CheckInternetConnectivity"),
                        LocalizedResources.Instance.GetString("OK"));
            }
        }
        /// <summary>
        /// Protected virtual, so a subclass can replace the duration rule; here it defers to
        /// DateTimeValidator with false as the second argument.
        /// </summary>
        protected virtual bool ValidateDuration(string duration)
        {
            return DateTimeValidator.ValidateDuration(duration, false);
        }
        /// <summary>
        /// With no parameters, the current flags and ids stay as they are and only LoadData runs.
        /// Any exception here is logged, and LoadData is then skipped, which leaves the lists as
        /// they were. This includes a missing id and a value that bool.Parse or int.Parse rejects.
        /// </summary>
        public override void OnNavigatedTo(NavigationParameters parameters)
        {
            base.OnNavigatedTo(parameters);
            try
            {
                if (parameters.Count > 0)
                {
                    IsFirstNote = true;
                    if (parameters.ContainsKey("IsFirstNote"))

                    {
                        IsFirstNote = bool.Parse(parameters["IsFirstNote"].ToString());
                    }
                    // The key's presence, not its value, chooses this branch: the private switch
                    // is hidden and "assignmentId" must be present.
                    if (parameters.ContainsKey("IsAssignment"))
                    {
                        IsAssignmentNote = bool.Parse(parameters["IsAssignment"].ToString());
                        IsPrivateNoteControlVisible = false;
                        parentId = int.Parse(parameters["assignmentId"].ToString());
                    }
                    else
                    {
                        parentId = int.Parse(parameters["ticketId"].ToString());
                        // Ticket notes take their privacy from the stored "IsDefaultPrivateNote"
                        // preference when it holds a non-empty string; otherwise IsPrivate keeps
                        // its current value.
                        if (Preferences.ContainsKey("IsDefaultPrivateNote"))
                        {
                            var PrivateNoteValue = Preferences.Get("IsDefaultPrivateNote", null);
                            if (!string.IsNullOrEmpty(PrivateNoteValue))
                            {
                                IsPrivate = bool.Parse(PrivateNoteValue);
                            }
                        }

                    }
                    if (parameters.ContainsKey("IsResolutionNote"))
                    {
                        IsResolutionNote = bool.Parse(parameters["IsResolutionNote"].ToString());
                    }
                }
                LoadData();
            }
            catch (Exception Ex)
            {
                Console.WriteLine(Ex.Message);
                return;
            }
        }

        /// <summary>
        /// Runs on a background task that is not awaited, so OnNavigatedTo returns at once. IsBusy
        /// stays true from the start of the task to its finally, which is what AddNote checks.
        /// Errors are only logged.
        /// </summary>
        private void LoadData()
        {
            Task.Run(async () =>
            {
                try
                {
                    IsBusy = true;
                    await Task.Delay(200);

                    // Note types are fetched only when the list is empty, so returning to the page
                    // keeps the loaded list.
                    if (NoteTypes == null || NoteTypes.Count == 0)
                    {
                        if (IsAssignmentNote)
                        {
                            NoteTypes = _helpDeskService.GetNoteSequence<NoteType>(ModuleSequeceEnum.AssignmentNote,
                            NoteFieldSequeceEnum.AssignmentNoteType, OrderBySequenceEnum.OrderByDefaultSequence);
                        }
                        else
                        {
                            NoteTypes = _helpDeskService.GetNoteSequence<NoteType>(ModuleSequeceEnum.Note,
                        NoteFieldSequeceEnum.NoteType, OrderBySequenceEnum.OrderByDefaultSequence);
                        }
                    }

                    if (IsAssignmentNote)
                    {
                        ActivityCodes = _helpDeskService.GetNoteSequence<ActivityCode>(ModuleSequeceEnum.AssignmentNote,
                        NoteFieldSequeceEnum.AssignmentActivityCode, OrderBySequenceEnum.ActivityCodeDescription);
                    }
                    else
                    {
                        ActivityCodes = _helpDeskService.GetNoteSequence<ActivityCode>(ModuleSequeceEnum.Note,
                    NoteFieldSequeceEnum.ActivityCode, OrderBySequenceEnum.ActivityCodeDescription);
                    }

                    // Defaults apply only when nothing is selected: the activity code whose
                    // Sequence is 97, and the note type with Id 1 for a first note or Id 2
                    // otherwise. FirstOrDefault leaves null when no entry matches, and AddNote
                    // then reports empty fields.
                    if (SelectedActivityCode == null)
                    {
                        SelectedActivityCode = ActivityCodes?.FirstOrDefault(x => x.Sequence == 97);
                    }
                    if (SelectedNoteType == null)
                    {
                        if (IsFirstNote)
                        {
                            SelectedNoteType = NoteTypes?.FirstOrDefault(x => x.Id == 1);
                        }
                        else
                        {
                            SelectedNoteType = NoteTypes?.FirstOrDefault(x => x.Id == 2);
                        }
                    }

                    // Resolution notes override any earlier choice, forcing note type Id 3 and the
                    // Sequence 97 activity code.
                    if (IsResolutionNote)
                    {
                        SelectedNoteType = NoteTypes?.FirstOrDefault(x => x.Id == 3);
                        SelectedActivityCode = ActivityCodes?.FirstOrDefault(x => x.Sequence == 97);
                    }
                }
                catch (Exception ex)
                {
                    Console.WriteLine("AddNote Exception: " + ex.Message + "\n" + ex.StackTrace + "\n" + (ex.InnerException != null ? ex.InnerException.Message : ""));
                }
                finally
                {
                    IsBusy = false;
                }
            }).ConfigureAwait(false);
        }

        /// <summary>
        /// Removes this instance's subscriptions to "AddNewNote" and "AddAssignmentNote" for
        /// senders of this type when the page is left.
        /// </summary>
        public override void OnNavigatedFrom(NavigationParameters parameters)
        {
            base.OnNavigatedFrom(parameters);
            MessagingCenter.Unsubscribe<AddNotePageViewModel>(this, "AddNewNote");
            MessagingCenter.Unsubscribe<AddNotePageViewModel>(this, "AddAssignmentNote");
        }
    }
}
