/*
 * Parameterless marker exception; ErrorUtils.GetDescription gives its user-facing text.
 */
namespace QuaroFen.ArtemisManager.Portable.Exceptions
{
    public class NetworkNotAvailableException : System.Exception
    {
    	public NetworkNotAvailableException () { }
    }
}
