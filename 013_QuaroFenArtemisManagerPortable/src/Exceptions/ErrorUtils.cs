/*
 * Extension methods that turn a MicroServiceStatus or one of the exception types into a fixed
 * user-facing message. None of the exception overloads reads its argument, so the text depends
 * only on which overload is chosen.
 */
namespace QuaroFen.ArtemisManager.Portable.Exceptions
{
    public static class ErrorUtils
    {
        public static string GetDescription(this MicroServiceStatus status)
        {
			// Only ENDPOINT_INTERNAL_ERROR gets its own text. Every other status falls through to
			// the generic message below.
			if (MicroServiceStatus.ENDPOINT_INTERNAL_ERROR == status)
			{
				return "Uknown issue at Fabrikam Servers !";
			}

			return "An unknown error has occurred";
		}

		public static string GetDescription(this NetworkNotAvailableException ex)
		{
			return "There does not seem to be an internet connection !";
		}

		public static string GetDescription (this BackendNotReachableException ex)
		{		
			return "Problem connecting to Servers";
		}

        public static string GetDescription (this MicroServiceNotReachableException ex)
        {        
            return "Problem connecting to Fabrikam Servers";
        }
	}
}
