namespace IXVEVO.TouchpointAnalyticsClient.Commons.Interfaces
{
    /// <summary>
    /// A record whose ID stays the same from run to run, so a new read can be matched to the stored one.
    /// </summary>
    public interface IDetectable
    {
        string ID { get; }
    }
}
