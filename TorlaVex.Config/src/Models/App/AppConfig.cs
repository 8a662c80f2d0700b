namespace Torlavex.Models.App
{
    /// <summary>
    /// Set by the program at its start, before AccountConfig is first read.
    /// </summary>
    public static class AppConfig
    {
        /// <summary>
        /// The channel number, a DataServicesPlatform value; 0 leaves the default channel.
        /// </summary>
        public static int Group { get; set; }
    }
}
