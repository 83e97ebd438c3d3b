/*
 * Note models read by Json.NET. RootAssignmentNote can carry a list of notes, one note under
 * either of two property names, the parent assignment and a count; keys the response contains are
 * filled and the rest stay null. AssignmentNote keeps each field in a BaseFieldClass wrapper keyed
 * by a number string. NoteHeader builds a one-line caption from the date, the activity code
 * description and the note type.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using TrackIT.DependencyServices;
using Xamarin.Forms;

namespace TrackIT.Models
{
    public class RootAssignmentNote
    {
        public List<AssignmentNote> AssignmentNotes { get; set; }

        public AssignmentNote AssignmentNote { get; set; }

        public Assignments Assignment { get; set; }

        public AssignmentNote Note { get; set; }

        public int Count { get; set; }
    }

    public class AssignmentNote
    {
        [JsonProperty("1")]
        public BaseFieldClass<int> Sequence { get; set; }

        [JsonProperty("2")]
        public BaseFieldClass<DateTime> LastModified { get; set; }

        [JsonProperty("3")]
        public BaseFieldClass<string> LastUser { get; set; }
            
        [JsonProperty("5")]
        public BaseFieldClass<string> Note { get; set; }

        [JsonProperty("9")]
        public BaseFieldClass<DateTime> Date { get; set; }

        [JsonProperty("10")]
        public BaseFieldClass<double> Duration { get; set; }

        [JsonProperty("13")]
        public BaseFieldClass<int> NoteExists { get; set; }

        [JsonProperty("14")]
        public BaseFieldClass<bool> SystemActivity { get; set; }

        [JsonProperty("15")]
        public BaseFieldClass<string> ActivityCode { get; set; }

        [JsonProperty("16")]
        public BaseFieldClass<string> Technician { get; set; }

        [JsonProperty("17")]
        public BaseFieldClass<bool> Inactive { get; set; }

        [JsonProperty("18")]
        public BaseFieldClass<string> FromGroup { get; set; }

        [JsonProperty("22")]
        public BaseFieldClass<string> NoteType { get; set; }

        [JsonProperty("23")]
        public BaseFieldClass<bool> Private { get; set; }

        [JsonProperty("24")]
        public BaseFieldClass<string> ActivityCodeDescription { get; set; }

        [JsonProperty("25")]
        public BaseFieldClass<bool> TrackTime { get; set; }

        [JsonProperty("27")]
        public BaseFieldClass<string> AssignedToTechnician { get; set; }

        [JsonIgnore]
        public string NoteHeader
        {
            get
            {
                // The note date is shifted to local time, with an Unspecified Kind counted as UTC,
                // and then formatted by the ISystemSettingsHelper resolved from DependencyService.
                string localDate = DependencyService.Get<ISystemSettingsHelper>().GetLocalDateTimeToString(this.Date.Value.ToLocalTime());
                // Date, ActivityCodeDescription and NoteType have no defaults, so all three must
                // be present. The result reads like "<date> - Call  (Public)", with two spaces
                // before the parenthesis.
                return localDate + " - " + this.ActivityCodeDescription.Value + "  (" + this.NoteType.Value + ")";
            }
        }
    }
}
