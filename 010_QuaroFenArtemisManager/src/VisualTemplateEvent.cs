/*
 * Holds one visual template step: option, LED color, beeper state and sleep in milliseconds.
 */
namespace QuaroFen.ArtemisManager
{
    public class VisualTemplateEvent
    {
        public VisualOptionType Option { get; set; }
        public LedColor LedColor { get; set; }
        public bool BeeperOn { get; set; }
        public int SleepTimeInMs { get; set; }
    }
}
