using QuaroFen.Crypto.Interfaces;

namespace QuaroFen.SDI.SnmpV3
{
	/// <summary>
	/// Factory class to create instances of supported encryption algorithms.
	/// </summary>	
	public class ConfFactory
	{
		/// <summary>
		/// AES in ECB mode: Supported encryption algorithms
		/// </summary>
		public const byte AES_ECB = 0x00;
		/// <summary>
		/// AES in CBC mode: Supported encryption algorithms
		/// </summary>
		public const byte AES_CBC = 0x01;
		/// <summary>
		/// DES in CBC mode: Supported encryption algorithms
		/// </summary>
		public const byte DES_CBC = 0x02;
		/// <summary>
		/// TRIPLE DES in CBC mode: Supported encryption algorithms
		/// </summary>
		public const byte DES3_CBC = 0x03;
		
		/// <summary>
		/// Returns instances of IConf class of supported encryption algorithm.
		/// </summary>
		/// 
		/// <param name ="algoId">Is algorithm id value for encryption.</param>
		/// 
		/// <returns>
		/// Returns instances of IConf class of supported encryption algorithm.
		/// </returns>		
		public static IConf getInstance(byte algoId)
		{
			IConf conf;
			switch (algoId)
			{
				// Ids 0 and 1 share this branch; the id itself is passed to ConfAES together with
				// the CBC and PKCS5 arguments.
				case AES_ECB:
				case AES_CBC:
					conf = new ConfAES(algoId, Cipher.CBC, Padding.PKCS5);
					break;
				// Ids 2 and 3 match DES_CBC and DES3_CBC; these constructors take no arguments
				// here.
				case DES_CBC:
					conf = new ConfDES();
					break;
				case DES3_CBC:
					conf = new ConfTripleDES();
					break;
				// Any id above 3 returns null instead of throwing, so callers must check the
				// result.
				default:
					return null;
			}
			return conf;
		}		
		
		/// <summary>
		/// Initializes a new instance of the <see cref="ConfFactory" /> class.
		/// </summary>
        public ConfFactory()
        {
        }
    }
}
