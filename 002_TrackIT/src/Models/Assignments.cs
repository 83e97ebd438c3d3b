/*
 * Holds one assignment record as Json.NET reads it: each stored field is a BaseFieldClass wrapper
 * keyed by a number string, and the JsonIgnore properties at the end derive display text from
 * those wrappers. The derived getters check the wrapper for null and fall back to a localized
 * placeholder, an empty string or "NA", so bindings get text even when a key was absent. Due dates
 * go through ToLocalTime and then through ISystemSettingsHelper, resolved from the Xamarin.Forms
 * DependencyService on every read. LookUp1 to LookUp8 carry no JsonProperty, so Json.NET binds
 * them by their own names.
 */
using Newtonsoft.Json;
using System;
using TrackIT.Helpers;
using TrackIT.DependencyServices;
using Xamarin.Forms;

namespace TrackIT.Models
{
    public class Assignments
    {
        [JsonProperty("1")]
        public BaseFieldClass<int> AssignmentID { get; set; }

        [JsonProperty("2")]
        public BaseFieldClass<DateTime> LastModified { get; set; }

        [JsonProperty("3")]
        public BaseFieldClass<string> LastUser { get; set; }

        /// <summary>
        /// Seq_Group is typed string here, while most other Seq_ fields in this class are int
        /// wrappers. Json.NET converts a numeric JSON value to its text form when it reads into a
        /// string.
        /// </summary>
        [JsonProperty("4")]
        public BaseFieldClass<string> Seq_Group { get; set; }        

        [JsonProperty("7")]
        public BaseFieldClass<string> AdditionalInformation { get; set; }

        [JsonProperty("8")]
        public BaseFieldClass<DateTime> OpenDateTime { get; set; }

        [JsonProperty("9")]
        public BaseFieldClass<string> StatusType { get; set; } // eg open, closed

        [JsonProperty("12")]
        public BaseFieldClass<int> Seq_Requestor { get; set; }

        /// <summary>
        /// The nullable int lets the payload send a wrapper whose Value is JSON null. Reading null
        /// into a non-nullable int makes Json.NET throw a JsonSerializationException.
        /// </summary>
        [JsonProperty("14")] //Technician Sequence
        public BaseFieldClass<int?> Seq_AssignedTo { get; set; }

        [JsonProperty("15")]
        public BaseFieldClass<int> Seq_Category { get; set; }
        
        [JsonProperty("18")]
        public BaseFieldClass<string> AssignmentSummary { get; set; }

        [JsonProperty("22")]
        public BaseFieldClass<int> TicketID { get; set; }

        [JsonProperty("35")]
        public BaseFieldClass<string> Group { get; set; }

        [JsonProperty("39")]
        public BaseFieldClass<string> RequestorID { get; set; }

        [JsonProperty("40")]
        public BaseFieldClass<string> RequestorPhone { get; set; }

        [JsonProperty("41")]
        public BaseFieldClass<string> RequestorEmailAddress { get; set; }

        /// <summary>
        /// Json.NET matches by key, not by declaration order, so these entries placed after key 41
        /// still bind normally.
        /// </summary>
        [JsonProperty("10")]
        public BaseFieldClass<int> Seq_Location { get; set; }

        [JsonProperty("11")]
        public BaseFieldClass<int> Seq_Department { get; set; }

        [JsonProperty("47")]
        public BaseFieldClass<string> Location { get; set; }

        [JsonProperty("59")]
        public BaseFieldClass<string> Department { get; set; }

        [JsonProperty("61")]
        public BaseFieldClass<string> OpenByTechnician { get; set; }

        [JsonProperty("62")] //Technician fullname
        public BaseFieldClass<string> AssignedToTechnician { get; set; }

        [JsonProperty("65")]
        public BaseFieldClass<string> Category { get; set; }

        [JsonProperty("68")]
        public BaseFieldClass<DateTime> CustomDate1 { get; set; }

        [JsonProperty("69")]
        public BaseFieldClass<DateTime> CustomDate2 { get; set; }

        /// <summary>
        /// CustomInteger1 and CustomNumeric1 take nullable values for the same reason. The DateTime
        /// and float wrappers in this class need a non-null Value whenever their key is present.
        /// </summary>
        [JsonProperty("70")]
        public BaseFieldClass<int?> CustomInteger1 { get; set; }

        [JsonProperty("71")]
        public BaseFieldClass<double?> CustomNumeric1 { get; set; }

        [JsonProperty("72")]
        public BaseFieldClass<string> CustomText1 { get; set; }

        [JsonProperty("73")]
        public BaseFieldClass<string> CustomText2 { get; set; }

        [JsonProperty("74")]
        public BaseFieldClass<string> CustomText3 { get; set; }

        [JsonProperty("75")]
        public BaseFieldClass<string> CustomText4 { get; set; }

        [JsonProperty("76")]
        public BaseFieldClass<string> CustomText5 { get; set; }

        [JsonProperty("77")]
        public BaseFieldClass<string> CustomText6 { get; set; }

        [JsonProperty("80")]
        public BaseFieldClass<int> Seq_Status { get; set; }

        [JsonProperty("81")]
        public BaseFieldClass<string> Status { get; set; }

        [JsonProperty("82")]
        public BaseFieldClass<string> StatusDescription { get; set; }

        [JsonProperty("85")]
        public BaseFieldClass<DateTime> DueDateTime { get; set; }

        /// <summary>
        /// Inactive is a bool wrapper here. The lookup models such as Category and Status use int
        /// InActive fields instead.
        /// </summary>
        [JsonProperty("88")]
        public BaseFieldClass<bool> Inactive { get; set; }

        /// <summary>
        /// Duration, PriorityDuration and TotalTimeSpent are float wrappers. A JSON number with
        /// more precision than a float can hold is rounded when it is read.
        /// </summary>
        [JsonProperty("90")]
        public BaseFieldClass<float> Duration { get; set; }

        [JsonProperty("93")]
        public BaseFieldClass<string> OpenedGroup { get; set; }

        [JsonProperty("95")]
        public BaseFieldClass<string> AssignmentSource { get; set; }

        [JsonProperty("96")]
        public BaseFieldClass<string> OpenedByFirstName { get; set; }

        [JsonProperty("97")]
        public BaseFieldClass<string> OpenedByLastName { get; set; }

        [JsonProperty("100")]
        public BaseFieldClass<string> AssignedToFirstName { get; set; }

        [JsonProperty("101")]
        public BaseFieldClass<string> AssignedToLastName { get; set; }

        [JsonProperty("113")]
        public BaseFieldClass<int> Seq_Priority { get; set; }

        [JsonProperty("114")]
        public BaseFieldClass<string> Priority { get; set; }

        [JsonProperty("115")]
        public BaseFieldClass<float> PriorityDuration { get; set; }

        [JsonProperty("124")]
        public BaseFieldClass<string> CustomLookUp1 { get; set; }

        [JsonProperty("125")]
        public BaseFieldClass<string> CustomLookUp2 { get; set; }

        [JsonProperty("126")]
        public BaseFieldClass<string> CustomLookUp3 { get; set; }

        [JsonProperty("127")]
        public BaseFieldClass<string> CustomLookUp4 { get; set; }

        [JsonProperty("128")]
        public BaseFieldClass<string> CustomLookUp5 { get; set; }

        [JsonProperty("129")]
        public BaseFieldClass<string> CustomLookUp6 { get; set; }

        [JsonProperty("130")]
        public BaseFieldClass<string> CustomLookUp7 { get; set; }

        [JsonProperty("131")]
        public BaseFieldClass<string> CustomLookUp8 { get; set; }

        [JsonProperty("132")]
        public BaseFieldClass<DateTime> CustomDate3 { get; set; }

        [JsonProperty("133")]
        public BaseFieldClass<DateTime> CustomDate4 { get; set; }

        [JsonProperty("138")]
        public BaseFieldClass<string> Requestor { get; set; }

        [JsonProperty("144")]
        public BaseFieldClass<int> SolutionID { get; set; }

        [JsonProperty("145")]
        public BaseFieldClass<string> SolutionSummary { get; set; }

        [JsonProperty("149")]
        public BaseFieldClass<float> TotalTimeSpent { get; set; }

        [JsonProperty("150")]
        public BaseFieldClass<string> CategoryFullPath { get; set; }

        [JsonProperty("151")]
        public BaseFieldClass<string> AssignedToFullName { get; set; }

        [JsonProperty("159")]
        public BaseFieldClass<string> OpenByFullName { get; set; }

        [JsonProperty("160")]
        public BaseFieldClass<string> EmailCc { get; set; }

        [JsonProperty("161")]
        public BaseFieldClass<string> EmailBcc { get; set; }

        /// <summary>
        /// An absent key leaves each of these eight ints at 0, which cannot be told apart from a 0
        /// the payload actually sent.
        /// </summary>
        public int LookUp1 { get; set; }

        public int LookUp2 { get; set; }

        public int LookUp3 { get; set; }

        public int LookUp4 { get; set; }

        public int LookUp5 { get; set; }

        public int LookUp6 { get; set; }

        public int LookUp7 { get; set; }

        public int LookUp8 { get; set; }

        /// <summary>
        /// Falls back to the resource keyed NoPriority only when the wrapper itself is absent. A
        /// present wrapper with a null Value returns null.
        /// </summary>
        [JsonIgnore]
        public string AssignmentPriority
        {
            get
            {
                if (Priority != null)
                {
                    return Priority.Value;
                }
                else
                {
                    return LocalizedResources.Instance.GetString("NoPriority");
                }
            }
        }

        /// <summary>
        /// Follows the same pattern as AssignmentPriority, with the NoRequestor resource as the
        /// fallback.
        /// </summary>
        [JsonIgnore]
        public string AssignmentRequestor
        {
            get
            {
                if (Requestor != null)
                {
                    return Requestor.Value;
                }
                else
                {
                    return LocalizedResources.Instance.GetString("NoRequestor");
                }
            }
        }

        /// <summary>
        /// ID 12 with summary "Reset" gives "12 - Reset"; a missing summary leaves the text after
        /// the dash empty.
        /// </summary>
        [JsonIgnore]
        public string AssignmentSolution
        {
            get
            {
                // With no SolutionID wrapper the result is empty, even when SolutionSummary is
                // set.
                if (SolutionID != null)
                {
                    return (SolutionID.Value.ToString() + " - " + SolutionSummary?.Value);
                }
                return string.Empty;
            }
        }

        /// <summary>
        /// ToLocalTime treats a DateTime whose Kind is Unspecified as UTC before the platform
        /// helper formats it. A missing wrapper gives the literal "NA", which is not localized.
        /// </summary>
        [JsonIgnore]
        public string DueDateT
        {
            get
            {
                if (DueDateTime != null)
                {
                    return DependencyService.Get<ISystemSettingsHelper>().GetLocalDateTimeToString(DueDateTime.Value.ToLocalTime());
                }
                return "NA";
            }
        }

        /// <summary>
        /// True exactly when the DueDateTime wrapper exists, which is the same case in which
        /// DueDateT shows a formatted date instead of "NA".
        /// </summary>
        [JsonIgnore]
        public bool IsVisibleDueDate
        {
            get
            {
                if (DueDateTime != null)
                {
                    return true;
                }
                return false;
            }
        }

        /// <summary>
        /// Joins the ID and summary with a bare hyphen and no spaces: ID 12 with summary "Reset"
        /// gives "12-Reset", unlike AssignmentSolution's "12 - Reset". With both absent the result
        /// is just "-".
        /// </summary>
        [JsonIgnore]
        public string TicketAssignment
        {
            get
            {
                return $"{(AssignmentID == null ? string.Empty : AssignmentID.Value.ToString())}-{(AssignmentSummary ==null? string.Empty : AssignmentSummary.Value)}";
            }
        }
    }
}
