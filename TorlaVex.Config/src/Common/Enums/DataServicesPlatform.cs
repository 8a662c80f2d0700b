namespace TorlaVex.Common.Enums
{
    /// <summary>
    /// The channel a build is published on. No member is at 0, so an unset group is the default channel.
    /// </summary>
    public enum DataServicesPlatform
    {
        B360 = 1,

        BZ = 2,

        SemQh360Waibao = 3,

        SemBaidu = 4,
    }
}
