// Stands in for the help-desk server's web API: the saved views of the ticket list, their pages
// of rows, and the search over tickets, assignments and solutions.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Routing;

namespace HelpDeskServer
{
    public static class ViewEndpoints
    {
        public static void Map(RouteGroupBuilder api)
        {
            api.MapGet("/technicians/{workspace}/views", (string workspace, HttpContext http, Store store) => Results.Json(new
            {
                SystemViews = store.Views.Where(v => string.Equals(v.Workspace, workspace, StringComparison.OrdinalIgnoreCase)).Select(v => new
                {
                    v.Name,
                    v.Title,
                    Key = v.Name,
                    Count = Rows(http, store, v).Count,
                    IsMultiModQry = false,
                    PageNumber = 0,
                }),
            }));
            api.MapPost("/grid/Views/GetData", async (HttpContext http, Store store) =>
            {
                var body = await Api.Body(http.Request);
                var view = store.Views.FirstOrDefault(v => v.Name == body["gridViewName"]?.ToString());
                if (view == null)
                {
                    return Api.Error($"There is no view named {body["gridViewName"]}.", "WebApi.View.002");
                }
                var rows = Rows(http, store, view);
                var page = Store.Page(rows, Api.Number(body["pageSize"]), Api.Number(body["pageNumber"]));
                return Results.Json(new
                {
                    count = rows.Count,
                    rows = page.Select(r => view.Module == 24 ? TicketEndpoints.TicketObject(store, r) : TicketEndpoints.AssignmentObject(store, r)),
                });
            });
            api.MapPost("/searches", async (HttpContext http, Store store) => Search(store, await Api.Body(http.Request)));
        }

        /// <summary>
        /// The rows of a view for the signed-in technician, newest first. Filters: all, open,
        /// closed, mine (open and assigned to me), mygroups (open and in one of my groups).
        /// </summary>
        private static List<Record> Rows(HttpContext http, Store store, SystemView view)
        {
            var user = Api.UserOf(http);
            var records = view.Module == 24 ? store.Tickets : store.Assignments;
            var statusKey = view.Module == 24 ? "95" : "80";
            var technicianKey = view.Module == 24 ? "10" : "14";
            bool Open(Record r) => store.Status(r.Int(statusKey))?.State != "C";
            return records.Where(r => view.Filter switch
            {
                "open" => Open(r),
                "closed" => !Open(r),
                "mine" => Open(r) && r.Int(technicianKey) == user.Sequence,
                "mygroups" => Open(r) && user.Groups.Contains(r.Int("4")),
                _ => true,
            }).OrderByDescending(r => r.Id).ToList();
        }

        /// <summary>
        /// The search of SearchService: every word of the term (mode 0) or any word (mode 1) in a
        /// record's text, a page of the matches with only the result fields asked for, texts cut
        /// to maxContentLength.
        /// </summary>
        private static IResult Search(Store store, JsonObject body)
        {
            var module = Api.Number(body["moduleId"]);
            var words = (body["term"]?.ToString() ?? "").Split(' ', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries)
                .Select(w => w.Trim('"')).Where(w => w.Length > 0).ToList();
            if (words.Count == 0)
            {
                return Api.Error("The search term is empty.", "WebApi.Search.001");
            }
            IEnumerable<(string Text, Func<Dictionary<string, object>> Render)> candidates = module switch
            {
                24 => store.Tickets.OrderByDescending(t => t.Id).Select(t => (t.Id + " " + t.Text("22") + " " + t.Text("7"), (Func<Dictionary<string, object>>)(() => TicketEndpoints.TicketObject(store, t)))),
                27 => store.Assignments.OrderByDescending(a => a.Id).Select(a => (a.Id + " " + a.Text("18") + " " + a.Text("7"), (Func<Dictionary<string, object>>)(() => TicketEndpoints.AssignmentObject(store, a)))),
                74 => store.Solutions.Where(s => !s.InActive).OrderByDescending(s => s.Sequence).Select(s => (s.Sequence + " " + s.Summary + " " + s.Text + " " + s.Topic, (Func<Dictionary<string, object>>)(() => TicketEndpoints.SolutionObject(store, s)))),
                _ => null,
            };
            if (candidates == null)
            {
                return Api.Error($"Module {module} cannot be searched.", "WebApi.Search.002");
            }
            var any = Api.Number(body["mode"]) == 1;
            bool Has(string text, string word) => text.Contains(word, StringComparison.OrdinalIgnoreCase);
            var matches = candidates.Where(c => any ? words.Any(w => Has(c.Text, w)) : words.All(w => Has(c.Text, w))).ToList();
            var fields = (body["resultFields"] as JsonArray)?.Select(f => f?.ToString()).ToHashSet() ?? new HashSet<string>();
            var length = Api.Number(body["maxContentLength"]);
            var page = Store.Page(matches, Api.Number(body["pageSize"]), Api.Number(body["pageNumber"])).Select(c =>
            {
                var result = c.Render();
                foreach (var key in result.Keys.ToList())
                {
                    if (fields.Count > 0 && !fields.Contains(key))
                    {
                        result.Remove(key);
                    }
                    else if (length > 0 && result[key] is FieldValue { Value: string text } field && text.Length > length)
                    {
                        field.Value = text.Substring(0, length);
                    }
                }
                return result;
            });
            return Results.Json(new { Count = matches.Count, ModuleId = module, Result = page.ToList() });
        }
    }
}
