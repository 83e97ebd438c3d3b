/*
 * Creates notes on tickets and on assignments by posting the same five note fields through the
 * injected IRequestService to URLs built by URLManager.Instance. Both methods log start and end
 * around the call, trace the new note's sequence on success, and throw CustomException with the
 * response's Message when the status is not successful.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using TrackIT.DependencyServices;
using TrackIT.Helpers;
using TrackIT.Models;
using TrackIT.Services.Request;
using TrackIT.Validation;
using Xamarin.Forms;

namespace TrackIT.Services.Note
{
    public class NoteService : INoteService
    {
        private readonly IRequestService _requestService;
        public NoteService(IRequestService requestService)
        {
            _requestService = requestService;
        }
		/// <summary>
		/// Posts to the note URL built from ticketId and returns the whole TicketNote root parsed
		/// from the response.
		/// </summary>
		public TicketNote CreateNote(Models.Note tNote, int ticketId)
		{
			try
			{
				logger.LogStart("CreateNote", nameof(NoteService));
				TicketNote note = new TicketNote();
				// Keys are sent exactly as written, spaces included, and match the note block
				// CreateTicket nests under OptionalParams.
				var parameters = new Dictionary<string, object>()
					{
						{"Note Type", tNote.Type },
						{"Activity Code", tNote.ActionCode },
						{"Note", tNote.Text },
						{"Duration", tNote.DurationTime },
						{"Private", tNote.IsPrivate }
					};
				var response = _requestService.HttpRequestPostAsync<TicketNote>(parameters, URLManager.Instance.ADDTICKETNOTE(ticketId));
				if (response.httpResponseMessage.IsSuccessStatusCode)
				{
					note = Newtonsoft.Json.JsonConvert.DeserializeObject<TicketNote>(response.httpResponseMessage.Content.ReadAsStringAsync().Result);
					logger.Trace("Ticket Note created with ID:" + note?.Note?.Sequence?.Value, nameof(CreateNote), nameof(NoteService));
				}
				else
					throw new CustomException(response.Message);
				return note;
			}
			finally
			{
				logger.LogEnd(nameof(CreateNote), nameof(NoteService));
			}
		}
		/// <summary>
		/// Posts to the note URL built from assignmentId and returns only the Note property of the
		/// parsed RootAssignmentNote.
		/// </summary>
		public AssignmentNote CreateAssignmentNote(Models.Note aNote, int assignmentId)
		{
			try
			{
				logger.LogStart("CreateAssignmentNote", nameof(NoteService));
				RootAssignmentNote note = new RootAssignmentNote();
				var parameters = new Dictionary<string, object>()
					{
						{"Note Type", aNote.Type },
						{"Activity Code", aNote.ActionCode },
						{"Note", aNote.Text },
						{"Duration", aNote.DurationTime },
						{"Private", aNote.IsPrivate }
					};
				var response = _requestService.HttpRequestPostAsync<RootAssignmentNote>(parameters, URLManager.Instance.ADDASSIGNMENTTNOTE(assignmentId));
				if (response.httpResponseMessage.IsSuccessStatusCode)
				{
					note = Newtonsoft.Json.JsonConvert.DeserializeObject<RootAssignmentNote>(response.httpResponseMessage.Content.ReadAsStringAsync().Result);
					logger.Trace("Assignment Note Created with ID:" + note?.AssignmentNote?.Sequence?.Value, nameof(CreateAssignmentNote), nameof(NoteService));
				}
				else
					throw new CustomException(response.Message);
				return note.Note;
			}
			finally
			{
				logger.LogEnd(nameof(CreateAssignmentNote), nameof(NoteService));
			}
		}
		/// <summary>
		/// Resolved once for the type and shared by both methods for their start, trace and end
		/// entries.
		/// </summary>
		private static ILogger logger = DependencyService.Get<ILogManager>().GetLog();
	}
}
