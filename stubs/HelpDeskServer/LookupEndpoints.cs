// Stands in for the help-desk server's web API: field values (lookups), one record by module,
// the category and asset-type trees, technicians by group, the priority hierarchy and record
// locks.
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Routing;

namespace HelpDeskServer
{
    public static class LookupEndpoints
    {
        /// <summary>
        /// Which list a module's field takes its values from (/values/{module}/{field}/...).
        /// </summary>
        private static readonly Dictionary<string, string> Lists = TicketEndpoints.Spec(
            "group:24/4,27/4,139/5",
            "requestor:24/8,27/12,139/31",
            "technician:24/10,27/14",
            "category:24/11,27/15",
            "status:24/95,27/80",
            "priority:24/106,27/113",
            "location:24/14,27/10,139/32",
            "department:24/15,27/11,139/33",
            "lookup:24/116,24/117,24/118,24/119,24/120,24/121,24/122,24/123,27/124,27/125,27/126,27/127,27/128,27/129,27/130,27/131",
            "notetype:23/26,26/22",
            "activity:23/11,26/15");

        public static void Map(RouteGroupBuilder api)
        {
            api.MapGet("/values/{module:int}/{field:int}/{orderBy:int}/{size:int}/{page:int}", (int module, int field, int orderBy, int size, int page, Store store) =>
            {
                if (!Lists.TryGetValue($"{module}/{field}", out var kind))
                {
                    return Api.Error($"Field {field} of module {module} has no values.", "WebApi.Base.003");
                }
                var items = Items(store, kind, field.ToString(), orderBy);
                // Custom lookups, note types and activity codes come as a bare array, the other
                // lists as a page with the total (HelpDeskService.GetFieldSequences and
                // GetNoteSequence read them so).
                if (kind == "lookup" || kind == "notetype" || kind == "activity")
                {
                    return Results.Json(Store.Page(items, size, page));
                }
                return Results.Json(new { count = items.Count, Results = Store.Page(items, size, page) });
            });
            api.MapGet("/values/{module:int}/{id:int}/{fields}/GetRecord", (int module, int id, Store store) =>
            {
                // Module 10 is ModuleSequeceEnum.Requestor, the only record the client fetches.
                var requestor = module == 10 ? store.Requestor(id) : null;
                return requestor == null
                    ? TicketEndpoints.Missing(module == 10 ? "Requestor" : $"Record of module {module}", id)
                    : Results.Json(new { Record = RequestorItem(store, requestor) });
            });
            api.MapGet("/Categories/{parent:int}/{size:int}/{page:int}", (int parent, int size, int page, Store store) =>
            {
                var children = Children(store.Categories, parent);
                return Results.Json(new
                {
                    Count = children.Count,
                    Categories = Store.Page(children, size, page).Select(c => new
                    {
                        Code = (object)null,
                        Description = c.Name,
                        FullPath = Store.FullPath(store.Categories, c),
                        Children = Children(store.Categories, c.Id).Count,
                        Parent = c.Parent ?? 0,
                        InActive = 0,
                        IsSystem = false,
                        c.Id,
                        Sequence = c.Id,
                        LastModified = DateTime.UtcNow.Date,
                        LastUser = "admin",
                        CategoryName = c.Name,
                        RequireFollowUp = 0,
                        c.Seq_Priority,
                        Priority = store.Priority(c.Seq_Priority)?.Name,
                        DisplayInSelfService = 1,
                    }),
                });
            });
            api.MapGet("/AssetTypes/{parent:int}/{size:int}/{page:int}", (int parent, int size, int page, Store store) =>
            {
                var children = Children(store.AssetTypes, parent);
                return Results.Json(new
                {
                    Count = children.Count,
                    AssetTypes = Store.Page(children, size, page).Select(t => new
                    {
                        LastModified = DateTime.UtcNow.Date,
                        Seq_Group = 0,
                        Type = t.Name,
                        Seq_Parent = t.Parent,
                        InActive = 0,
                        Children = Children(store.AssetTypes, t.Id).Count,
                        IsSystem = false,
                        t.Id,
                    }),
                });
            });
            api.MapGet("/groups/{group:int}/technicians", (int group, Store store) =>
                store.Group(group) == null ? TicketEndpoints.Missing("Group", group) : Results.Json(Members(store, group)));
            api.MapGet("/groups/{group:int}/technicians/{size:int}/{page:int}", (int group, int size, int page, Store store) =>
            {
                var members = Members(store, group);
                return store.Group(group) == null
                    ? TicketEndpoints.Missing("Group", group)
                    : Results.Json(new { count = members.Count, Results = Store.Page(members, size, page) });
            });
            api.MapPost("/priorityheirarchy", async (HttpContext http, Store store) =>
            {
                var body = await Api.Body(http.Request);
                var priority = 0;
                foreach (var level in store.Options.PriorityHierarchy)
                {
                    priority = level switch
                    {
                        "Category" => store.Category(Api.Number(body["categoryId"]))?.Seq_Priority,
                        "Requestor" => store.Requestor(Api.Number(body["requestorId"]))?.Seq_Priority,
                        "Location" => store.Location(Api.Number(body["locationId"]))?.Seq_Priority,
                        "Department" => store.Department(Api.Number(body["departmentId"]))?.Seq_Priority,
                        _ => null,
                    } ?? 0;
                    if (priority != 0)
                    {
                        break;
                    }
                }
                return Results.Json(new { Priorityhierarchy = new { Seq_Priority = priority, Priority = store.Priority(priority)?.Name ?? "" } });
            });
            api.MapGet("/records/{module:int}/{sequence:int}/lock", (int module, int sequence, HttpContext http, Store store) => Lock(http, store, module, sequence));
            api.MapGet("/records/{module:int}/{sequence:int}/unlock", (int module, int sequence, HttpContext http, Store store) =>
            {
                var user = Api.SessionOf(http).UserName;
                var held = store.Locks.FirstOrDefault(l => l.Module == module && l.Sequence == sequence);
                if (held != null && held.UserName != user)
                {
                    return Api.Error($"The record is locked by {store.Technician(held.UserName)?.FullName}.", "WebApi.Record.003");
                }
                store.Locks.Remove(held);
                return Results.Json("Record unlocked.");
            });
        }

        /// <summary>
        /// Locks a record for editing. A record locked by another user, or one that does not
        /// exist, is refused with WebApi.Record.003, which RecordService.RecordLock turns into
        /// RecordMessageType.NoPermission: the client's RecordLock.IsNotExist and
        /// RecordStatusEnum.LockByAnotherUserIsPreventing (read-only, with this message). A
        /// record this user has already locked answers WebApi.Record.004, AlreadyLocked: the
        /// client's RecordLock.IsLock and RecordStatusEnum.RecordLockByThisUserAlreadySet (asks
        /// whether to go on editing). Tickets, assignments and assets (24, 27, 139) must exist;
        /// other module numbers lock by number alone.
        /// </summary>
        private static IResult Lock(HttpContext http, Store store, int module, int sequence)
        {
            var user = Api.SessionOf(http).UserName;
            var exists = module switch
            {
                24 => store.Ticket(sequence) != null,
                27 => store.Assignment(sequence) != null,
                139 => store.Asset(sequence) != null,
                _ => true,
            };
            if (!exists)
            {
                return Api.Error($"Record {sequence} does not exist.", "WebApi.Record.003");
            }
            var held = store.Locks.FirstOrDefault(l => l.Module == module && l.Sequence == sequence);
            if (held != null && held.UserName != user)
            {
                return Api.Error($"This record is being edited by {store.Technician(held.UserName)?.FullName}. It can be opened read-only.", "WebApi.Record.003");
            }
            if (held != null)
            {
                return Api.Error("You already have this record open for editing. Do you want to go on editing it here?", "WebApi.Record.004");
            }
            store.Locks.Add(new RecordLock { Module = module, Sequence = sequence, UserName = user });
            return Results.Json("Record locked.");
        }

        private static List<TreeItem> Children(List<TreeItem> tree, int parent)
        {
            return tree.Where(t => (t.Parent ?? 0) == parent).OrderBy(t => t.Name).ToList();
        }

        private static List<Dictionary<string, object>> Members(Store store, int group)
        {
            return store.Technicians.Where(t => t.Groups.Contains(group)).OrderBy(t => t.FullName).Select(TechnicianItem).ToList();
        }

        /// <summary>
        /// The values of one list, as the CustomLookup, Status, Priority, Requestor, Fields,
        /// AssignedTechnician, NoteType and ActivityCode models read them; ordered by sequence
        /// (order 1) or else by name.
        /// </summary>
        private static List<Dictionary<string, object>> Items(Store store, string kind, string field, int orderBy)
        {
            IEnumerable<(int Sequence, string Name, Dictionary<string, object> Item)> items = kind switch
            {
                "group" => store.Groups.Select(g => (g.Sequence, g.Code, new Dictionary<string, object> { ["Sequence"] = g.Sequence, ["Code"] = g.Code })),
                "requestor" => store.Requestors.Select(r => (r.Sequence, r.FullName, RequestorItem(store, r))),
                "technician" => store.Technicians.Select(t => (t.Sequence, t.FullName, TechnicianItem(t))),
                "category" => store.Categories.Select(c => (c.Id, c.Name, new Dictionary<string, object> { ["Id"] = c.Id, ["Sequence"] = c.Id, ["Description"] = c.Name, ["Name"] = c.Name })),
                "status" => store.Statuses.Select(s => (s.Sequence, s.StatusID, new Dictionary<string, object>
                {
                    ["Sequence"] = s.Sequence,
                    ["StatusID"] = s.StatusID,
                    ["StatusDescription"] = s.Description,
                    ["State"] = s.State,
                    ["DefaultStatus"] = s.DefaultStatus,
                    ["InActive"] = 0,
                    ["StopTheClock"] = 0,
                    ["LastModified"] = DateTime.UtcNow.Date,
                    ["LastUser"] = "admin",
                })),
                "priority" => store.Priorities.Select(p => (p.Sequence, p.Name, new Dictionary<string, object> { ["Sequence"] = p.Sequence, ["PriorityId"] = p.Name, ["Description"] = p.Description, ["Duration"] = p.Duration })),
                "location" => store.Locations.Select(l => (l.Sequence, l.Name, new Dictionary<string, object> { ["Sequence"] = l.Sequence, ["LocationName"] = l.Name, ["Seq_Priority"] = l.Seq_Priority })),
                "department" => store.Departments.Select(d => (d.Sequence, d.Name, new Dictionary<string, object>
                {
                    ["Sequence"] = d.Sequence,
                    ["DepartmentName"] = d.Name,
                    ["Seq_Location"] = d.Seq_Location,
                    ["Location"] = store.Location(d.Seq_Location)?.Name,
                    ["Seq_Priority"] = d.Seq_Priority,
                })),
                "lookup" => store.Lookup(field).Select(l => (l.Id, l.Name, new Dictionary<string, object> { ["Id"] = l.Id, ["Name"] = l.Name, ["IsDefault"] = l.IsDefault })),
                "notetype" => store.NoteTypes.Select(n => (n.Id, n.Name, new Dictionary<string, object> { ["Id"] = n.Id, ["Name"] = n.Name })),
                _ => store.ActivityCodes.Select(a => (a.Sequence, a.Description, new Dictionary<string, object> { ["Sequence"] = a.Sequence, ["IsSystem"] = a.IsSystem, ["Code"] = a.Code, ["Description"] = a.Description })),
            };
            var ordered = orderBy == 1 ? items.OrderBy(i => i.Sequence) : items.OrderBy(i => i.Name, StringComparer.OrdinalIgnoreCase);
            return ordered.Select(i => i.Item).ToList();
        }

        private static Dictionary<string, object> TechnicianItem(Technician t)
        {
            return new Dictionary<string, object>
            {
                ["Sequence"] = t.Sequence,
                ["LoginID"] = t.UserName,
                ["FullName"] = t.FullName,
                ["Full Name"] = t.FullName,
                ["EMailAddress"] = t.Email,
                ["Phone"] = t.Phone,
                ["Available"] = t.Available,
                ["Reason"] = t.Reason,
            };
        }

        /// <summary>
        /// A requestor as the Requestor model (e-mail under "EMail Address") and the CustomLookup
        /// model (e-mail under "EMailAddress") read it.
        /// </summary>
        private static Dictionary<string, object> RequestorItem(Store store, Requestor r)
        {
            return new Dictionary<string, object>
            {
                ["Sequence"] = r.Sequence,
                ["RequestorID"] = r.RequestorID,
                ["FirstName"] = r.FirstName,
                ["LastName"] = r.LastName,
                ["FullName"] = r.FullName,
                ["Phone"] = r.Phone,
                ["EMail Address"] = r.Email,
                ["EMailAddress"] = r.Email,
                ["Seq_Location"] = r.Seq_Location,
                ["Location"] = store.Location(r.Seq_Location)?.Name,
                ["Seq_Department"] = r.Seq_Department,
                ["Department"] = store.Department(r.Seq_Department)?.Name,
                ["Seq_Priority"] = r.Seq_Priority,
                ["Priority"] = store.Priority(r.Seq_Priority)?.Name,
                ["InActive"] = false,
            };
        }
    }
}
