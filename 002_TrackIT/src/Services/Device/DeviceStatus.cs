namespace TrackIT.Services.Device
{
    /// <summary>
    /// Values of DeviceInfo.RegistrationStatus. The server answers 2 for a registered device; 0
    /// is left when the status is unknown.
    /// </summary>
    public enum RegistrationStatus
    {
        Registered = 2
    }

    public enum DeviceStatusEnum
    {
        UnRegistered = 1
    }
}
