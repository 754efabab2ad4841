/*
 * Callback signature that takes the LogForm the notification concerns.
 */
namespace GoogleVoice
{
    public delegate void LogFormEventNotifierDelegate(LogForm logForm);
}
