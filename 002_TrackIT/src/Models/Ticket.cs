/*
 * Defines the JSON models for tickets, ticket notes and groups, and the bindable model used to
 * build a ticket request. Ticket and TicNote receive records whose keys are numeric strings. Each
 * key is bound by its JsonProperty attribute into a BaseFieldClass wrapper. JsonIgnore properties
 * then turn those wrappers into display text, falling back to localized strings or "NA" when a
 * field is missing. TicketRequest holds plain ids and values. Its backed properties raise change
 * notifications through Prism's SetProperty. TicketNote pairs a ticket with notes, and GroupRoot
 * wraps a group list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using TrackIT.DependencyServices;
using TrackIT.Extensions;
using TrackIT.Helpers;
using Xamarin.Forms;
using System.ComponentModel;
using Newtonsoft.Json;
using Prism.Mvvm;

namespace TrackIT.Models
{
    /// <summary>
    /// Newtonsoft matches incoming keys to the JsonProperty names, not to the property names. A
    /// property can therefore be renamed freely, but changing a key string unbinds that field. A
    /// field missing from the JSON leaves its wrapper null, so the display properties below test
    /// the wrapper for null before reading Value.
    /// </summary>
    public class Ticket
    {
        [JsonProperty("1")]
        public BaseFieldClass<int> TicketID { get; set; }

        [JsonProperty("2")]
        public BaseFieldClass<DateTime> LastModified { get; set; }

        [JsonProperty("3")]
        public BaseFieldClass<string> LastUser { get; set; }

        [JsonProperty("4")]
        public BaseFieldClass<int> Seq_Group { get; set; }

        [JsonProperty("7")]
        public BaseFieldClass<string> AdditionalInformation { get; set; }

        [JsonProperty("8")]
        public BaseFieldClass<int> Seq_Requestor { get; set; }

        [JsonProperty("9")]
        public BaseFieldClass<string> State { get; set; }

        [JsonProperty("10")]
        public BaseFieldClass<int> Seq_AssignedTo { get; set; }

        [JsonProperty("11")]
        public BaseFieldClass<int> Seq_Category { get; set; }

        [JsonProperty("12")]
        public BaseFieldClass<DateTime> OpenDateTime { get; set; }

        [JsonProperty("14")]
        public BaseFieldClass<int> Seq_Location { get; set; }

        [JsonProperty("15")]
        public BaseFieldClass<int> Seq_Department { get; set; }

        [JsonProperty("18")]
        public BaseFieldClass<DateTime> CloseDateTime { get; set; }

        [JsonProperty("20")]
        public BaseFieldClass<Boolean> CallCounter { get; set; }

        [JsonProperty("22")]
        public BaseFieldClass<string> TicketSummary { get; set; }

        [JsonProperty("24")]
        public BaseFieldClass<Boolean> FollowUp { get; set; }

        [JsonProperty("28")]
        public BaseFieldClass<string> AlternateEmailID { get; set; }

        [JsonProperty("34")]
        public BaseFieldClass<string> Group { get; set; }

        [JsonProperty("36")]
        public BaseFieldClass<string> RequestorID { get; set; }

        [JsonProperty("37")]
        public BaseFieldClass<string> RequestorFirstName { get; set; }

        [JsonProperty("38")]
        public BaseFieldClass<string> RequestorLastName { get; set; }

        [JsonProperty("39")]
        public BaseFieldClass<string> RequestorPhone { get; set; }

        [JsonProperty("43")]
        public BaseFieldClass<string> RequestorPosition { get; set; }

        [JsonProperty("48")]
        public BaseFieldClass<string> LoginIDClosedBy { get; set; }

        [JsonProperty("49")]
        public BaseFieldClass<string> Location { get; set; }

        [JsonProperty("53")]
        public BaseFieldClass<string> LocationMainContact { get; set; }

        [JsonProperty("65")]
        public BaseFieldClass<string> Department { get; set; }

        [JsonProperty("66")]
        public BaseFieldClass<string> LoginIDOpenedBy { get; set; }

        [JsonProperty("67")]
        public BaseFieldClass<string> LoginIDAssignedTo { get; set; }

        [JsonProperty("68")]
        public BaseFieldClass<string> FirstNameAssignedTo { get; set; }

        [JsonProperty("69")]
        public BaseFieldClass<string> LastNameAssignedTo { get; set; }

        [JsonProperty("72")]//Category
        public BaseFieldClass<string> Category { get; set; }

        /// <summary>
        /// Unlike its neighbours, this field is bound by a text key containing a space, so the JSON
        /// must carry that exact spelling.
        /// </summary>
        [JsonProperty("Category Name")]//Category
        public BaseFieldClass<string> CategoryName { get; set; }

        [JsonProperty("81")]
        public BaseFieldClass<DateTime> CustomDate1 { get; set; }

        [JsonProperty("82")]
        public BaseFieldClass<DateTime> CustomDate2 { get; set; }

        [JsonProperty("83")]
        public BaseFieldClass<int> CustomInteger1 { get; set; }

        [JsonProperty("84")]
        public BaseFieldClass<double> CustomNumeric1 { get; set; }

        [JsonProperty("85")]
        public BaseFieldClass<string> CustomText1 { get; set; }

        [JsonProperty("86")]
        public BaseFieldClass<string> CustomText2 { get; set; }

        [JsonProperty("87")]
        public BaseFieldClass<string> CustomText3 { get; set; }

        [JsonProperty("88")]
        public BaseFieldClass<string> CustomText4 { get; set; }

        [JsonProperty("89")]
        public BaseFieldClass<string> CustomText5 { get; set; }

        [JsonProperty("90")]
        public BaseFieldClass<string> CustomText6 { get; set; }

        [JsonProperty("91")]
        public BaseFieldClass<string> SLA { get; set; }

        [JsonProperty("95")]
        public BaseFieldClass<int> Seq_Status { get; set; }

        [JsonProperty("96")]
        public BaseFieldClass<string> Status { get; set; }


        [JsonProperty("97")]
        public BaseFieldClass<string> StatusDescription { get; set; }

        /// <summary>
        /// Read by DueDateT and IsVisibleDueDate below; whether this wrapper is present alone
        /// decides whether a due date is shown.
        /// </summary>
        [JsonProperty("100")]
        public BaseFieldClass<DateTime> DueDateTime { get; set; }

        [JsonProperty("102")]
        public BaseFieldClass<Boolean> InActive { get; set; }

        [JsonProperty("106")]
        public BaseFieldClass<int> Seq_Priority { get; set; }

        [JsonProperty("107")]
        public BaseFieldClass<string> Priority { get; set; }

        [JsonProperty("108")]
        public BaseFieldClass<float> Duration { get; set; }

        [JsonProperty("109")]
        public BaseFieldClass<Boolean> FirstCallResolution { get; set; }

        [JsonProperty("114")]
        public BaseFieldClass<string> RequestorEmailAddress { get; set; }

        [JsonProperty("116")]
        public BaseFieldClass<string> CustomLookUp1 { get; set; }

        [JsonProperty("117")]
        public BaseFieldClass<string> CustomLookUp2 { get; set; }

        [JsonProperty("118")]
        public BaseFieldClass<string> CustomLookUp3 { get; set; }

        [JsonProperty("119")]
        public BaseFieldClass<string> CustomLookUp4 { get; set; }

        [JsonProperty("120")]
        public BaseFieldClass<string> CustomLookUp5 { get; set; }

        [JsonProperty("121")]
        public BaseFieldClass<string> CustomLookUp6 { get; set; }

        [JsonProperty("122")]
        public BaseFieldClass<string> CustomLookUp7 { get; set; }

        [JsonProperty("123")]
        public BaseFieldClass<string> CustomLookUp8 { get; set; }

        [JsonProperty("124")]
        public BaseFieldClass<string> OpenedGroup { get; set; }

        [JsonProperty("125")]
        public BaseFieldClass<string> ClosedGroup { get; set; }

        [JsonProperty("127")]
        public BaseFieldClass<string> TicketSource { get; set; }

        [JsonProperty("128")]
        public BaseFieldClass<string> FirstNameOpenedBy { get; set; }

        [JsonProperty("129")]
        public BaseFieldClass<string> LastNameOpenedBy { get; set; }

        [JsonProperty("130")]
        public BaseFieldClass<string> FirstNameClosedBy { get; set; }

        [JsonProperty("131")]
        public BaseFieldClass<string> LastNameClosedBy { get; set; }

        [JsonProperty("136")]
        public BaseFieldClass<Boolean> SLAMilestonesComplete { get; set; }

        [JsonProperty("141")]
        public BaseFieldClass<int> ChangeID { get; set; }

        [JsonProperty("142")]
        public BaseFieldClass<float> PriorityDuration { get; set; }

        [JsonProperty("145")]
        public BaseFieldClass<string> Template { get; set; }

        [JsonProperty("146")]
        public BaseFieldClass<DateTime> CustomDate3 { get; set; }

        [JsonProperty("147")]
        public BaseFieldClass<DateTime> CustomDate4 { get; set; }

        [JsonProperty("149")]
        public BaseFieldClass<string> Requestor { get; set; }

        [JsonProperty("157")]
        public BaseFieldClass<string> AssignedToTechnician { get; set; }

        [JsonProperty("158")]
        public BaseFieldClass<int> SolutionID { get; set; }

        [JsonProperty("159")]
        public BaseFieldClass<string> SolutionSummary { get; set; }

        [JsonProperty("163")]
        public BaseFieldClass<float> TotalTimeSpent { get; set; }

        [JsonProperty("164")]
        public BaseFieldClass<string> CategoryFullPath { get; set; }

        /// <summary>
        /// Declaration order does not matter to Newtonsoft, so 173 placed above 172 binds the same
        /// as sorted order would.
        /// </summary>
        [JsonProperty("173")]
        public BaseFieldClass<int> Seq_CMStatus { get; set; }

        [JsonProperty("172")]
        public BaseFieldClass<string> ChangeSummary { get; set; }


        [JsonProperty("174")]
        public BaseFieldClass<string> ChangeRequestStatus { get; set; }

        [JsonProperty("175")]
        public BaseFieldClass<DateTime> LatestNoteDate { get; set; }

        [JsonProperty("176")]
        public BaseFieldClass<string> ChangeRequestStatusType { get; set; }

        [JsonProperty("177")]
        public BaseFieldClass<string> OpenByName { get; set; }

        [JsonProperty("179")]
        public BaseFieldClass<string> PurchaseOrderNumber { get; set; }

        [JsonProperty("184")]
        public BaseFieldClass<string> PurchaseOrderStatus { get; set; }

        [JsonProperty("185")]
        public BaseFieldClass<string> EmailCc { get; set; }

        [JsonProperty("186")]
        public BaseFieldClass<string> EmailBcc { get; set; }

        [JsonProperty("189")]
        public BaseFieldClass<string> TicketRelation { get; set; }

        /// <summary>
        /// These eight ids carry no JsonProperty, so Newtonsoft binds them by their own property
        /// names. Being plain ints, they stay 0 rather than null when their key is absent.
        /// </summary>
        public int CustomLookUpId1 { get; set; }

        public int CustomLookUpId2 { get; set; }

        public int CustomLookUpId3 { get; set; }

        public int CustomLookUpId4 { get; set; }

        public int CustomLookUpId5 { get; set; }

        public int CustomLookUpId6 { get; set; }

        public int CustomLookUpId7 { get; set; }

        public int CustomLookUpId8 { get; set; }

        /// <summary>
        /// Only a null wrapper selects the fallback text looked up under NoPriority; a wrapper
        /// whose Value is null passes that null through.
        /// </summary>
        [JsonIgnore]
        public string TicketPriority
        {
            get
            {
                return Priority != null ? Priority.Value : LocalizedResources.Instance.GetString("NoPriority");
            }
        }

        [JsonIgnore]
        public string TicketRequestor
        {
            get
            {
                // Same rule as TicketPriority, with the NoRequestor fallback.
                return Requestor != null ? Requestor.Value : LocalizedResources.Instance.GetString("NoRequestor");
            }
        }

        /// <summary>
        /// Get the solution info from the ticket
        /// </summary>
        [JsonIgnore]
        public string TicketSolution
        {
            // A solution id without a summary field leaves the text after the dash empty.
            get
            {
                // For SolutionID.Value 42 and summary "Reset printer", this yields "42 - Reset
                // printer". With no SolutionID wrapper, it yields an empty string rather than
                // null.
                return SolutionID != null ? SolutionID.Value.ToString() + " - " + SolutionSummary?.Value : string.Empty;
            }
        }

        [JsonIgnore]
        public string DueDateT
        {
            get
            {
                if (DueDateTime != null)
                {
                    // Shifts the due date to local time, then hands it to the
                    // ISystemSettingsHelper implementation resolved through DependencyService, so
                    // each platform implementation decides the text format.
                    return DependencyService.Get<ISystemSettingsHelper>().GetLocalDateTimeToString(DueDateTime.Value.ToLocalTime());
                }
                else
                    return "NA";
            }
        }

        /// <summary>
        /// True exactly when DueDateT is not "NA", so views can hide the due-date row whenever the
        /// field is absent.
        /// </summary>
        [JsonIgnore]
        public bool IsVisibleDueDate
        {
            get
            {
                if (DueDateTime != null)
                    return true;
                else
                    return false;
            }
        }
    }

    /// <summary>
    /// Groups one ticket with a single note, a list of notes and a count. Count is an independent
    /// property and is not computed from Notes, so callers must keep the two in step.
    /// </summary>
    public class TicketNote
    {
        public Ticket Ticket { get; set; }

        public TicNote Note { get; set; }

        public List<TicNote> Notes { get; set; }

        public int Count { get; set; }
    }

    /// <summary>
    /// Uses its own numeric key space: key "1" here binds Sequence, so keys cannot be carried over
    /// between this class and Ticket.
    /// </summary>
    public class TicNote
    {
        [JsonProperty("1")]
        public BaseFieldClass<int> Sequence { get; set; }

        [JsonProperty("2")]
        public BaseFieldClass<DateTime> LastModified { get; set; }

        [JsonProperty("3")]
        public BaseFieldClass<string> LastUser { get; set; }

        [JsonProperty("5")]
        public BaseFieldClass<string> Note { get; set; }

        [JsonProperty("7")]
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
        public BaseFieldClass<string> TechnicianName { get; set; }

        [JsonProperty("17")]
        public BaseFieldClass<Boolean> InActive { get; set; }

        [JsonProperty("29")]
        public BaseFieldClass<string> Requestor { get; set; }

        [JsonProperty("26")]
        public BaseFieldClass<string> NoteType { get; set; }

        [JsonProperty("27")]
        public BaseFieldClass<Boolean> Private { get; set; }

        [JsonProperty("30")]
        public BaseFieldClass<string> ActivityCodeDescription { get; set; }

        [JsonProperty("31")]
        public BaseFieldClass<Boolean> TrackTime { get; set; }

        /// <summary>
        /// Requires the Date, ActivityCodeDescription and NoteType wrappers to be present, since
        /// each is read without a null test. The result has single spaces around the dash and two
        /// spaces before the parenthesis, as in "&lt;local date&gt; - &lt;description&gt;
        /// (&lt;type&gt;)".
        /// </summary>
        [JsonIgnore]
        public string NoteHeader
        {
            get
            {
                // Date is shifted to local time first, then formatted by the same platform helper
                // that Ticket.DueDateT uses.
                var formatDateTime = DependencyService.Get<ISystemSettingsHelper>().GetLocalDateTimeToString(Date.Value.ToLocalTime());
                return formatDateTime + " - " + ActivityCodeDescription.Value + "  (" + NoteType.Value + ")";
            }
        }

        [JsonIgnore]
        public string HtmlNote
        {
            get
            {
                // Requires the Note wrapper and decodes HTML entities only. For example,
                // "&lt;p&gt;Done&amp;more" becomes "<p>Done&more"; any tags are left in the text.
                return System.Web.HttpUtility.HtmlDecode(Note.Value);
            }
        }
    }

    /// <summary>
    /// SetProperty assigns the backing field and raises PropertyChanged only when the new value
    /// differs from the old one. Only the properties with backing fields use it. Auto-properties
    /// such as Priority or Status raise nothing, so a view bound to them will not see changes made
    /// in code.
    /// </summary>
    public class TicketRequest : BindableBase
    {
        int ticketId;
        string ticketSummary, location, department, additionalInformation;

        /// <summary>
        /// Nullable, so an unfilled number is kept apart from an entered zero; the same holds for
        /// customNumeric1 below.
        /// </summary>
        int?
            customInteger1;

        double?
            customNumeric1;

        string customText1, customText2, customText3, customText4, customText5, customText6;
        string emailCC, emailBCC;


        public int TicketID
        {
            get { return ticketId; }
            set { SetProperty(ref ticketId, value); }
        }

        /// <summary>
        /// Unlike Ticket, where these fields are text or wrapped values, the request holds them as
        /// plain ints, and any left unset are serialized as 0.
        /// </summary>
        public int AssignedToTechnician { get; set; }

        public int Group { get; set; }

        public int RequestorID { get; set; }

        public string Template { get; set; }

        public string State { get; set; }

        public string TicketSummary
        {
            get { return ticketSummary; }
            set { SetProperty(ref ticketSummary, value); }
        }

        public int Priority { get; set; }

        public int Category { get; set; }

        public int Seq_Location { get; set; }

        public int Seq_Department { get; set; }

        public string Location
        {
            get { return location; }
            set { SetProperty(ref location, value); }
        }

        public string Department
        {
            get { return department; }
            set { SetProperty(ref department, value); }
        }

        public int Status { get; set; }

        /// <summary>
        /// Serialized under the key "Expected Due Date &amp; Time", while the other properties here
        /// use their own names. A DateTime cannot be null, so an unset value is DateTime.MinValue,
        /// which DueDateT and IsVisibleDueDate treat as no due date.
        /// </summary>
        [JsonProperty("Expected Due Date & Time", NullValueHandling = NullValueHandling.Ignore)]
        public DateTime DueDateTime { get; set; }

        /// <summary>
        /// Formats with DateTime.ToString in the current culture and without a local-time shift,
        /// unlike Ticket.DueDateT. Because it has a public getter and no JsonIgnore, Newtonsoft
        /// also writes it into the serialized request, as it does IsVisibleDueDate.
        /// </summary>
        public string DueDateT
        {
            get
            {
                if (DueDateTime != DateTime.MinValue)
                    return DueDateTime.ToString();
                else
                    return "NA";
            }
        }

        public bool IsVisibleDueDate
        {
            get
            {
                if (DueDateTime != DateTime.MinValue)
                    return true;
                else
                    return false;
            }
        }

        public string AdditionalInformation
        {
            get { return additionalInformation; }
            set { SetProperty(ref additionalInformation, value); }
        }

        /// <summary>
        /// Unset custom dates and OpenDate stay at DateTime.MinValue and are serialized with that
        /// value.
        /// </summary>
        public DateTime CustomDate1 { get; set; }

        public DateTime CustomDate2 { get; set; }

        public DateTime CustomDate3 { get; set; }

        public DateTime CustomDate4 { get; set; }

        public DateTime OpenDate { get; set; }

        public int? CustomInteger1
        {
            get { return customInteger1; }
            set { SetProperty(ref customInteger1, value); }
        }

        public double? CustomNumeric1
        {
            get { return customNumeric1; }
            set { SetProperty(ref customNumeric1, value); }
        }

        public string CustomText1
        {
            get { return customText1; }
            set { SetProperty(ref customText1, value); }
        }

        public string CustomText2
        {
            get { return customText2; }
            set { SetProperty(ref customText2, value); }
        }

        public string CustomText3
        {
            get { return customText3; }
            set { SetProperty(ref customText3, value); }
        }

        public string CustomText4
        {
            get { return customText4; }
            set { SetProperty(ref customText4, value); }
        }

        public string CustomText5
        {
            get { return customText5; }
            set { SetProperty(ref customText5, value); }
        }

        public string CustomText6
        {
            get { return customText6; }
            set { SetProperty(ref customText6, value); }
        }

        /// <summary>
        /// Here the lookups are int values, whereas Ticket holds lookup text in CustomLookUp1 to 8
        /// and ints in CustomLookUpId1 to 8.
        /// </summary>
        public int CustomLookUp1 { get; set; }

        public int CustomLookUp2 { get; set; }

        public int CustomLookUp3 { get; set; }

        public int CustomLookUp4 { get; set; }

        public int CustomLookUp5 { get; set; }

        public int CustomLookUp6 { get; set; }

        public int CustomLookUp7 { get; set; }

        public int CustomLookUp8 { get; set; }

        public string EmailCC
        {
            get { return emailCC; }
            set { SetProperty(ref emailCC, value); }
        }

        public string EmailBCC
        {
            get { return emailBCC; }
            set { SetProperty(ref emailBCC, value); }
        }
        public string TicketRelation { get; set; }

        /// <summary>
        /// Every new request starts with "Mobile" as its source; a caller must assign another value
        /// to change it.
        /// </summary>
        public string TicketSource { get; set; } = "Mobile";
    }
    /// <summary>
    /// Wraps a JSON object whose Groups array is bound by property name.
    /// </summary>
    public class GroupRoot
    {
        public List<Group> Groups { get; set; }
    }

    /// <summary>
    /// Binds by plain property names, not numeric keys, so absent number fields stay 0 and InActive
    /// stays false.
    /// </summary>
    public class Group
    {
        public int Sequence { get; set; }

        public DateTime LastModified { get; set; }

        public string LastUser { get; set; }

        public string Code { get; set; }

        public int CustomPermissions { get; set; }

        public Boolean InActive { get; set; }

        public int IdleTimeout { get; set; }
    }
}
