using QuaroFen.ArtemisManager.Models;

namespace QuaroFen.ArtemisManager.Portable.Interfaces;

/// <summary>
/// Turns a work order string into a hardware SKU model.
/// </summary>
public interface IHardwareIdentificationParser
{
    /// <summary>
    /// Parse a Signo work order string.
    /// </summary>
    SignoHardwareSkew ParseWorkOrder(string WorkOrderString);
}
