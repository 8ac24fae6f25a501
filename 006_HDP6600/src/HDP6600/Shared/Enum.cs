/*
 * Each of the six enums declares only None = 0. That is also the value any field of these types
 * holds before it is set.
 */
namespace HDP6600.Shared
{
    // RipCardType
    public enum RipCardType
    {
        None = 0,
    }

    // RipForms
    public enum RipForms
    {
        None = 0,
    }

    // RipLaminateName
    public enum RipLaminateName
    {
        None = 0,
    }

    // RipPanelColor
    public enum RipPanelColor
    {
        None = 0,
    }

    // RipPanelComposition
    public enum RipPanelComposition
    {
        None = 0,
    }

    // RipPanelOption
    public enum RipPanelOption
    {
        None = 0,
    }
}
