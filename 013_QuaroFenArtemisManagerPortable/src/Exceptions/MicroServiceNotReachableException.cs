/*
 * Marker exception without message or data; ErrorUtils supplies its description.
 */
namespace QuaroFen.ArtemisManager.Portable.Exceptions
{
	public class MicroServiceNotReachableException : System.Exception
    {
		public MicroServiceNotReachableException () { }
    }
}
