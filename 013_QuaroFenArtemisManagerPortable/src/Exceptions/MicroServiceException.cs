/*
 * Exception that carries a MicroServiceStatus. The status is set once in the constructor and
 * exposed read-only through Status.
 */
namespace QuaroFen.ArtemisManager.Portable.Exceptions
{
	public class MicroServiceException : System.Exception
	{
		private MicroServiceStatus status;

		public MicroServiceException(MicroServiceStatus status)
		{
			this.status = status;
		}

		public MicroServiceStatus Status
		{
			get { return status;  }
		}
	}
}
