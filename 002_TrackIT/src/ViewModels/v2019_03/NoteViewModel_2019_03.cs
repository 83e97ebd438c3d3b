/*
 * Overrides the note's duration field so that setting it also fills Duration as a days:hh:mm:ss
 * string with three-digit days, treating the field's value as seconds.
 */
using Prism.Navigation;
using System;
using TrackIT.Models;

namespace TrackIT.ViewModels.v2019_03
{
    /// <summary>
    /// 2019.03 Highlights - Fixed Duration
    /// </summary>
    public class NoteViewModel_2019_03 : NoteViewModel
    {
        public NoteViewModel_2019_03(INavigationService navigationService) : base(navigationService) { }

        public override BaseFieldClass<double> DurationField
        {
            get
            {
                return base.DurationField;
            }
            set 
            {
                SetProperty(ref _DurationField, value);
                if (value != null)
                {
                    var duration = TimeSpan.FromSeconds(value.Value);
                    // For example, 93784 seconds is 1 day 2 h 3 min 4 s and is written as
                    // "001:02:03:04"; a null value leaves Duration unchanged.
                    Duration = string.Format("{0:D3}:{1:D2}:{2:D2}:{3:D2}", duration.Days, duration.Hours, duration.Minutes, duration.Seconds);
                }
                    
            }
        }
    }
}
