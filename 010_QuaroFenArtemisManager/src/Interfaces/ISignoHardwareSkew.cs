namespace QuaroFen.ArtemisManager.Interfaces
{
    /// <summary>
    /// The hardware description of a Signo reader read from its work order.
    /// </summary>
    public interface ISignoHardwareSkew
    {
    }
}
