namespace FlagHolder
{
    /// <summary>
    /// The speech engine's switches.
    /// </summary>
    class Options
    {
        /// <summary>
        /// When set, SelectVoice takes the first voice of a fixed query instead of the name.
        /// </summary>
        public static bool UseFixedVoiceQuery = false;
    }
}
