// Stands in for the help-desk server's web API: tickets, assignments, their notes, attachments,
// dependencies and templates, solutions, and the empty forms of /module/{id}/fields.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;
using System.Threading.Tasks;
using System.Xml.Linq;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Routing;

namespace HelpDeskServer
{
    public static class TicketEndpoints
    {
        /// <summary>
        /// The ticket fields the client sends (HelpDeskService.CreateTicket), by type; 116-123
        /// carry the custom lookup's id.
        /// </summary>
        private static readonly Dictionary<string, string> TicketInputs = Spec("int:4,8,10,11,14,15,83,95,106,116,117,118,119,120,121,122,123", "dbl:84", "date:81,82,100,146,147", "str:7,22,85,86,87,88,89,90,127,145,185,186");

        private static readonly Dictionary<string, string> TicketRefs = Spec("group:4", "requestor:8", "technician:10", "category:11", "location:14", "department:15", "status:95", "priority:106", "116:116", "117:117", "118:118", "119:119", "120:120", "121:121", "122:122", "123:123");

        /// <summary>
        /// The assignment fields the client sends (AssignmentService.CreateAssignment); the group
        /// "4" comes as text and 124-131 carry the custom lookup's name.
        /// </summary>
        private static readonly Dictionary<string, string> AssignmentInputs = Spec("int:4,10,11,12,14,15,22,70,80,113", "dbl:71", "date:68,69,85,132,133", "str:7,18,72,73,74,75,76,77,95,124,125,126,127,128,129,130,131,160,161");

        private static readonly Dictionary<string, string> AssignmentRefs = Spec("group:4", "location:10", "department:11", "requestor:12", "technician:14", "category:15", "ticket:22", "status:80", "priority:113");

        public static void Map(RouteGroupBuilder api)
        {
            api.MapGet("/tickets", (Store store) => Results.Json(new { Tickets = store.Tickets.Select(t => TicketObject(store, t)) }));
            api.MapGet("/tickets/{id:int}", (int id, Store store) => store.Ticket(id) is Record t
                ? Results.Json(new { Ticket = TicketObject(store, t) })
                : Missing("Ticket", id));
            api.MapPost("/tickets", (HttpContext http, Store store) => SaveTicket(http, store, null));
            api.MapPost("/tickets/{id:int}", (int id, HttpContext http, Store store) => SaveTicket(http, store, id));
            api.MapGet("/tickets/{id:int}/Assignments/{size:int}/{page:int}", (int id, int size, int page, Store store) =>
            {
                var list = store.Assignments.Where(a => a.Int("22") == id).OrderBy(a => a.Id).ToList();
                return store.Ticket(id) == null
                    ? Missing("Ticket", id)
                    : Results.Json(new { Count = list.Count, Assignments = Store.Page(list, size, page).Select(a => AssignmentObject(store, a)) });
            });
            api.MapGet("/tickets/{id:int}/Notes/{size:int}/{page:int}", (int id, int size, int page, Store store) =>
            {
                var notes = NotesOf(store, 24, id);
                return store.Ticket(id) == null
                    ? Missing("Ticket", id)
                    : Results.Json(new { Count = notes.Count, Notes = Store.Page(notes, size, page).Select(n => TicketNoteObject(store, n)) });
            });
            api.MapPost("/tickets/{id:int}/AddNote", (int id, HttpContext http, Store store) => AddNote(http, store, 24, id));
            api.MapGet("/tickets/{id:int}/Attachments/{size:int}/{page:int}", (int id, int size, int page, Store store) =>
                store.Ticket(id) == null ? Missing("Ticket", id) : Attachments(store, 24, id, size, page, "TicketAttachments"));
            api.MapGet("/tickets/Templates", (Store store) => Results.Json(new
            {
                TicketTemplates = store.Templates.Where(t => t.Module == 24).Select(t => TemplateObject(store, t)),
                AssignmentTemplates = store.Templates.Where(t => t.Module == 27).Select(t => TemplateObject(store, t)),
            }));

            api.MapGet("/assignments/{id:int}", (int id, Store store) => store.Assignment(id) is Record a
                ? Results.Json(new { Assignments = AssignmentObject(store, a) })
                : Missing("Assignment", id));
            api.MapPost("/assignments", (HttpContext http, Store store) => SaveAssignment(http, store, null));
            api.MapPost("/assignments/{id:int}", (int id, HttpContext http, Store store) => SaveAssignment(http, store, id));
            api.MapGet("/assignments/{id:int}/Notes/{size:int}/{page:int}", (int id, int size, int page, Store store) =>
            {
                var notes = NotesOf(store, 27, id);
                return store.Assignment(id) == null
                    ? Missing("Assignment", id)
                    : Results.Json(new { Count = notes.Count, AssignmentNotes = Store.Page(notes, size, page).Select(n => AssignmentNoteObject(store, n)) });
            });
            api.MapPost("/assignments/{id:int}/AddNote", (int id, HttpContext http, Store store) => AddNote(http, store, 27, id));
            api.MapGet("/assignments/{id:int}/Attachments/{size:int}/{page:int}", (int id, int size, int page, Store store) =>
                store.Assignment(id) == null ? Missing("Assignment", id) : Attachments(store, 27, id, size, page, "AssignmentAttachments"));
            api.MapGet("/assignments/{id:int}/Predecessors/{size:int}/{page:int}", (int id, int size, int page, Store store) =>
                Dependencies(store, id, size, page, store.Dependencies.Where(d => d.Successor == id)));
            api.MapGet("/assignments/{id:int}/Successors/{size:int}/{page:int}", (int id, int size, int page, Store store) =>
                Dependencies(store, id, size, page, store.Dependencies.Where(d => d.Predecessor == id)));

            api.MapGet("/solutions/{id:int}", (int id, Store store) => store.Solution(id) is Solution s
                ? Results.Json(SolutionObject(store, s))
                : Missing("Solution", id));
            api.MapGet("/solutions/{id:int}/Attachments/{size:int}/{page:int}", (int id, int size, int page, Store store) =>
                store.Solution(id) == null ? Missing("Solution", id) : Attachments(store, 74, id, size, page, "SolutionAttachments"));
            api.MapGet("/attachment/{id:int}", (int id, Store store) =>
            {
                var attachment = store.Attachments.FirstOrDefault(a => a.Sequence == id);
                if (attachment == null)
                {
                    return Missing("Attachment", id);
                }
                return attachment.Content == null
                    ? Api.Error($"Attachment {id} is a link and holds no file.", "WebApi.Attachment.002")
                    : Results.File(attachment.Content, "application/octet-stream", attachment.FileName);
            });
            api.MapGet("/module/{id:int}/fields", (int id, Store store) => id == 24 || id == 27 || id == 139
                ? Results.Json(store.FieldTemplate(id.ToString()))
                : Api.Error($"Module {id} has no form.", "WebApi.Base.003"));
        }

        public static Dictionary<string, string> Spec(params string[] groups)
        {
            var result = new Dictionary<string, string>();
            foreach (var group in groups)
            {
                var parts = group.Split(':');
                foreach (var key in parts[1].Split(','))
                {
                    result[key] = parts[0];
                }
            }
            return result;
        }

        /// <summary>
        /// A missing record is answered 400 with a code, never 404 (the client signs out on 404).
        /// </summary>
        public static IResult Missing(string what, int id)
        {
            return Api.Error($"{what} {id} does not exist.", $"WebApi.{what}.002");
        }

        /// <summary>
        /// Copies the sent properties onto the record: a null clears the field, an id must name a
        /// record the store holds (0 names none). Returns the error text, or null.
        /// </summary>
        public static string Apply(Store store, Record record, JsonObject properties, Dictionary<string, string> inputs, Dictionary<string, string> refs)
        {
            if (properties == null)
            {
                return "The request holds no properties.";
            }
            foreach (var pair in properties)
            {
                if (!inputs.TryGetValue(pair.Key, out var type))
                {
                    continue;
                }
                object value;
                try
                {
                    value = Store.ToValue(pair.Value, type);
                }
                catch (Exception)
                {
                    return $"The value of field {pair.Key} is not valid.";
                }
                if (value is int id && refs.TryGetValue(pair.Key, out var kind))
                {
                    if (id != 0 && !store.Exists(kind, id))
                    {
                        return $"Field {pair.Key} names {kind} {id}, which does not exist.";
                    }
                    value = id == 0 ? null : value;
                }
                if (value == null)
                {
                    record.Remove(pair.Key);
                }
                else
                {
                    record[pair.Key] = value;
                }
            }
            return null;
        }

        private static async Task<IResult> SaveTicket(HttpContext http, Store store, int? id)
        {
            var body = await Api.Body(http.Request);
            var existing = id.HasValue ? store.Ticket(id.Value) : null;
            if (id.HasValue && existing == null)
            {
                return Missing("Ticket", id.Value);
            }
            var ticket = Copy(existing);
            var error = Apply(store, ticket, body["properties"] as JsonObject, TicketInputs, TicketRefs);
            if (error == null && string.IsNullOrWhiteSpace(ticket.Text("22")))
            {
                error = "The summary is required.";
            }
            if (error != null)
            {
                return Api.Error(error, "WebApi.Ticket.001");
            }
            var closing = BeginSave(store, ticket, existing, "95", body, "Ticket", out var note, out error, out var code);
            if (error != null)
            {
                return Api.Error(error, code);
            }
            var user = Api.UserOf(http);
            var now = DateTime.UtcNow;
            if (existing == null)
            {
                ticket["1"] = store.NextId(store.Tickets.Select(t => t.Id), 1001);
                ticket["12"] = now;
                ticket["66"] = user.UserName;
                ticket["124"] = Api.GroupCodeOf(http);
                store.Tickets.Add(ticket);
            }
            else
            {
                store.Tickets[store.Tickets.IndexOf(existing)] = ticket;
            }
            Stamp(http, ticket);
            if (closing)
            {
                ticket["18"] = DateTime.UtcNow;
                ticket["48"] = user.UserName;
                ticket["125"] = Api.GroupCodeOf(http);
            }
            else if (store.Status(ticket.Int("95"))?.State != "C")
            {
                ticket.Remove("18");
                ticket.Remove("48");
                ticket.Remove("125");
            }
            AddNote(http, store, note, 24, ticket.Id);
            return Results.Json(new { Ticket = TicketObject(store, ticket) });
        }

        private static async Task<IResult> SaveAssignment(HttpContext http, Store store, int? id)
        {
            var body = await Api.Body(http.Request);
            var existing = id.HasValue ? store.Assignment(id.Value) : null;
            if (id.HasValue && existing == null)
            {
                return Missing("Assignment", id.Value);
            }
            var assignment = Copy(existing);
            var error = Apply(store, assignment, body["properties"] as JsonObject, AssignmentInputs, AssignmentRefs);
            if (error == null && string.IsNullOrWhiteSpace(assignment.Text("18")))
            {
                error = "The summary is required.";
            }
            if (error == null && !assignment.ContainsKey("22"))
            {
                error = "An assignment belongs to a ticket.";
            }
            if (error != null)
            {
                return Api.Error(error, "WebApi.Assignment.001");
            }
            BeginSave(store, assignment, existing, "80", body, "Assignment", out var note, out error, out var code);
            if (error != null)
            {
                return Api.Error(error, code);
            }
            var user = Api.UserOf(http);
            if (existing == null)
            {
                assignment["1"] = store.NextId(store.Assignments.Select(a => a.Id), 2001);
                assignment["8"] = DateTime.UtcNow;
                assignment["61"] = user.UserName;
                assignment["93"] = Api.GroupCodeOf(http);
                store.Assignments.Add(assignment);
            }
            else
            {
                store.Assignments[store.Assignments.IndexOf(existing)] = assignment;
            }
            Stamp(http, assignment);
            AddNote(http, store, note, 27, assignment.Id);
            return Results.Json(new { Assignments = AssignmentObject(store, assignment) });
        }

        public static Record Copy(Record record)
        {
            var copy = new Record();
            foreach (var pair in record ?? new Record())
            {
                copy[pair.Key] = pair.Value;
            }
            return copy;
        }

        /// <summary>
        /// Sets the default status of a new record and reads the optional resolution note
        /// (optionalParams.note). Returns whether the save closes the record; closing an existing
        /// record needs that note while the server requires one (code is then {module}.003).
        /// </summary>
        private static bool BeginSave(Store store, Record record, Record existing, string statusKey, JsonObject body, string module, out Note note, out string error, out string code)
        {
            if (!record.ContainsKey(statusKey))
            {
                record[statusKey] = store.Statuses.Where(s => s.DefaultStatus == 1).Select(s => (int?)s.Sequence).FirstOrDefault() ?? store.Statuses[0].Sequence;
            }
            var closing = store.Status(record.Int(statusKey))?.State == "C" && store.Status(existing?.Int(statusKey) ?? 0)?.State != "C";
            var sent = body["optionalParams"]?["note"] as JsonObject;
            note = null;
            error = null;
            code = "WebApi.Note.001";
            if (sent != null)
            {
                note = ReadNote(store, sent, out error);
            }
            else if (closing && existing != null && store.Options.IsResolutionRequiredOnClose)
            {
                error = "A resolution note is required to close this record.";
                code = $"WebApi.{module}.003";
            }
            return closing;
        }

        public static void Stamp(HttpContext http, Record record)
        {
            record["2"] = DateTime.UtcNow;
            record["3"] = Api.UserOf(http).UserName;
        }

        /// <summary>
        /// Reads a note as NoteService sends it: "note Type" (a note type's name), "activity Code"
        /// (an activity code's description), "note", "duration" (HH:MM:SS or DDD:HH:MM:SS) and
        /// "private".
        /// </summary>
        private static Note ReadNote(Store store, JsonObject body, out string error)
        {
            error = null;
            var typeName = body["note Type"]?.ToString();
            var codeName = body["activity Code"]?.ToString();
            var type = store.NoteTypes.FirstOrDefault(t => string.Equals(t.Name, typeName, StringComparison.OrdinalIgnoreCase));
            var code = store.ActivityCodes.FirstOrDefault(c => string.Equals(c.Description, codeName, StringComparison.OrdinalIgnoreCase) || string.Equals(c.Code, codeName, StringComparison.OrdinalIgnoreCase));
            var text = body["note"]?.ToString();
            var parts = (body["duration"]?.ToString() ?? "").Split(':', StringSplitOptions.RemoveEmptyEntries);
            var numbers = parts.Select(p => int.TryParse(p, out var n) ? n : -1).ToArray();
            if (type == null || code == null)
            {
                error = $"Unknown note type '{typeName}' or activity code '{codeName}'.";
            }
            else if (string.IsNullOrWhiteSpace(text))
            {
                error = "The note text is required.";
            }
            else if (!(numbers.Length == 0 || numbers.Length == 3 || numbers.Length == 4) || numbers.Any(n => n < 0))
            {
                error = "The duration must read HH:MM:SS or DDD:HH:MM:SS.";
            }
            if (error != null)
            {
                return null;
            }
            var seconds = numbers.Aggregate(0.0, (total, n) => total * 60 + n);
            if (numbers.Length == 4)
            {
                seconds = ((numbers[0] * 24.0 + numbers[1]) * 60 + numbers[2]) * 60 + numbers[3];
            }
            return new Note
            {
                NoteType = type.Id,
                ActivityCode = code.Sequence,
                Text = text,
                Duration = seconds,
                Private = body["private"] is JsonNode flag && Store.ToValue(flag, "bool") is true,
            };
        }

        private static void AddNote(HttpContext http, Store store, Note note, int module, int ownerId)
        {
            if (note == null)
            {
                return;
            }
            note.Sequence = store.NextId(store.Notes.Select(n => n.Sequence), 1);
            note.Module = module;
            note.OwnerId = ownerId;
            note.Date = DateTime.UtcNow;
            note.Technician = Api.UserOf(http).UserName;
            note.Group = Api.GroupCodeOf(http);
            store.Notes.Add(note);
        }

        private static async Task<IResult> AddNote(HttpContext http, Store store, int module, int id)
        {
            var owner = module == 24 ? store.Ticket(id) : store.Assignment(id);
            if (owner == null)
            {
                return Missing(module == 24 ? "Ticket" : "Assignment", id);
            }
            var note = ReadNote(store, await Api.Body(http.Request), out var error);
            if (note == null)
            {
                return Api.Error(error, "WebApi.Note.001");
            }
            AddNote(http, store, note, module, id);
            if (module == 24)
            {
                return Results.Json(new { Note = TicketNoteObject(store, note), Count = store.Notes.Count(n => n.Module == 24 && n.OwnerId == id) });
            }
            var written = AssignmentNoteObject(store, note);
            return Results.Json(new { Note = written, AssignmentNote = written });
        }

        /// <summary>
        /// The notes of a ticket (module 24) or an assignment (27), newest first.
        /// </summary>
        public static List<Note> NotesOf(Store store, int module, int ownerId)
        {
            return store.Notes.Where(n => n.Module == module && n.OwnerId == ownerId).OrderByDescending(n => n.Date).ThenByDescending(n => n.Sequence).ToList();
        }

        private static IResult Attachments(Store store, int module, int ownerId, int size, int page, string name)
        {
            var list = store.Attachments.Where(a => a.Module == module && a.OwnerId == ownerId).OrderBy(a => a.Sequence).ToList();
            return Results.Json(new Dictionary<string, object>
            {
                ["Count"] = list.Count,
                [name] = Store.Page(list, size, page).Select(a => store.FieldObject("Attachment", new Dictionary<string, object>
                {
                    ["1"] = a.Sequence,
                    ["6"] = (long)(a.Content?.Length ?? 0),
                    ["7"] = a.FileName,
                    ["14"] = a.URLLink,
                })),
            });
        }

        private static IResult Dependencies(Store store, int id, int size, int page, IEnumerable<Dependency> dependencies)
        {
            if (store.Assignment(id) == null)
            {
                return Missing("Assignment", id);
            }
            var list = dependencies.OrderBy(d => d.Sequence).ToList();
            return Results.Json(new
            {
                Count = list.Count,
                AssignmentDependencies = Store.Page(list, size, page).Select(d =>
                {
                    var values = new Dictionary<string, object> { ["1"] = d.Sequence, ["5"] = false, ["6"] = d.Predecessor, ["7"] = d.Successor };
                    Side(store, values, store.Assignment(d.Predecessor), 8);
                    Side(store, values, store.Assignment(d.Successor), 15);
                    return store.FieldObject("Dependency", values);
                }),
            });
        }

        private static void Side(Store store, Dictionary<string, object> values, Record assignment, int first)
        {
            var status = store.Status(assignment?.Int("80") ?? 0);
            values[first.ToString()] = status?.Description;
            values[(first + 1).ToString()] = status?.StatusID;
            values[(first + 2).ToString()] = status?.Sequence;
            values[(first + 3).ToString()] = false;
            values[(first + 4).ToString()] = assignment?.Text("18") ?? "";
            values[(first + 5).ToString()] = assignment?.Int("22");
        }

        public static Dictionary<string, object> TicketObject(Store store, Record ticket)
        {
            var values = new Dictionary<string, object>(ticket);
            var status = store.Status(ticket.Int("95"));
            values["9"] = status?.State;
            values["96"] = status?.StatusID;
            values["97"] = status?.Description;
            var priority = store.Priority(ticket.Int("106"));
            values["107"] = priority?.Name;
            values["142"] = priority?.Duration;
            var category = store.Category(ticket.Int("11"));
            values["72"] = category?.Name;
            values["Category Name"] = category?.Name;
            values["164"] = Store.FullPath(store.Categories, category);
            values["34"] = store.Group(ticket.Int("4"))?.Code;
            var requestor = store.Requestor(ticket.Int("8"));
            values["36"] = requestor?.RequestorID;
            values["37"] = requestor?.FirstName;
            values["38"] = requestor?.LastName;
            values["39"] = requestor?.Phone;
            values["114"] = requestor?.Email;
            values["149"] = requestor?.FullName;
            values["49"] = store.Location(ticket.Int("14"))?.Name;
            values["65"] = store.Department(ticket.Int("15"))?.Name;
            var technician = store.Technician(ticket.Int("10"));
            values["67"] = technician?.UserName;
            values["68"] = technician?.FirstName;
            values["69"] = technician?.LastName;
            values["157"] = technician?.FullName;
            var opener = store.Technician(ticket.Text("66") ?? "");
            values["128"] = opener?.FirstName;
            values["129"] = opener?.LastName;
            values["177"] = opener?.FullName;
            var closer = store.Technician(ticket.Text("48") ?? "");
            values["130"] = closer?.FirstName;
            values["131"] = closer?.LastName;
            values["159"] = store.Solution(ticket.Int("158"))?.Summary;
            AddNoteTotals(store, values, 24, ticket.Id, "163", "175");
            var ids = new Dictionary<string, object>();
            for (var i = 1; i <= 8; i++)
            {
                var key = (115 + i).ToString();
                var lookup = store.Lookup(key).FirstOrDefault(l => l.Id == ticket.Int(key));
                values[key] = lookup?.Name;
                ids["CustomLookUpId" + i] = lookup?.Id ?? 0;
            }
            var result = store.FieldObject("24", values);
            foreach (var pair in ids)
            {
                result[pair.Key] = pair.Value;
            }
            return result;
        }

        public static Dictionary<string, object> AssignmentObject(Store store, Record assignment)
        {
            var values = new Dictionary<string, object>(assignment);
            var status = store.Status(assignment.Int("80"));
            values["9"] = status?.State;
            values["81"] = status?.StatusID;
            values["82"] = status?.Description;
            var priority = store.Priority(assignment.Int("113"));
            values["114"] = priority?.Name;
            values["115"] = priority?.Duration;
            var category = store.Category(assignment.Int("15"));
            values["65"] = category?.Name;
            values["150"] = Store.FullPath(store.Categories, category);
            values["35"] = store.Group(assignment.Int("4"))?.Code;
            var requestor = store.Requestor(assignment.Int("12"));
            values["39"] = requestor?.RequestorID;
            values["40"] = requestor?.Phone;
            values["41"] = requestor?.Email;
            values["138"] = requestor?.FullName;
            values["47"] = store.Location(assignment.Int("10"))?.Name;
            values["59"] = store.Department(assignment.Int("11"))?.Name;
            var technician = store.Technician(assignment.Int("14"));
            values["62"] = technician?.FullName;
            values["100"] = technician?.FirstName;
            values["101"] = technician?.LastName;
            values["151"] = technician?.FullName;
            var opener = store.Technician(assignment.Text("61") ?? "");
            values["96"] = opener?.FirstName;
            values["97"] = opener?.LastName;
            values["159"] = opener?.FullName;
            values["145"] = store.Solution(assignment.Int("144"))?.Summary;
            AddNoteTotals(store, values, 27, assignment.Id, "149", null);
            var result = store.FieldObject("27", values);
            for (var i = 1; i <= 8; i++)
            {
                var key = (123 + i).ToString();
                result["LookUp" + i] = store.Lookup(key).FirstOrDefault(l => l.Name == assignment.Text(key))?.Id ?? 0;
            }
            return result;
        }

        private static void AddNoteTotals(Store store, Dictionary<string, object> values, int module, int id, string timeKey, string latestKey)
        {
            var notes = NotesOf(store, module, id);
            values[timeKey] = notes.Count == 0 ? null : Math.Round(notes.Sum(n => n.Duration) / 3600.0, 2);
            if (latestKey != null)
            {
                values[latestKey] = notes.Count == 0 ? null : notes[0].Date;
            }
        }

        public static Dictionary<string, object> TicketNoteObject(Store store, Note note)
        {
            var code = store.ActivityCodes.FirstOrDefault(c => c.Sequence == note.ActivityCode);
            return store.FieldObject("23", new Dictionary<string, object>
            {
                ["1"] = note.Sequence,
                ["2"] = note.Date,
                ["3"] = note.Technician,
                ["5"] = note.Text,
                ["7"] = note.Date,
                ["10"] = note.Duration,
                ["13"] = 1,
                ["14"] = false,
                ["15"] = code?.Code,
                ["16"] = store.Technician(note.Technician)?.FullName ?? note.Technician,
                ["17"] = false,
                ["26"] = store.NoteTypes.FirstOrDefault(t => t.Id == note.NoteType)?.Name,
                ["27"] = note.Private,
                ["30"] = code?.Description,
                ["31"] = note.Duration > 0,
            });
        }

        public static Dictionary<string, object> AssignmentNoteObject(Store store, Note note)
        {
            var code = store.ActivityCodes.FirstOrDefault(c => c.Sequence == note.ActivityCode);
            var author = store.Technician(note.Technician)?.FullName ?? note.Technician;
            return store.FieldObject("26", new Dictionary<string, object>
            {
                ["1"] = note.Sequence,
                ["2"] = note.Date,
                ["3"] = note.Technician,
                ["5"] = note.Text,
                ["9"] = note.Date,
                ["10"] = note.Duration,
                ["13"] = 1,
                ["14"] = false,
                ["15"] = code?.Code,
                ["16"] = author,
                ["17"] = false,
                ["18"] = note.Group,
                ["22"] = store.NoteTypes.FirstOrDefault(t => t.Id == note.NoteType)?.Name,
                ["23"] = note.Private,
                ["24"] = code?.Description,
                ["25"] = note.Duration > 0,
                ["27"] = author, // the note's author, as NoteViewModel shows it
            });
        }

        public static Dictionary<string, object> SolutionObject(Store store, Solution solution)
        {
            return store.FieldObject("74", new Dictionary<string, object>
            {
                ["1"] = solution.Sequence,
                ["2"] = solution.LastModified,
                ["3"] = solution.LastUser,
                ["5"] = solution.Summary,
                ["6"] = solution.Text,
                ["8"] = solution.Topic,
                ["9"] = solution.InActive,
                ["10"] = solution.DisplayInSelfService,
                ["11"] = solution.Rating,
                ["12"] = solution.CommentCount,
                ["13"] = solution.RelevanceCount,
            });
        }

        /// <summary>
        /// A template with its TemplateData XML as TemplatePickerPage parses it: one RowData per
        /// row, a row that refers to another record (fkvalue) carrying that record's name.
        /// </summary>
        private static Dictionary<string, object> TemplateObject(Store store, Template template)
        {
            var module = template.Module.ToString();
            var data = new XElement("TemplateData", template.Rows.Select(row =>
            {
                var key = row.Sequence.ToString();
                var reference = TemplateReference(store, key, row.FkValue);
                return new XElement("RowData",
                    new XElement("sequence", row.Sequence),
                    new XElement("datatype", store.TypeOf(module, key)),
                    new XElement("fkcolumn", reference.Column),
                    new XElement("fkvalue", row.FkValue),
                    new XElement("fieldname", store.LabelOf(module, key)),
                    new XElement("value", row.FkValue == 0 ? row.Value : reference.Name));
            }));
            return store.FieldObject("Template", new Dictionary<string, object>
            {
                ["1"] = template.Sequence,
                ["3"] = template.Name,
                ["4"] = template.Description,
                ["6"] = data.ToString(SaveOptions.DisableFormatting),
                ["12"] = template.UsedInSelfService,
            });
        }

        private static (int Column, string Name) TemplateReference(Store store, string key, int id)
        {
            return key switch
            {
                "107" => (106, store.Priority(id)?.Name),
                "34" => (4, store.Group(id)?.Code),
                "149" => (8, store.Requestor(id)?.FullName),
                "49" => (14, store.Location(id)?.Name),
                "65" => (15, store.Department(id)?.Name),
                "96" => (95, store.Status(id)?.StatusID),
                "72" => (11, store.Category(id)?.Name),
                "67" => (10, store.Technician(id)?.FullName),
                _ => (0, null),
            };
        }
    }
}
