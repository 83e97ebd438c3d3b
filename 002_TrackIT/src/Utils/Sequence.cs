namespace TrackIT.Utils
{
    /// <summary>
    /// Values are numeric module sequence ids sent to the help desk server, so renumbering a member
    /// changes which module is requested.
    /// </summary>
    public enum ModuleSequeceEnum
    {
        /// <summary>
        /// Ticket and Assignment share their numbers with Module, so the two enums must be
        /// changed together.
        /// </summary>
        Ticket = 24,
        Note = 23,
        Assignment = 27,
        AssignmentNote = 26,
        Asset = 139,
        Requestor = 10
    }
    /// <summary>
    /// Field ids are only meaningful together with a module; the same field name has a different
    /// number in each of the field enums below.
    /// </summary>
    public enum FieldSequeceEnum
    {
        Group = 4,
        Requestors = 8,
        AssignedTechnician = 10,
        Category = 11,
        Status = 95,
        Location = 14,
        Department = 15,
        Priorities = 106,
        CustomLookup1 = 116,
        CustomLookup2 = 117,
        CustomLookup3 = 118,
        CustomLookup4 = 119,
        CustomLookup5 = 120,
        CustomLookup6 = 121,
        CustomLookup7 = 122,
        CustomLookup8 = 123,
        Template = 145,
        AssetName = 168,
        /// <summary>
        /// Template row numbers of ticket fields, as CreateTicketPageViewModel.ApplyTemplateData
        /// reads them. No code gives the callback number's row; 150 is chosen here, so the
        /// server's templates must use it.
        /// </summary>
        Ticket_Location = 49,
        Ticket_Department = 65,
        Ticket_Priority = 107,
        Ticket_Requestor = 149,
        Ticket_CallbackNumber = 150
    }
    /// <summary>
    /// Asset field ids differ from the ticket ids in FieldSequeceEnum, so use this enum only with
    /// asset lookups.
    /// </summary>
    public enum AssetFieldSequeceEnum
    {
        Requestors = 31,
        Location = 32,
        Department = 33,
        Group = 5
    }
    /// <summary>
    /// These ids apply to assignment fields and differ from the ticket ids for the same names.
    /// </summary>
    public enum AssignmentFieldSequeceEnum
    {
        Group = 4,
        Requestors = 12,
        AssignedTechnician = 14,
        Category = 15,
        Status = 80,
        Priorities = 113,
        NoteType = 26,
        Location = 10,
        Department = 11,
        CustomLookup1 = 124,
        CustomLookup2 = 125,
        CustomLookup3 = 126,
        CustomLookup4 = 127,
        CustomLookup5 = 128,
        CustomLookup6 = 129,
        CustomLookup7 = 130,
        CustomLookup8 = 131
    }
    public enum NoteFieldSequeceEnum
    {
        ActivityCode = 11,
        AssignmentNoteType = 22,
        AssignmentActivityCode = 15,
        NoteType = 26
    }
    /// <summary>
    /// ActivityCodeDescription and CategoryName both equal 9, so converting 9 back to a name can
    /// give either member.
    /// </summary>
    public enum OrderBySequenceEnum
    {
        ActivityCodeDescription = 9,
        TicketAssetName = 7,
        CategoryName = 9,
        PriorityName = 12,
        StatusName = 5,
        AssignedToTechnicianFullName = 19,
        GroupCode = 4,
        RequestorFullName = 79,
        OrderByDefaultSequence = 1,
        /// <summary>
        /// No code gives this number; 20 is chosen here, so the server's technician lookup must
        /// accept it.
        /// </summary>
        LoginOrder = 20
    }

    public enum UserType
    {
        Tech,
        Self
    }

    public enum RoleTemplate
    {
        TechnicalRoleTemplate,
        TechnicalRoleSelectedTemplate,
        SelfRoleTemplate,
        SelfRoleSeletedTemplate
    }
}
