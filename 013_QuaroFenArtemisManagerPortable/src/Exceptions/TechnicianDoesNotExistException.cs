/*
 * Marker exception with no payload, recognised purely by its type.
 */
namespace QuaroFen.ArtemisManager.Portable.Exceptions
{
	public class TechnicianDoesNotExistException: System.Exception
    {
		public TechnicianDoesNotExistException () { }
    }
}
