/*
 * Sends each raw CCID command as a form-encoded POST body to "djax" under the base URL, which must
 * end in a slash, and returns the response text.
 */
using EasyHttp.Http;

namespace QuaroFen.Smartcard.Reader.OK5x27
{
	public class HTTPCCIDRawTransmit : IRawTransmit
	{
		public const string DEFAULT_BASE_URL = "http://192.168.63.99/";

		private string baseUrl;

		public HTTPCCIDRawTransmit(string baseUrl)
		{
			this.baseUrl = baseUrl;
		}

		public HTTPCCIDRawTransmit() : this(DEFAULT_BASE_URL)
		{
		}

		public string Transmit(string input) 
		{
            HttpClient client = new HttpClient(true);

            HttpResponse r = client.Post(baseUrl + "djax", input, "application/x-www-form-urlencoded");
            return r.RawText;
		}
	}
}
