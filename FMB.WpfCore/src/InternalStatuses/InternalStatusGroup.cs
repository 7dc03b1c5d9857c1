namespace FMB.WpfCore.InternalStatuses
{
    /// <summary>
    /// The group of the status screen a status is shown in.
    /// </summary>
    public enum InternalStatusGroup
    {
        DeviceInfo,
        Location,
        GnssStatus,
        SatellitesInUse,
        SatellitesVisible,
        GsmStatus,
        GprsTraffic,
        SmsCount,
        Records,
        Sockets,
        IoInfo,
        ExternalIoInfo,
        ObdLvcanInfo
    }
}
