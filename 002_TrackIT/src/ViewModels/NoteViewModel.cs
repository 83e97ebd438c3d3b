/*
 * Shows one note handed over by navigation, which is either a ticket note or an assignment note.
 * OnNavigatedTo reads the "pageNote" parameter and tries it as a TicNote, then LoadData copies the
 * note's fields into bindable properties. If that cast gave null, LoadData handles the note as an
 * AssignmentNote instead. Setting Date and DurationField also fills the display strings DateT and
 * Duration, so Date must be set before NoteInfo is built, because NoteInfo appends DateT.
 */
using Prism.Navigation;
using System;
using TrackIT.Models;
using Prism;
using Prism.Ioc;
using Prism.Mvvm;
using Prism.Services;
using Prism.Events;
using System.Threading.Tasks;

using Xamarin.Forms;
using TrackIT.DependencyServices;
using System.Text.RegularExpressions;

namespace TrackIT.ViewModels
{
    public class NoteViewModel : ViewModelBase
    {
        private INavigationService NavigationService { get; set; }

        /// <summary>
        /// Creates instance of NoteViewModel class
        /// </summary>
        /// <param name="navigationService"></param>
        public NoteViewModel(INavigationService navigationService):base(navigationService)
        {
        }
        /// <summary>
        /// LoadData uses this to choose a branch: when it is null, the note is handled as an
        /// AssignmentNote.
        /// </summary>
        private TicNote TicketNote { get; set; }
        private AssignmentNote AssignmentNote { get; set; }

        private BaseFieldClass<string> _NoteType;
        /// <summary>
        /// Text field indicating type of Note
        /// </summary>
        public BaseFieldClass<string> NoteType
        {
            get => _NoteType;
            set => SetProperty(ref _NoteType, value);
        }

        private BaseFieldClass<string> _TechnicianName;
        /// <summary>
        /// Text field for TechnicianName
        /// </summary>
        public BaseFieldClass<string> TechnicianName
        {
            get => _TechnicianName;
            set => SetProperty(ref _TechnicianName, value);
        }

        private BaseFieldClass<DateTime> _Date;
        /// <summary>
        /// Date field 
        /// </summary>
        public BaseFieldClass<DateTime> Date
        {
            get => _Date;
            set
            {
                SetProperty(ref _Date, value);
                // A null field object gives "NA"; otherwise the value is turned into local time
                // and then formatted by the platform helper.
                DateT = value == null ? "NA" : DependencyService.Get<ISystemSettingsHelper>().GetLocalDateTimeToString(value.Value.ToLocalTime());
            }
        }

        private BaseFieldClass<string> _Requestor;
        /// <summary>
        /// Text field indicating requester
        /// </summary>
        public BaseFieldClass<string> Requestor
        {
            get => _Requestor;
            set => SetProperty(ref _Requestor, value);
        }

        protected BaseFieldClass<double> _DurationField;
        /// <summary>
        /// Indicates the duration of core Note.
        /// </summary>
        public virtual BaseFieldClass<double> DurationField
        {
            get => _DurationField;
            set
            {
                SetProperty(ref _DurationField, value);

                if (value != null)
                {
                    // The hours are not wrapped at 24: 3725 seconds gives "01:02:05" and 90000
                    // seconds gives "25:00:00". A null value leaves the previous Duration string
                    // in place.
                    TimeSpan t = TimeSpan.FromSeconds(value.Value);
                    Duration = string.Format("{0:D2}:{1:D2}:{2:D2}",
                                    (int)t.TotalHours, t.Minutes, t.Seconds);
                }
            }
        }

        BaseFieldClass<bool> _PrivateNote;
        /// <summary>
        /// Indicates whether notes are private to internal teams of TrackIT
        /// </summary>
        public BaseFieldClass<bool> IsPrivateNote
        {
            get => _PrivateNote;
            set => SetProperty(ref _PrivateNote, value);
        }

        BaseFieldClass<string> _ActivityCodeDescription;
        /// <summary>
        /// Indicates activity code description
        /// </summary>
        public BaseFieldClass<string> ActivityCodeDescription
        {
            get => _ActivityCodeDescription;
            set => SetProperty(ref _ActivityCodeDescription, value);
        }

        private string _NoteText;
        /// <summary>
        /// Field holding text written for Core Note
        /// </summary>
        public string NoteText
        {
            get => _NoteText;
            set => SetProperty(ref _NoteText, value);
        }

        private string _NoteInfo;
        /// <summary>
        /// Field holding requester and date information.
        /// </summary>
        public string NoteInfo
        {
            get => _NoteInfo;
            set =>SetProperty(ref _NoteInfo, value);
        }

        private string _DateT;
        /// <summary>
        /// Indicating date in text format
        /// </summary>
        public string DateT
        {
            get => _DateT;
            set => SetProperty(ref _DateT, value);
        }

        private string _Duration;
        /// <summary>
        /// Field holding duration
        /// </summary>
        public string Duration
        {
            get => _Duration;
            set => SetProperty(ref _Duration, value);
        }

        public override void OnNavigatedTo(NavigationParameters parameters)
        {
            base.OnNavigatedTo(parameters);

            // The parameter is read only when some parameters were passed. The "as" cast gives
            // null for any other type, and that null sends LoadData down the assignment-note
            // branch.
            if(parameters.Count > 0)
            {
                var data = parameters["pageNote"];
                TicketNote = data as TicNote;
                LoadData(data);
            }
        }

        private static ILogger logger = DependencyService.Get<ILogManager>().GetLog();
                
        /// <summary>
        /// This is async void, so callers cannot await it, and any exception is caught and logged
        /// here. IsBusy is set before a 100 ms delay and cleared in finally, whether or not loading
        /// succeeds.
        /// </summary>
        public async void LoadData(object note)
        {
            try
            {
                IsBusy = true;
                await Task.Delay(100);

                if (TicketNote==null)
                {
                    // If the note is neither a TicNote nor an AssignmentNote, this gives null and
                    // the next line throws, so the catch block logs the error.
                    AssignmentNote = note as AssignmentNote;
                    IsPrivateNote = AssignmentNote.Private;
                    NoteType = AssignmentNote.NoteType;
                    Title = NoteType.Value;
                    ActivityCodeDescription = AssignmentNote.ActivityCodeDescription;
                    // Each "\n" becomes "<br/>", so "a\nb" turns into "a<br/>b". Null or empty
                    // text is kept as is, because Regex.Replace would throw on null input.
                    NoteText = string.IsNullOrEmpty(AssignmentNote.Note.Value)?AssignmentNote.Note.Value:Regex.Replace(AssignmentNote.Note.Value,"[\n]","<br/>");
                    TechnicianName = AssignmentNote.AssignedToTechnician;
                    DurationField = AssignmentNote.Duration;
                    // This must come before NoteInfo, since the Date setter is what fills DateT.
                    Date = AssignmentNote.Date;
                    NoteInfo = "By Technician " + AssignmentNote.AssignedToTechnician?.Value + " on " +DateT;
                    return;
                }
                NoteType = TicketNote.NoteType;
                IsPrivateNote = TicketNote.Private;
                // This gives, for example, "Call(Private)". If IsPrivateNote is null, reading
                // Value throws, and the catch block logs it.
                Title = NoteType.Value + "(" + (IsPrivateNote.Value ? "Private" : "Public") + ")";
                ActivityCodeDescription = TicketNote.ActivityCodeDescription;
                NoteText = string.IsNullOrEmpty(TicketNote.Note.Value) ? TicketNote.Note.Value : Regex.Replace(TicketNote.Note.Value, "[\n]", "<br/>");
                TechnicianName = TicketNote.TechnicianName;
                DurationField = TicketNote.Duration;
                Date = TicketNote.Date;
                Requestor = TicketNote.Requestor;
                NoteInfo = "By Technician " + TechnicianName?.Value;
                // A non-empty requestor replaces the technician text, so the result is "By
                // Requestor X on <date>" rather than "By Technician ...".
                if (Requestor != null && !string.IsNullOrEmpty(Requestor.Value)) 
                {
                    NoteInfo =  "By Requestor " + Requestor.Value;
                }
                NoteInfo = NoteInfo + " on " + DateT;
            }
            catch (Exception ex)
            {
                logger.Error(ex, "Error while opening note.");
            }
            finally{ IsBusy = false; }

        }


    }
}
