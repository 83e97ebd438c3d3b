// Stands in for the help-desk server's web API: the in-memory store, loaded from the seed data
// file beside the server, and the field-number objects ("F-objects") the client parses.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Threading;

namespace HelpDeskServer
{
    public sealed class Technician
    {
        public int Sequence { get; set; }
        public string UserName { get; set; }
        public string Password { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string Phone { get; set; }
        public string AlternatePhone { get; set; }
        public string Email { get; set; }
        public string Language { get; set; }
        public List<int> Groups { get; set; } = new List<int>();
        public bool IsDefaultPrivateNote { get; set; }
        public bool Available { get; set; } = true;
        public string Reason { get; set; }
        public string FullName => FirstName + " " + LastName;
    }

    public sealed class Group
    {
        public int Sequence { get; set; }
        public string Code { get; set; }
    }

    /// <summary>
    /// A node of the category or asset-type tree; Parent is null at the root.
    /// </summary>
    public sealed class TreeItem
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public int? Parent { get; set; }
        public int Seq_Priority { get; set; }
    }

    public sealed class Priority
    {
        public int Sequence { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public int Duration { get; set; }
    }

    public sealed class Status
    {
        public int Sequence { get; set; }
        public string StatusID { get; set; }
        public string Description { get; set; }
        public string State { get; set; }
        public int DefaultStatus { get; set; }
    }

    public sealed class NoteType
    {
        public int Id { get; set; }
        public string Name { get; set; }
    }

    public sealed class ActivityCode
    {
        public int Sequence { get; set; }
        public string Code { get; set; }
        public string Description { get; set; }
        public bool IsSystem { get; set; }
    }

    public sealed class LookupValue
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public bool IsDefault { get; set; }
    }

    public sealed class Requestor
    {
        public int Sequence { get; set; }
        public string RequestorID { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string Phone { get; set; }
        public string Email { get; set; }
        public int Seq_Location { get; set; }
        public int Seq_Department { get; set; }
        public int Seq_Priority { get; set; }
        public string FullName => FirstName + " " + LastName;
    }

    /// <summary>
    /// A location or a department.
    /// </summary>
    public sealed class Place
    {
        public int Sequence { get; set; }
        public string Name { get; set; }
        public int Seq_Location { get; set; }
        public int Seq_Priority { get; set; }
    }

    public sealed class TemplateRow
    {
        public int Sequence { get; set; }
        public int FkValue { get; set; }
        public string Value { get; set; }
    }

    public sealed class Template
    {
        public int Sequence { get; set; }
        public int Module { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public bool UsedInSelfService { get; set; }
        public List<TemplateRow> Rows { get; set; } = new List<TemplateRow>();
    }

    public sealed class SystemView
    {
        public string Name { get; set; }
        public string Title { get; set; }
        public string Workspace { get; set; }
        public int Module { get; set; }
        public string Filter { get; set; }
    }

    public sealed class Dependency
    {
        public int Sequence { get; set; }
        public int Predecessor { get; set; }
        public int Successor { get; set; }
    }

    public sealed class Note
    {
        public int Sequence { get; set; }
        public int Module { get; set; }
        public int OwnerId { get; set; }
        public DateTime Date { get; set; }
        public string Technician { get; set; }
        public string Group { get; set; }
        public int NoteType { get; set; }
        public int ActivityCode { get; set; }
        public string Text { get; set; }
        public double Duration { get; set; }
        public bool Private { get; set; }
    }

    public sealed class Solution
    {
        public int Sequence { get; set; }
        public string Summary { get; set; }
        public string Text { get; set; }
        public string Topic { get; set; }
        public bool InActive { get; set; }
        public bool DisplayInSelfService { get; set; }
        public int Rating { get; set; }
        public int CommentCount { get; set; }
        public int RelevanceCount { get; set; }
        public DateTime LastModified { get; set; }
        public string LastUser { get; set; }
    }

    public sealed class Attachment
    {
        public int Sequence { get; set; }
        public int Module { get; set; }
        public int OwnerId { get; set; }
        public string FileName { get; set; }
        public string URLLink { get; set; }
        public byte[] Content { get; set; }
    }

    public sealed class Permission
    {
        public int ModuleId { get; set; }
        public string DisplayName { get; set; }
        public bool CanView { get; set; }
        public bool CanCreate { get; set; }
        public bool CanDelete { get; set; }
        public bool CanModify { get; set; }
    }

    /// <summary>
    /// Server-wide options the token answer carries, and the order in which the priority
    /// hierarchy looks for a priority (Category, Requestor, Location, Department).
    /// </summary>
    public sealed class Options
    {
        public int Precision { get; set; } = 4;
        public bool IsResolutionRequiredOnClose { get; set; }
        public bool AdministrativeTask { get; set; }
        public List<string> PriorityHierarchy { get; set; } = new List<string>();
    }

    public sealed class Session
    {
        public string UserName { get; set; }
        public int Group { get; set; }
        public string DeviceId { get; set; }
        public string AccessToken { get; set; }
        public string RefreshToken { get; set; }
        public DateTime Expires { get; set; }
    }

    public sealed class RecordLock
    {
        public int Module { get; set; }
        public int Sequence { get; set; }
        public string UserName { get; set; }
    }

    public sealed class Device
    {
        public string MacAddress { get; set; }
        public string Name { get; set; }
        public string RegisteredBy { get; set; }
    }

    /// <summary>
    /// A ticket, assignment or asset: its stored field values keyed by field number.
    /// </summary>
    public sealed class Record : Dictionary<string, object>
    {
        public int Id => Int("1");

        public int Int(string key)
        {
            return TryGetValue(key, out var value) && value != null ? Convert.ToInt32(value, CultureInfo.InvariantCulture) : 0;
        }

        public string Text(string key)
        {
            return TryGetValue(key, out var value) ? value as string : null;
        }

        public DateTime? Date(string key)
        {
            return TryGetValue(key, out var value) ? value as DateTime? : null;
        }
    }

    /// <summary>
    /// One field of an F-object: the client reads {"DisplayName", "Value"} under the field number.
    /// </summary>
    public sealed class FieldValue
    {
        public string DisplayName { get; set; }
        public object Value { get; set; }
    }

    public sealed class Store
    {
        /// <summary>
        /// Field catalogue: for each module (24 tickets, 27 assignments, 139 assets, 23 and 26
        /// notes, 74 solutions, and the Attachment, Dependency and Template objects) the field
        /// numbers with "Label:type", type one of int, dbl, bool, date, str (the default), with
        /// "?" when the field's default is null.
        /// </summary>
        public Dictionary<string, Dictionary<string, string>> Fields { get; set; }
        public Options Options { get; set; } = new Options();
        public List<Technician> Technicians { get; set; } = new List<Technician>();
        public List<Group> Groups { get; set; } = new List<Group>();
        public List<TreeItem> Categories { get; set; } = new List<TreeItem>();
        public List<TreeItem> AssetTypes { get; set; } = new List<TreeItem>();
        public List<Priority> Priorities { get; set; } = new List<Priority>();
        public List<Status> Statuses { get; set; } = new List<Status>();
        public List<NoteType> NoteTypes { get; set; } = new List<NoteType>();
        public List<ActivityCode> ActivityCodes { get; set; } = new List<ActivityCode>();
        public Dictionary<string, List<LookupValue>> CustomLookups { get; set; } = new Dictionary<string, List<LookupValue>>();
        public List<Requestor> Requestors { get; set; } = new List<Requestor>();
        public List<Place> Locations { get; set; } = new List<Place>();
        public List<Place> Departments { get; set; } = new List<Place>();
        public List<Template> Templates { get; set; } = new List<Template>();
        public List<SystemView> Views { get; set; } = new List<SystemView>();
        public List<Record> Tickets { get; set; } = new List<Record>();
        public List<Record> Assignments { get; set; } = new List<Record>();
        public List<Record> Assets { get; set; } = new List<Record>();
        public List<Dependency> Dependencies { get; set; } = new List<Dependency>();
        public List<Note> Notes { get; set; } = new List<Note>();
        public List<Solution> Solutions { get; set; } = new List<Solution>();
        public List<Attachment> Attachments { get; set; } = new List<Attachment>();
        public List<Permission> Permissions { get; set; } = new List<Permission>();
        public List<Session> Sessions { get; } = new List<Session>();
        public List<RecordLock> Locks { get; } = new List<RecordLock>();
        public List<Device> Devices { get; } = new List<Device>();

        /// <summary>
        /// Requests are served one at a time, so the store needs no finer locking.
        /// </summary>
        public SemaphoreSlim Gate { get; } = new SemaphoreSlim(1, 1);

        private static readonly JsonSerializerOptions SeedOptions = new JsonSerializerOptions
        {
            PropertyNameCaseInsensitive = true,
            ReadCommentHandling = JsonCommentHandling.Skip,
        };

        private sealed class Seed
        {
            public List<Dictionary<string, JsonNode>> Tickets { get; set; } = new List<Dictionary<string, JsonNode>>();
            public List<Dictionary<string, JsonNode>> Assignments { get; set; } = new List<Dictionary<string, JsonNode>>();
            public List<Dictionary<string, JsonNode>> Assets { get; set; } = new List<Dictionary<string, JsonNode>>();
        }

        public static Store Load(string path)
        {
            var json = File.ReadAllText(path);
            var store = JsonSerializer.Deserialize<Store>(json, SeedOptions);
            var records = JsonSerializer.Deserialize<Seed>(json, SeedOptions);
            store.Tickets = records.Tickets.Select(r => store.ToRecord("24", r)).ToList();
            store.Assignments = records.Assignments.Select(r => store.ToRecord("27", r)).ToList();
            store.Assets = records.Assets.Select(r => store.ToRecord("139", r)).ToList();
            return store;
        }

        private Record ToRecord(string module, Dictionary<string, JsonNode> values)
        {
            var record = new Record();
            foreach (var pair in values)
            {
                record[pair.Key] = ToValue(pair.Value, TypeOf(module, pair.Key));
            }
            return record;
        }

        public string TypeOf(string module, string key)
        {
            var spec = Fields[module].TryGetValue(key, out var text) ? text : "";
            var colon = spec.LastIndexOf(':');
            return colon < 0 ? "str" : spec.Substring(colon + 1);
        }

        public string LabelOf(string module, string key)
        {
            var spec = Fields[module].TryGetValue(key, out var text) ? text : key;
            var colon = spec.LastIndexOf(':');
            return colon < 0 ? spec : spec.Substring(0, colon);
        }

        /// <summary>
        /// Reads a JSON value as the field type; numbers may come as strings and the reverse
        /// (the client sends search paging and the assignment group as text).
        /// </summary>
        public static object ToValue(JsonNode node, string type)
        {
            if (node == null)
            {
                return null;
            }
            var text = node.GetValueKind() == JsonValueKind.String ? node.GetValue<string>() : node.ToJsonString();
            switch (type.TrimEnd('?'))
            {
                case "int":
                    return string.IsNullOrWhiteSpace(text) ? null : (int)double.Parse(text, CultureInfo.InvariantCulture);
                case "dbl":
                    return string.IsNullOrWhiteSpace(text) ? null : double.Parse(text, CultureInfo.InvariantCulture);
                case "bool":
                    return string.IsNullOrWhiteSpace(text) ? null : bool.Parse(text);
                case "date":
                    return string.IsNullOrWhiteSpace(text) ? null : DateTime.Parse(text, CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal | DateTimeStyles.AssumeUniversal);
                default:
                    return text;
            }
        }

        private static object AsType(object value, string type)
        {
            switch (type.TrimEnd('?'))
            {
                case "str":
                    return value is string ? value : Convert.ToString(value, CultureInfo.InvariantCulture);
                case "dbl":
                    return Convert.ToDouble(value, CultureInfo.InvariantCulture);
                case "int":
                    return Convert.ToInt32(value, CultureInfo.InvariantCulture);
                default:
                    return value;
            }
        }

        /// <summary>
        /// Builds an F-object from field values: every non-null value under its field number with
        /// the catalogue's display name. A null value is left out, since the client cannot read a
        /// null into a number, date or bool field.
        /// </summary>
        public Dictionary<string, object> FieldObject(string module, IEnumerable<KeyValuePair<string, object>> values)
        {
            var result = new Dictionary<string, object>();
            foreach (var pair in values.Where(p => p.Value != null))
            {
                result[pair.Key] = new FieldValue { DisplayName = LabelOf(module, pair.Key), Value = AsType(pair.Value, TypeOf(module, pair.Key)) };
            }
            return result;
        }

        /// <summary>
        /// The empty form of a module (/module/{id}/fields): every field with its display name and
        /// its type's default value.
        /// </summary>
        public Dictionary<string, object> FieldTemplate(string module)
        {
            var result = new Dictionary<string, object>();
            foreach (var key in Fields[module].Keys)
            {
                var type = TypeOf(module, key);
                object value = null;
                if (!type.EndsWith("?"))
                {
                    value = type switch
                    {
                        "int" => 0,
                        "dbl" => 0.0,
                        "bool" => false,
                        "date" => DateTime.MinValue,
                        _ => null,
                    };
                }
                result[key] = new FieldValue { DisplayName = LabelOf(module, key), Value = value };
            }
            return result;
        }

        public static List<T> Page<T>(IEnumerable<T> items, int pageSize, int pageNumber)
        {
            return pageSize <= 0 || pageNumber <= 0 ? items.ToList() : items.Skip((pageNumber - 1) * pageSize).Take(pageSize).ToList();
        }

        public int NextId(IEnumerable<int> ids, int first)
        {
            return Math.Max(first, ids.DefaultIfEmpty(0).Max() + 1);
        }

        public Technician Technician(string userName) => Technicians.FirstOrDefault(t => string.Equals(t.UserName, userName, StringComparison.OrdinalIgnoreCase));

        public Technician Technician(int sequence) => Technicians.FirstOrDefault(t => t.Sequence == sequence);

        public Group Group(int sequence) => Groups.FirstOrDefault(g => g.Sequence == sequence);

        public Status Status(int sequence) => Statuses.FirstOrDefault(s => s.Sequence == sequence);

        public Priority Priority(int sequence) => Priorities.FirstOrDefault(p => p.Sequence == sequence);

        public Requestor Requestor(int sequence) => Requestors.FirstOrDefault(r => r.Sequence == sequence);

        public Place Location(int sequence) => Locations.FirstOrDefault(l => l.Sequence == sequence);

        public Place Department(int sequence) => Departments.FirstOrDefault(d => d.Sequence == sequence);

        public TreeItem Category(int id) => Categories.FirstOrDefault(c => c.Id == id);

        public TreeItem AssetType(int id) => AssetTypes.FirstOrDefault(c => c.Id == id);

        public Solution Solution(int sequence) => Solutions.FirstOrDefault(s => s.Sequence == sequence);

        public Record Ticket(int id) => Tickets.FirstOrDefault(t => t.Id == id);

        public Record Assignment(int id) => Assignments.FirstOrDefault(a => a.Id == id);

        public Record Asset(int id) => Assets.FirstOrDefault(a => a.Id == id);

        public List<LookupValue> Lookup(string field) => CustomLookups.TryGetValue(field, out var list) ? list : new List<LookupValue>();

        public static string FullPath(List<TreeItem> tree, TreeItem item)
        {
            var names = new List<string>();
            for (var node = item; node != null; node = node.Parent.HasValue ? tree.FirstOrDefault(t => t.Id == node.Parent.Value) : null)
            {
                names.Insert(0, node.Name);
            }
            return item == null ? null : string.Join("\\", names);
        }

        /// <summary>
        /// Whether a field that refers to another record holds an id the store knows; kind is the
        /// name used in the reference tables of the ticket, assignment and asset endpoints.
        /// </summary>
        public bool Exists(string kind, int id)
        {
            return kind switch
            {
                "group" => Group(id) != null,
                "requestor" => Requestor(id) != null,
                "technician" => Technician(id) != null,
                "category" => Category(id) != null,
                "location" => Location(id) != null,
                "department" => Department(id) != null,
                "status" => Status(id) != null,
                "priority" => Priority(id) != null,
                "ticket" => Ticket(id) != null,
                "assettype" => AssetType(id) != null,
                _ => Lookup(kind).Any(l => l.Id == id),
            };
        }
    }
}
