namespace IXVEVO.TouchpointAnalyticsClient.Commons
{
    /// <summary>
    /// The event IDs written to the Windows event log.
    /// </summary>
    public enum WindowsEventCodes
    {
        WmiProviderGraphicsError = 1,
        WmiProviderGraphicsExecuted,
        WmiAeroEnabledError,
        WmiParseGraphic,
        WmiIterateGraphicError
    }
}
