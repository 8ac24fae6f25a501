/*
 * Card priority selector stored as a uint; 0 means no priority.
 */
namespace QuaroFen.ArtemisManager
{
    public enum Priority : uint
    {
        NoPriority = 0,
        SeosPriority = 1,
        UIDPriority = 2,
    }
}
