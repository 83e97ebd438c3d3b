/*
 * Configures the note page for a fixed duration format of days, hours, minutes and seconds. It
 * sets a three-digit day field with a twelve-character mask, a matching empty value and
 * placeholder, and its own error text. Durations are validated through DateTimeValidator with its
 * flag set to true.
 */
using System.Text;
using Prism.Navigation;
using TrackIT.Helpers;
using TrackIT.Services.HelpDesk;
using TrackIT.Services.Note;
using TrackIT.Validation;

namespace TrackIT.ViewModels.v2019_03
{
    //For the 2019.03 Highlights - Fixed duration
    public class AddNotePageViewModel_2019_03 : AddNotePageViewModel
    {
        public AddNotePageViewModel_2019_03(INavigationService navigationService, INoteService noteService, IHelpDeskService helpDeskService)
            : base(navigationService, noteService, helpDeskService)
        {
            EmptyDuration = "000:00:00:00";
            DurationMaskString = "XXX:XX:XX:XX";
            DurationPlaceHolder = "days:hh:mm:ss";
            MaxDurationLength = 12;
            InvalidDurationErrorString = LocalizedResources.Instance.GetString("DurationError2");
        }
        protected override bool ValidateDuration(string duration)
        {
            return DateTimeValidator.ValidateDuration(duration, true);
        }
    }
}
