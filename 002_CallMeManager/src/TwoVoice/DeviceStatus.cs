namespace CallMeManager.TwoVoice
{
    /// <summary>
    /// Connection and alignment state of a device.
    /// </summary>
    public enum DeviceStatus
    {
        DeviceOfflineConfigureWithCallMeSet,
        DeviceOfflineConfigureEmbedded,
        DeviceOnlineAndAligned,
        DeviceOnlineAndNotAligned,
        DeviceOnline,
        DeviceBusy,
        StatusUnknown
    }
}
