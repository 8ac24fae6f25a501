/*
 * Supplies Android HTTP setup to shared code through the Xamarin.Forms dependency service,
 * registered by the assembly attribute below. One method installs a TLS 1.2 context built with
 * default managers. The other returns an HttpClient on a handler whose constructor loads two
 * embedded PEM certificates into an in-memory key store and installs a TLS 1.2 context trusting
 * that store. Both paths overwrite SSLContext.Default and the HttpsURLConnection default socket
 * factory, so whichever runs last sets the defaults that later connections in the process pick up.
 */
using System.Net.Http;
using QuaroFen.ArtemisManager.Portable;
using Javax.Net.Ssl;
using System.IO;
using System.Security.Cryptography.X509Certificates;
using Java.Security;
using Java.Security.Cert;
using Xamarin.Android.Net;
using System.Text;

[assembly: Xamarin.Forms.Dependency(typeof(QuaroFen.ArtemisManager.Android.Lib.Services.HttpClientHandlerService))]

namespace QuaroFen.ArtemisManager.Android.Lib.Services
{
    public class HttpClientHandlerService : IHttpClientHandlerService
	{
		/// <summary>
		/// Passing null key managers, trust managers and random source makes Java use its platform
		/// defaults; installing this replaces any context a DroidTlsClientHandler set earlier.
		/// </summary>
		public void DisableSSL()
		{
			SSLContext sslContext = SSLContext.GetInstance("TLSv1.2");
			sslContext.Init(null, null, null);
			SSLContext.Default = sslContext;
			HttpsURLConnection.DefaultSSLSocketFactory = sslContext.SocketFactory;
		}

		/// <summary>
		/// Each call builds a new handler, so the key store setup runs again and the process-wide
		/// SSL defaults are reset once more as a side effect.
		/// </summary>
		public HttpClient GetTLSHandler()
		{
			return new HttpClient(new DroidTlsClientHandler());
		}
	}

	/// <summary>
	/// Adds no overrides to AndroidClientHandler; its constructor only builds a trust store and
	/// changes the process-wide SSL defaults.
	/// </summary>
	class DroidTlsClientHandler : AndroidClientHandler
	{
		/// <summary>
		/// Held as PEM text, with the \n escapes supplying the line breaks between header, base64
		/// body and footer that the X.509 parser reads.
		/// </summary>
		private string RFP_CERT = "-----BEGIN CERTIFICATE-----\nMIIGvTCCBKWgAwIBAgIQQAFu+vSEq6LjsbaVYwMsczANBgkqhkiG9w0BAQsFADBK\nMQswCQYDVQQGEwJVUzESMBAGA1UEChMJSWRlblRydXN0MScwJQYDVQQDEx5JZGVu\nVHJ1c3QgQ29tbWVyY2lhbCBSb290IENBIDEwHhcNMTkxMjEyMTYzMjM5WhcNMjkx\nMjEyMTYzMjM5WjBZMQswCQYDVQQGEwJVUzESMBAGA1UEChMJSWRlblRydXN0MRcw\nFQYDVQQLEw5UcnVzdElEIFNlcnZlcjEdMBsGA1UEAxMUVHJ1c3RJRCBTZXJ2ZXIg\nQ0EgTzEwggEiMA0GCSqGSIb3DQEBAQUAA4IBDwAwggEKAoIBAQC7g55cFrCoIeDK\n1sq2+V5Am2l1vbqjhalYhRH6x0BhmP6XLx0jhqwcVm7HfhQ6pJQEVxo8kB0Qp9Ry\nmSOvvVNCtW2UnmPxuoNxGFlZvjNaYf/jhMzUMGGQZ0ZXb2hKe5NMYDHwuVvnSHnT\nMvSYAzu9rPOruXOlfURxYIu+3o3huWivZyBP+Ze+xMqmbRmYgnAcXSoOVI3UhwKF\n/r5+o+CFOBvSkgB1ov8vLhE0rLQkHCXdk/qCmxFbwhYO+SsBrGKUfXOK8ze7AXLD\nn6e01EyvUscRZu8NlFParxMWW7STjwZ+kh+QFB2HLj8o2V8irmubZMBsVkKWyG+W\nHoEuL7m/AgMBAAGjggKOMIICijASBgNVHRMBAf8ECDAGAQH/AgEAMA4GA1UdDwEB\n/wQEAwIBhjCBiQYIKwYBBQUHAQEEfTB7MDAGCCsGAQUFBzABhiRodHRwOi8vY29t\nbWVyY2lhbC5vY3NwLmlkZW50cnVzdC5jb20wRwYIKwYBBQUHMAKGO2h0dHA6Ly92\nYWxpZGF0aW9uLmlkZW50cnVzdC5jb20vcm9vdHMvY29tbWVyY2lhbHJvb3RjYTEu\ncDdjMB8GA1UdIwQYMBaAFO1EGcDT8AaL7qR7vkLnJlTIjjZ2MIIBKwYDVR0gBIIB\nIjCCAR4wggEaBgRVHSAAMIIBEDBKBggrBgEFBQcCARY+aHR0cHM6Ly9zZWN1cmUu\naWRlbnRydXN0LmNvbS9jZXJ0aWZpY2F0ZXMvcG9saWN5L3RzL2luZGV4Lmh0bWww\ngcEGCCsGAQUFBwICMIG0DIGxVGhpcyBUcnVzdElEIFNlcnZlciBDZXJ0aWZpY2F0\nZSBoYXMgYmVlbiBpc3N1ZWQgaW4gYWNjb3JkYW5jZSB3aXRoIElkZW5UcnVzdCdz\nIFRydXN0SUQgQ2VydGlmaWNhdGUgUG9saWN5IGZvdW5kIGF0IGh0dHBzOi8vc2Vj\ndXJlLmlkZW50cnVzdC5jb20vY2VydGlmaWNhdGVzL3BvbGljeS90cy9pbmRleC5o\ndG1sMEoGA1UdHwRDMEEwP6A9oDuGOWh0dHA6Ly92YWxpZGF0aW9uLmlkZW50cnVz\ndC5jb20vY3JsL2NvbW1lcmNpYWxyb290Y2ExLmNybDAdBgNVHQ4EFgQUThcZFloO\nTNxO9HLs5DoBwRmU/TUwHQYDVR0lBBYwFAYIKwYBBQUHAwEGCCsGAQUFBwMCMA0G\nCSqGSIb3DQEBCwUAA4ICAQCbLpB+BNTA1WvOU48YNwB9OzfX5UIqLOtw+3FoFuvs\nMY0b5V4u8+lDj9n8hQW67qtbcb1eN+ZTD9hqkG39BnfkjnJeAdagfDBl08Utfmhq\ngZpH0SI/6ug18pVTPU4MBAWHgyILWXsuSydFrt/Sw6pq+G53ACWWs8zYMvmfZB9y\n4ABsr1k0YtM2wwist+XlxRQqH+NOqc9sUPeTfPmITxyvotAXR6sHrjEj12sQIE65\n/IfFFvsYFlfmHpy9bX5Y3hQ05sscd35ONefXYzNDxe0spVpwbKmRc20Nd/TtjtDO\nyINrxW1e92karKJUf2cO4GowOElP6c5MRSXzmmIDnahoJ/CSXcf5c5lv/YhdJU7M\nb8ZYTBJqeaZYQemukOLyn8bXMlZdx4lSdQotO7wwnmXNxDaLt3AsoynM93yti0pJ\nNuhNdFwG/ml5gDVcK6Vfq/f2mOcNf3YCkl7vJuLvvR+Qc1/+cpSpmnGxMC8qPp1m\ncg9cX8n5eTzA6ypwRli4S+V+fJsi00SYpQGY72UEFwN/MmSJTL8vQevba2IHC8eR\nQj37A6623FIQRfV4CnPupuZ8i/ErZMgUM423EeuAg68TEgP+w22IijHD9ZLXlm7O\nLfwZqbN9zHTd8TIoBYNBEzCv94oduRyUa0//S1mfW1QH9sHDoA0CNud4OBtTdpwL\niQ==\n-----END CERTIFICATE-----";
        private string DDM_CERT = "-----BEGIN CERTIFICATE-----\nMIIGvTCCBKWgAwIBAgIQQAFu+vSEq6LjsbaVYwMsczANBgkqhkiG9w0BAQsFADBK\nMQswCQYDVQQGEwJVUzESMBAGA1UEChMJSWRlblRydXN0MScwJQYDVQQDEx5JZGVu\nVHJ1c3QgQ29tbWVyY2lhbCBSb290IENBIDEwHhcNMTkxMjEyMTYzMjM5WhcNMjkx\nMjEyMTYzMjM5WjBZMQswCQYDVQQGEwJVUzESMBAGA1UEChMJSWRlblRydXN0MRcw\nFQYDVQQLEw5UcnVzdElEIFNlcnZlcjEdMBsGA1UEAxMUVHJ1c3RJRCBTZXJ2ZXIg\nQ0EgTzEwggEiMA0GCSqGSIb3DQEBAQUAA4IBDwAwggEKAoIBAQC7g55cFrCoIeDK\n1sq2+V5Am2l1vbqjhalYhRH6x0BhmP6XLx0jhqwcVm7HfhQ6pJQEVxo8kB0Qp9Ry\nmSOvvVNCtW2UnmPxuoNxGFlZvjNaYf/jhMzUMGGQZ0ZXb2hKe5NMYDHwuVvnSHnT\nMvSYAzu9rPOruXOlfURxYIu+3o3huWivZyBP+Ze+xMqmbRmYgnAcXSoOVI3UhwKF\n/r5+o+CFOBvSkgB1ov8vLhE0rLQkHCXdk/qCmxFbwhYO+SsBrGKUfXOK8ze7AXLD\nn6e01EyvUscRZu8NlFParxMWW7STjwZ+kh+QFB2HLj8o2V8irmubZMBsVkKWyG+W\nHoEuL7m/AgMBAAGjggKOMIICijASBgNVHRMBAf8ECDAGAQH/AgEAMA4GA1UdDwEB\n/wQEAwIBhjCBiQYIKwYBBQUHAQEEfTB7MDAGCCsGAQUFBzABhiRodHRwOi8vY29t\nbWVyY2lhbC5vY3NwLmlkZW50cnVzdC5jb20wRwYIKwYBBQUHMAKGO2h0dHA6Ly92\nYWxpZGF0aW9uLmlkZW50cnVzdC5jb20vcm9vdHMvY29tbWVyY2lhbHJvb3RjYTEu\ncDdjMB8GA1UdIwQYMBaAFO1EGcDT8AaL7qR7vkLnJlTIjjZ2MIIBKwYDVR0gBIIB\nIjCCAR4wggEaBgRVHSAAMIIBEDBKBggrBgEFBQcCARY+aHR0cHM6Ly9zZWN1cmUu\naWRlbnRydXN0LmNvbS9jZXJ0aWZpY2F0ZXMvcG9saWN5L3RzL2luZGV4Lmh0bWww\ngcEGCCsGAQUFBwICMIG0DIGxVGhpcyBUcnVzdElEIFNlcnZlciBDZXJ0aWZpY2F0\nZSBoYXMgYmVlbiBpc3N1ZWQgaW4gYWNjb3JkYW5jZSB3aXRoIElkZW5UcnVzdCdz\nIFRydXN0SUQgQ2VydGlmaWNhdGUgUG9saWN5IGZvdW5kIGF0IGh0dHBzOi8vc2Vj\ndXJlLmlkZW50cnVzdC5jb20vY2VydGlmaWNhdGVzL3BvbGljeS90cy9pbmRleC5o\ndG1sMEoGA1UdHwRDMEEwP6A9oDuGOWh0dHA6Ly92YWxpZGF0aW9uLmlkZW50cnVz\ndC5jb20vY3JsL2NvbW1lcmNpYWxyb290Y2ExLmNybDAdBgNVHQ4EFgQUThcZFloO\nTNxO9HLs5DoBwRmU/TUwHQYDVR0lBBYwFAYIKwYBBQUHAwEGCCsGAQUFBwMCMA0G\nCSqGSIb3DQEBCwUAA4ICAQCbLpB+BNTA1WvOU48YNwB9OzfX5UIqLOtw+3FoFuvs\nMY0b5V4u8+lDj9n8hQW67qtbcb1eN+ZTD9hqkG39BnfkjnJeAdagfDBl08Utfmhq\ngZpH0SI/6ug18pVTPU4MBAWHgyILWXsuSydFrt/Sw6pq+G53ACWWs8zYMvmfZB9y\n4ABsr1k0YtM2wwist+XlxRQqH+NOqc9sUPeTfPmITxyvotAXR6sHrjEj12sQIE65\n/IfFFvsYFlfmHpy9bX5Y3hQ05sscd35ONefXYzNDxe0spVpwbKmRc20Nd/TtjtDO\nyINrxW1e92karKJUf2cO4GowOElP6c5MRSXzmmIDnahoJ/CSXcf5c5lv/YhdJU7M\nb8ZYTBJqeaZYQemukOLyn8bXMlZdx4lSdQotO7wwnmXNxDaLt3AsoynM93yti0pJ\nNuhNdFwG/ml5gDVcK6Vfq/f2mOcNf3YCkl7vJuLvvR+Qc1/+cpSpmnGxMC8qPp1m\ncg9cX8n5eTzA6ypwRli4S+V+fJsi00SYpQGY72UEFwN/MmSJTL8vQevba2IHC8eR\nQj37A6623FIQRfV4CnPupuZ8i/ErZMgUM423EeuAg68TEgP+w22IijHD9ZLXlm7O\nLfwZqbN9zHTd8TIoBYNBEzCv94oduRyUa0//S1mfW1QH9sHDoA0CNud4OBtTdpwL\niQ==\n-----END CERTIFICATE-----";

		public DroidTlsClientHandler()
		{
			var tempKs = KeyStore.GetInstance(KeyStore.DefaultType);
			// Load(null, null) initialises an empty in-memory store; a Java KeyStore must be
			// loaded before SetCertificateEntry can be called on it.
			tempKs.Load(null, null);
			// Distinct aliases matter because setting an entry under an alias that already exists
			// replaces it, which would leave only the last certificate.
			tempKs.SetCertificateEntry("TrustedCertRFP", GetLocalCertificate(RFP_CERT));
			tempKs.SetCertificateEntry("TrustedCertDDM", GetLocalCertificate(DDM_CERT));

			// A factory initialised with tempKs treats the entries in that store as its trust
			// anchors. Once this context is in use, a server chain that does not lead to one of
			// them fails the handshake.
			string algorithm = TrustManagerFactory.DefaultAlgorithm;
			var trustManagerFactory = TrustManagerFactory.GetInstance(algorithm);
			trustManagerFactory.Init(tempKs);

			// Null key managers mean no client certificate is offered, and a null random source
			// lets Java choose its default.
			SSLContext sslContext = SSLContext.GetInstance("TLSv1.2");
			sslContext.Init(null, trustManagerFactory.GetTrustManagers(), null);
			SSLContext.Default = sslContext;
			HttpsURLConnection.DefaultSSLSocketFactory = sslContext.SocketFactory;
		}

		/// <summary>
		/// Converts the PEM string to UTF-8 bytes and wraps them in a MemoryStream. The factory
		/// then reads a single certificate from that stream. Malformed text makes
		/// GenerateCertificate throw, and that exception aborts the handler constructor.
		/// </summary>
		private Java.Security.Cert.Certificate GetLocalCertificate(string content)
		{
			var certificateFactory = Java.Security.Cert.CertificateFactory.GetInstance("X.509");
			Java.Security.Cert.Certificate certificate;

			var buff1 = Encoding.UTF8.GetBytes(content);
			using (var inStream = new MemoryStream(buff1))
			{
				certificate = certificateFactory.GenerateCertificate(inStream);
			}

			return certificate;
		}
	}


}
