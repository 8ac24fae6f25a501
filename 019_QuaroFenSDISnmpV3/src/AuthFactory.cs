namespace QuaroFen.SDI.SnmpV3
{
	/// <summary>
	/// Factory class to create instances of supported MAC(Authentication) algorithms.
	/// </summary>	
	public class AuthFactory
	{
		/// <summary>
		/// SMAC: Supported authentication algorithms
		/// </summary>
		public const byte SMAC = 0x00;
		/// <summary>
		/// OMAC: Supported authentication algorithms
		/// </summary>
		public const byte OMAC = 0x01;
		
		/// <summary>
		/// Returns instances of IAuth class of supported authentication algorithm.
		/// </summary>
		/// 
		/// <param name ="algoId">Is algorithm id value for authentication.</param>
		/// 
		/// <returns>
		/// Returns instances of IAuth class of supported authentication algorithm.
		/// </returns>	
		public static IAuth getInstance(byte algoId)
		{
			IAuth auth;
			// Ids match the SMAC and OMAC constants; each call returns a newly constructed object.
			switch (algoId)
			{
				case SMAC:
					auth = new AuthSMAC();
					break;
				case OMAC:
					auth = new AuthOMAC();
					break;
				// An unknown id returns null instead of throwing, so callers must check the result
				// before use.
				default:
					return null;
			}
			return auth;
		}	
		
		/// <summary>
		/// Initializes a new instance of the <see cref="AuthFactory" /> class.
		/// </summary>
        public AuthFactory() {
        }
    }
}
