namespace TrackIT.Helpers
{
    /// <summary>
    /// Module ids of the permission rows that PermissionDBHelper.GetPermission reads. The ticket
    /// detail page passes them without a cast, so they are int constants.
    /// </summary>
    public static class PermissionId
    {
        public const int TicketNotesView = 23;
        public const int TicketModify = 24;
        public const int AssignmentsView = 27;
        public const int SolutionView = 74;
        /// <summary>
        /// No code gives these three; the numbers are chosen here, so the server's permission list
        /// must hold them.
        /// </summary>
        public const int TicketAttachmentView = 25;
        public const int PurchaseOrderView = 30;
        public const int ChangeRequestView = 31;
    }

    /// <summary>
    /// The assignment detail page's names for permission module ids.
    /// </summary>
    public enum PermissionFeatures
    {
        HelpDesk_Tickets = 24,
        Assignment_Notes = 26,
        Assignments = 27,
        Solutions = 74,
        /// <summary>
        /// No code gives this number; 28 is chosen here, so the server's permission list must
        /// hold it.
        /// </summary>
        Assignment_Attachments = 28
    }
}
