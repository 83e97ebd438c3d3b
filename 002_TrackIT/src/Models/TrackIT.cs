/*
 * Defines the data shapes the app reads and writes as JSON, keeps in a SQLite table or binds to
 * views, plus the side-menu builder. Several classes map numeric JSON keys to named properties and
 * wrap each value in BaseFieldClass<T>, while others use plain property names. Wrapper types such
 * as RootNotes, RootLocation, TicketRoot and RecordRoot hold either one record or a list.
 * MasterPages builds its menu once, on the first read of Instance, from permission lookups and
 * localized titles; selection then flows through IsSelected, which drives OpacityBind.
 * ModuleSearch pairs a request's options with its result under one module id.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Text;
using System.Web;
using System.Xml.Serialization;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Prism.Mvvm;
using SQLite;
using TrackIT.Helpers;
using TrackIT.Utils;

namespace TrackIT.Models
{
   public class Requestor
    {
        public int Sequence { get; set; }
        public DateTime LastModified { get; set; }
        public string LastUser { get; set; }
        public int Seq_Group { get; set; }
        public string RequestorID { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public int Seq_Location { get; set; }
        public int Seq_Department { get; set; }
        public string FullName { get; set; }
        public string Phone { get; set; }
        /// <summary>
        /// JsonProperty binds the JSON key that contains a space to this property, so renaming the
        /// C# property does not change the key that is read or written.
        /// </summary>
        [JsonProperty("EMail Address")]
        public string EMailAddress { get; set; }
        public string Location { get; set; }
        public string Department { get; set; }
        public string SelfServiceAccess { get; set; }
        public string AlternatePhone { get; set; }
        public int Seq_Priority { get; set; }
        public int SelfServiceAccessLevel { get; set; }
        public int CreatedfromSelfService { get; set; }
        public int DisplayRequestorComments { get; set; }
        public string Priority { get; set; }
        public bool InActive { get; set; }
        public int SelfServiceLicense { get; set; }
        public int UseWindowsAuthentication { get; set; }
    }
    public class Fields
    {
        public int Sequence { get; set; }
        public string Code { get; set; }
    }
    /// <summary>
    /// Only FullName raises change notification through SetProperty, so a bound view refreshes when
    /// it changes; changes to Sequence or LoginID after binding stay invisible to the view.
    /// </summary>
    public class AssignedTechnician: BindableBase
    {
        private string _FullName;
        public int Sequence { get; set; }
        public string FullName { get { return _FullName; } set { SetProperty(ref _FullName, value, "FullName"); } }
        public string LoginID { get; set; }
    }

    public class CustomLookup
    {
        public int Id { get; set; }
        public string PriorityId { get; set; }
        public string Name { get; set; }
        public int Sequence { get; set; }
        /// <summary>
        /// The "Full Name" key fills FullTechName, while a plain "FullName" key fills FullName, so
        /// one lookup object can carry both values at once.
        /// </summary>
        [JsonProperty("Full Name")]public string FullTechName { get; set; }
        public string FullName { get; set; }
        public string Code { get; set; }
        public int Seq_Location { get; set; }
        public int Seq_Department { get; set; }
        public int Seq_Priority { get; set; }
        public string Priority { get; set; }
        public string EMailAddress { get; set; }
        public string Location { get; set; }
        public string LocationName { get; set; }
        public string DepartmentName { get; set; }
        public string Description { get; set; }
        public string Department { get; set; }
        public string Phone { get; set; }
        public string StatusID { get; set; }
        public string State { get; set; }    
        public bool IsDefault { get; set; }
        public bool Available { get; set; }
        public string Reason { get; set; }  
        public int Count { get; set; }
        
    }

    /// <summary>
    /// IsSelected is the only notifying property, so a bound list can update its check marks when
    /// selection flips, but a later change to Name will not reach the view.
    /// </summary>
    public class Languages : BindableBase
    {
        public string Name { get; set; }
        private bool _isSelected;
        public bool IsSelected
        {
            get { return _isSelected; }
            set { SetProperty(ref _isSelected, value, "IsSelected"); }
        }

    }
   public class RootLocation
    {
        public int Count { get; set; }
        public List<Location> Locations { get; set; }
    }
    public class Location : BindableBase
    {
        private string _LocationName;
        public int Sequence { get; set; }
        public DateTime LastModified { get; set; }
        public string LastUser { get; set; }
        public int Seq_Group { get; set; }
        public string LocationName { get { return _LocationName; } set { SetProperty(ref _LocationName, value, "LocationName"); } }
        public string Phone { get; set; }
        public string AlternatePhone { get; set; }
        public string Address { get; set; }
        public string City { get; set; }
        public string PostalCode { get; set; }
        public int Seq_Priority { get; set; }
        public string ContactPerson { get; set; }
        public string ContactPersonPhone { get; set; }
        public string State { get; set; }
        public string Priority { get; set; }
        /// <summary>
        /// InActive is an int here, while Requestor.InActive is a bool, so code that compares the
        /// two must convert one of them.
        /// </summary>
        public int InActive { get; set; }
        public int Seq_Country { get; set; }
        public string CountryName { get; set; }
        public string CountryCode { get; set; }
        public string LocationAddress { get; set; }

    }
    public class MasterPageItem : BindableBase
    {
        public string Title { get; set; }
        public string Icon { get; set; }
        public string PageName { get; set; }
        private bool _isSelected;
        private double _opacityBind;
        public bool IsSelected
        {
            get { return _isSelected; }
            // Each set of IsSelected also sets OpacityBind: true gives 1 and false gives 0.5, so a
            // selected menu item shows fully opaque and the rest half-faded. The opacity
            // assignment runs even when SetProperty finds the value unchanged.
            set { SetProperty(ref _isSelected, value, "IsSelected");if(_isSelected) { OpacityBind = 1; } else { OpacityBind = 0.5; } }
        }
        public double OpacityBind { get { return _opacityBind; } set { SetProperty(ref _opacityBind, value, "OpacityBind"); } }
    }
    public class MasterPages
    {
        private List<MasterPageItem> _menuList = null;
        private static MasterPages instance;
        public List<MasterPageItem> MenuList { get { return _menuList; } set { _menuList = value; } }

        /// <summary>
        /// The instance is created lazily on the first read and then reused, so the menu is built
        /// only once. Later permission changes do not reach MenuList unless it is reassigned.
        /// </summary>
        public static MasterPages Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new MasterPages();
                }
                return instance;
            }
        }

        /// <summary>
        /// Each permission lookup is awaited synchronously through .Result, so construction blocks
        /// until all lookups finish. The order of the Add calls sets the menu order. For example, a
        /// user who may view tickets but has no asset record gets HelpDesk, Search and Logout, in
        /// that order.
        /// </summary>
        public MasterPages()
        {
            MenuList = new List<MasterPageItem>();
            // The asset permission is fetched once up front and reused by the check below.
            Permission assetPermission = PermissionDBHelper.Instance.GetPermission((int)ModuleSequeceEnum.Asset).Result;
            // The help-desk entry appears when either permission 24 or 27 can be viewed; as for
            // the asset check, a missing permission record counts as no right.
            if (PermissionDBHelper.Instance.GetPermission((int)ModuleSequeceEnum.Ticket).Result?.CanView == true ||
                PermissionDBHelper.Instance.GetPermission((int)ModuleSequeceEnum.Assignment).Result?.CanView == true)
            {
                MenuList.Add(new MasterPageItem() { Title = LocalizedResources.Instance.GetString("HelpDesk"), Icon = "helpdesk_active.png", PageName = "TicketsPage", IsSelected = false, OpacityBind = 0.5 });
            }
            MenuList.Add(new MasterPageItem() { Title = LocalizedResources.Instance.GetString("Search"), Icon = "Search.png", PageName = "SearchPage", IsSelected = false, OpacityBind = 0.5 });
            // The asset entry needs view, create and modify all true. With CanView and CanCreate
            // true but CanModify false, it stays hidden. CanDelete is not consulted.
            if (assetPermission != null && assetPermission.CanView && assetPermission.CanCreate && assetPermission.CanModify)
            {
                MenuList.Add(new MasterPageItem() { Title = LocalizedResources.Instance.GetString("Asset"), Icon = "helpdesk_active.png", PageName = "AssetManagementPage", IsSelected = false, OpacityBind = 0.5 });
            }
            // Logout is added unconditionally and last, so it always closes the list; its PageName
            // is a plain string key rather than a page type.
            MenuList.Add(new MasterPageItem() { Title = LocalizedResources.Instance.GetString("Logout"), Icon = "logout.png", PageName = "Logout", IsSelected = false, OpacityBind = 0.5 });
        }
    }

   public class ModuleSearch<TResult>
    {
        public int ModuleId { get; set; }
        public SearchRequestOptions ModuleSearchOptions { get; set; }
        public SearchResult<TResult> ModuleSearchData { get; set; }
        public ModuleSearch(int moduleId)
        {
            ModuleSearchOptions = new SearchRequestOptions();
            ModuleSearchData = new SearchResult<TResult>();
            // The chained assignment copies moduleId into three places so that the options and the
            // results start aligned. Setting ModuleId on one of them later does not update the
            // others.
            ModuleId = ModuleSearchOptions.ModuleId = ModuleSearchData.ModuleId = moduleId;
        }
    }
    public class RootNotes
    {
        public Note Note { get; set; }
        public Note[] Notes { get; set; }
    }
    public class Note
    {
        public string Text { get; set; }
        public int Incident { get; set; }
        public DateTime CreatedDate { get; set; }
        public string CreatedBy { get; set; }
        public int Technician { get; set; }
        public Object Requestor { get; set; }
        public Object RequestorName { get; set; }
        public string Description { get; set; }
        public int Action { get; set; }
        public string ActionCode { get; set; }
        public int System { get; set; }
        /// <summary>
        /// StringEnumConverter reads and writes NoteType by enum member name instead of by number.
        /// </summary>
        [JsonConverter(typeof(StringEnumConverter))]
        public IncidentNoteType NoteType { get; set; }
        public bool IsPrivate { get; set; }
        public bool IsSystem { get; set; }
        public int Duration { get; set; }
        public int RecipientType { get; set; }
        public int Id { get; set; }
        public string DurationTime { get; set; }
        [JsonIgnore]
        public string NoteHeader { get { return string.Format("{0} by {1} - ({2})", CreatedDate.ToString(), CreatedBy, NoteType); } }
        [JsonIgnore]
        public string HtmlNote { get { return HttpUtility.HtmlDecode(Text); } }
        public string Type { get; set; }
    }

    public class ActivityCode
    {
        public int Sequence { get; set; }
        public bool IsSystem { get; set; }
        public string Code { get; set; }
        public string Description { get; set; }
    }

    public class NoteType
    {
        public int Id { get; set; }
        public string Name { get; set; }
    }


    public class PaginationResult<T>
    {
        public int count { get; set; }
        public List<T> Results { get; set; }
    }
    public class PermissionsView
    {
        public Permission[] Permissions { get; set; }
    }

    public class Permission
    {
        /// <summary>
        /// SQLite assigns Id on insert, so it is separate from ModuleId, which identifies the
        /// module the permission applies to.
        /// </summary>
        [PrimaryKey, AutoIncrement]
        public int Id { get; set; }
        public int ModuleId { get; set; }
        public string DisplayName { get; set; }
        public bool CanView { get; set; }
        public bool CanCreate { get; set; }
        public bool CanDelete { get; set; }
        public bool CanModify { get; set; }
    }

    public class Rootobject
    {
        public Priorityhierarchy Priorityhierarchy { get; set; }
    }

    public class Priorityhierarchy
    {
        public int Seq_Priority { get; set; }
        public string Priority { get; set; }
    }

    public class RecordRoot<T>
    {
        /// <summary>
        /// Record is a public field rather than a property; Json.NET fills public fields the same
        /// way.
        /// </summary>
        public T Record;
    }


    public class SearchRequestOptions
    {        
        public int ModuleId { get; set; }
        public string Term { get; set; }        
        /// <summary>
        /// These defaults hold whenever a caller or the JSON leaves a value unset: Mode 0, page 1
        /// and 100 rows per page. FieldsToReturn stays null unless assigned.
        /// </summary>
        public int Mode { get; set; } = 0;
        public int PageLimit { get; set; } = 100;
        public int PageNumber { get; set; } = 1;
        public int MaxContentLength { get; set; } = -1;
        public List<int> FieldsToReturn { get; set; }
    }

    public class SearchResult<T>
    {
        public int Count { get; set; }
        public int ModuleId { get; set; }
        public List<T> Result { get; set; }

        public SearchResult()
        {
            // Result starts as an empty list, so callers can add to it or count it without a null
            // check, and JSON that omits the key leaves it empty.
            Result = new List<T>();
        }
    }


    public class Solution
    {
        /// <summary>
        /// Numeric string keys map to named properties, and the attribute order need not follow the
        /// key order (6 comes before 5 here). Each value arrives wrapped in BaseFieldClass&lt;T&gt;
        /// of the field's type.
        /// </summary>
        [JsonProperty("1")]
        public BaseFieldClass<int> SolutionID { get; set; }
        [JsonProperty("2")]
        public BaseFieldClass<DateTime> LastModified { get; set; }
        [JsonProperty("3")]
        public BaseFieldClass<string> LastUser { get; set; }
        [JsonProperty("6")]
        public BaseFieldClass<string> SolutionText { get; set; }
        [JsonProperty("5")]
        public BaseFieldClass<string> Summary { get; set; }
        [JsonProperty("8")]
        public BaseFieldClass<string> Topic { get; set; }
        [JsonProperty("9")]
        public BaseFieldClass<bool> InActive { get; set; }
        [JsonProperty("10")]
        public BaseFieldClass<bool> DisplayInSelfService { get; set; }
        [JsonProperty("12")]
        public BaseFieldClass<int> CommentCount { get; set; }
        [JsonProperty("13")]
        public BaseFieldClass<int> RelevanceCount { get; set; }
        [JsonProperty("11")]
        public BaseFieldClass<int> Rating { get; set; }
    }

    public class SystemView
    {
        public string Name { get; set; }
        public string Title { get; set; }     
        /// <summary>
        /// Key is typed as object, so it takes whatever JSON value is sent; Json.NET then yields
        /// either a primitive or a JToken.
        /// </summary>
        public object Key { get; set; }
        public int Count { get; set; }
        public bool IsMultiModQry { get; set; }

        public int PageNumber { get; set; }
    }
    public class RootObject
    {
        public List<SystemView> SystemViews { get; set; }
    }

    public class SystemViewResult<T>
    {
        public int count { get; set; }
        public List<T> rows { get; set; }
    }

    public class RootTemplate
    {
        public List<Template> TicketTemplates { get; set; }
        public List<Template> AssignmentTemplates { get; set; }
    }
    public class Template
    {
        /// <summary>
        /// Template uses the same numeric-key scheme as Solution; keys 2, 5 and 7 through 11 are
        /// not mapped and are dropped on read.
        /// </summary>
        [JsonProperty("1")]
        public BaseFieldClass<int> Sequence { get; set; }
        [JsonProperty("3")]
        public BaseFieldClass<string> Name { get; set; }
        [JsonProperty("4")]
        public BaseFieldClass<string> Description { get; set; }
        [JsonProperty("6")]
        public BaseFieldClass<string> TemplateDataString { get; set; }

        [JsonProperty("12")]
        public BaseFieldClass<bool> UsedInSelfService { get; set; }
        /// <summary>
        /// TemplateData carries no JsonProperty attribute, so it is filled only from a key named
        /// TemplateData, never from a numeric key.
        /// </summary>
        public TemplateData TemplateData { get; set; }
    }

    /// <summary>
    /// XmlRoot and XmlElement let XmlSerializer read XML that has a TemplateData root and repeated
    /// RowData children into this object, with one list item per RowData element.
    /// </summary>
    [XmlRoot("TemplateData")]
    public class TemplateData
    {
        [XmlElement("RowData")]
        public List<RowData> RowData;
    }

    public class RowData
    {
        /// <summary>
        /// XML element names are case-sensitive, so these lowercase names must match the incoming
        /// element names exactly or the values stay at their defaults.
        /// </summary>
        [XmlElement("sequence")] 
        public int sequence { get; set; }
        [XmlElement("datatype")] 
        public string datatype { get; set; }
        [XmlElement("fkcolumn")] 
        public int fkcolumn { get; set; }
        [XmlElement("fkvalue")] 
        public int fkvalue { get; set; } 
        [XmlElement("fieldname")] 
        public string fieldname { get; set; }
        [XmlElement("value")] 
        public string value { get; set; }
    }

    /// <summary>
    /// TicketRoot carries either a single Ticket or a list of Tickets, matching whichever shape the
    /// JSON supplies.
    /// </summary>
    public class TicketRoot
    {
        public Ticket Ticket { get; set; }
        public List<Ticket> Tickets { get; set; }
    }
}
