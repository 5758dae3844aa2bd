/*
 * Declares the speaker's playback states and which window kind, if any, is reading.
 */
namespace NewToolBar
{
    public enum SpeakState
    {
        S_READING,
        S_READY,
        S_STOP,
        S_PAUSE,
        S_COMPLETY
    }
    public enum olReadState
    {
        IsNotReading,
        ExplorerReading,
        InspectorReading
    }
}
