/*
 * Marker exception with no message or data, told apart only by its type.
 */
namespace QuaroFen.ArtemisManager.Portable.Exceptions
{
	public class BackendNotReachableException : System.Exception
    {
		public BackendNotReachableException () { }
    }
}
