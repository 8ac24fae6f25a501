// Stand-in for the Java.Security, Java.Security.Cert and Javax.Net.Ssl bindings of the phone:
// key stores hold certificates parsed by .NET, SSL contexts hold the trust managers they were
// given, and the process-wide defaults are kept as set.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography.X509Certificates;

namespace Java.Security
{
    public class KeyStore : Java.Lang.Object
    {
        readonly Dictionary<string, Cert.Certificate> entries = new Dictionary<string, Cert.Certificate>();
        bool loaded;

        KeyStore(string type)
        {
            Type = type;
        }

        public static string DefaultType => "BKS";

        public string Type { get; }

        /// <summary>
        /// Any type is accepted here; Java throws KeyStoreException for a type no provider offers.
        /// </summary>
        public static KeyStore GetInstance(string type) => new KeyStore(type);

        /// <summary>
        /// The stream and password are ignored and the store is always left empty, unlike Java,
        /// which reads the entries saved in a non-null stream.
        /// </summary>
        public void Load(Stream stream, char[] password)
        {
            entries.Clear();
            loaded = true;
        }

        public void SetCertificateEntry(string alias, Cert.Certificate cert)
        {
            if (!loaded)
                throw new KeyStoreException("Uninitialized keystore");
            entries[alias] = cert;
        }

        /// <summary>
        /// Before Load this gives null here; Java throws KeyStoreException.
        /// </summary>
        public Cert.Certificate GetCertificate(string alias) => entries.TryGetValue(alias, out var c) ? c : null;

        internal IEnumerable<Cert.Certificate> Certificates => entries.Values;
    }

    public class GeneralSecurityException : Java.Lang.Exception
    {
        public GeneralSecurityException(string message) : base(message) { }
    }

    public class KeyStoreException : GeneralSecurityException
    {
        public KeyStoreException(string message) : base(message) { }
    }
}

namespace Java.Security.Cert
{
    public class Certificate : Java.Lang.Object
    {
        internal Certificate(X509Certificate2 certificate)
        {
            Value = certificate;
        }

        internal X509Certificate2 Value { get; }

        public string Type => "X.509";

        public byte[] GetEncoded() => Value.RawData;
    }

    public class CertificateException : GeneralSecurityException
    {
        public CertificateException(string message) : base(message) { }
    }

    public class CertificateFactory : Java.Lang.Object
    {
        CertificateFactory() { }

        public static CertificateFactory GetInstance(string type)
        {
            if (type != "X.509")
                throw new CertificateException(type + " not found");
            return new CertificateFactory();
        }

        /// <summary>Reads one PEM or DER certificate from the stream.</summary>
        public Certificate GenerateCertificate(Stream inStream)
        {
            // The whole stream is read here, where Java takes only the first certificate's bytes
            // and leaves the rest.
            var buffer = new MemoryStream();
            inStream.CopyTo(buffer);
            byte[] data = buffer.ToArray();
            string text = System.Text.Encoding.ASCII.GetString(data);
            const string begin = "-----BEGIN CERTIFICATE-----", end = "-----END CERTIFICATE-----";
            int b = text.IndexOf(begin, StringComparison.Ordinal);
            if (b >= 0)
            {
                int e = text.IndexOf(end, b, StringComparison.Ordinal);
                if (e < 0)
                    throw new CertificateException("Incomplete PEM data");
                data = Convert.FromBase64String(text.Substring(b + begin.Length, e - b - begin.Length).Trim());
            }
            try
            {
                return new Certificate(new X509Certificate2(data));
            }
            catch (System.Security.Cryptography.CryptographicException ex)
            {
                throw new CertificateException(ex.Message);
            }
        }
    }
}

namespace Javax.Net.Ssl
{
    public interface ITrustManager { }

    /// <summary>
    /// X509TrustManager is an interface in Java; here it is a class that only this stub creates.
    /// </summary>
    public class X509TrustManager : Java.Lang.Object, ITrustManager
    {
        internal X509TrustManager(IEnumerable<Java.Security.Cert.Certificate> anchors)
        {
            Anchors = anchors?.ToList();
        }

        /// <summary>The trusted certificates; null means the system's own store.</summary>
        internal IList<Java.Security.Cert.Certificate> Anchors { get; }
    }

    public class TrustManagerFactory : Java.Lang.Object
    {
        Java.Security.KeyStore store;
        bool initialised;

        TrustManagerFactory(string algorithm)
        {
            Algorithm = algorithm;
        }

        public static string DefaultAlgorithm => "PKIX";

        public string Algorithm { get; }

        public static TrustManagerFactory GetInstance(string algorithm) => new TrustManagerFactory(algorithm);

        public void Init(Java.Security.KeyStore keyStore)
        {
            store = keyStore;
            initialised = true;
        }

        public ITrustManager[] GetTrustManagers()
        {
            if (!initialised)
                throw new Java.Lang.IllegalStateException("TrustManagerFactory is not initialized");
            return new ITrustManager[] { new X509TrustManager(store?.Certificates) };
        }
    }

    public class SSLSocketFactory : Java.Lang.Object
    {
        internal SSLSocketFactory(SSLContext context)
        {
            Context = context;
        }

        internal SSLContext Context { get; }
    }

    public class SSLContext : Java.Lang.Object
    {
        static SSLContext defaultContext;

        SSLContext(string protocol)
        {
            Protocol = protocol;
        }

        public string Protocol { get; }

        public ITrustManager[] TrustManagers { get; private set; }

        bool initialised;

        public static SSLContext GetInstance(string protocol) => new SSLContext(protocol);

        public static SSLContext Default
        {
            get => defaultContext ?? (defaultContext = InitialisedDefault());
            set => defaultContext = value ?? throw new ArgumentNullException(nameof(value));
        }

        static SSLContext InitialisedDefault()
        {
            var context = new SSLContext("Default");
            context.Init(null, null, null);
            return context;
        }

        /// <summary>
        /// Key managers and the random source are ignored here; Java uses them for client
        /// authentication and randomness.
        /// </summary>
        public void Init(object[] keyManagers, ITrustManager[] trustManagers, object secureRandom)
        {
            TrustManagers = trustManagers ?? new ITrustManager[] { new X509TrustManager(null) };
            initialised = true;
        }

        public SSLSocketFactory SocketFactory
        {
            get
            {
                if (!initialised)
                    throw new Java.Lang.IllegalStateException("SSLContext is not initialized");
                return new SSLSocketFactory(this);
            }
        }
    }

    public class HttpsURLConnection : Java.Lang.Object
    {
        static SSLSocketFactory defaultFactory;

        public static SSLSocketFactory DefaultSSLSocketFactory
        {
            get => defaultFactory ?? (defaultFactory = SSLContext.Default.SocketFactory);
            set => defaultFactory = value ?? throw new ArgumentNullException(nameof(value));
        }
    }
}
