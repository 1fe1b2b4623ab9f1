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
        StatusUnknown,
        // No answer to the descriptor request, and the model cannot be configured remotely.
        DeviceOutdated
    }
}
