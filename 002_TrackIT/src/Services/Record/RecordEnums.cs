namespace TrackIT.Services.Record
{
    /// <summary>
    /// Module ids of the records that are locked for editing; tickets and assignments use their
    /// module ids as assets do (RecordFieldEnum.Asset, 139).
    /// </summary>
    public enum RecordSequeceEnum
    {
        ST00000B = 24,
        ST000019 = 27
    }

    public enum RecordFieldEnum
    {
        Asset = 139
    }

    /// <summary>
    /// What RecordService.RecordLock reports: None when the lock was taken, NoPermission for
    /// WebApi.Record.003, AlreadyLocked for WebApi.Record.004.
    /// </summary>
    public enum RecordMessageType
    {
        None = 0,
        NoPermission = 1,
        AlreadyLocked = 2
    }

    /// <summary>
    /// The ticket and assignment screens' names for the RecordMessageType values they compare
    /// with: IsLock asks whether to edit anyway, IsNotExist makes the screen read-only.
    /// </summary>
    public enum RecordLock
    {
        IsNotExist = (int)RecordMessageType.NoPermission,
        IsLock = (int)RecordMessageType.AlreadyLocked
    }

    /// <summary>
    /// The asset screen's names for the same RecordMessageType values.
    /// </summary>
    public enum RecordStatusEnum
    {
        LockByAnotherUserIsPreventing = (int)RecordMessageType.NoPermission,
        RecordLockByThisUserAlreadySet = (int)RecordMessageType.AlreadyLocked
    }
}
