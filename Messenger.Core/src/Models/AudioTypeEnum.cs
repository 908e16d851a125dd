namespace Messenger.Models
{
    /// <summary>
    /// Kind of audio; Message comes first because a missing setting defaults to it.
    /// </summary>
    public enum AudioTypeEnum
    {
        Message,
        Bible,
        Radio,
        WebStreaming
    }
}
