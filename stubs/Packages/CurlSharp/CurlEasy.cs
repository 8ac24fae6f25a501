// Stand-in for the CurlSharp library (libcurl binding): the easy interface with the options the
// callers set, performing the transfer with System.Net's HttpWebRequest.
using System;
using System.IO;
using System.Net;
using System.Text;

namespace CurlSharp
{
    /// <summary>
    /// Receives the body of the answer; returns the number of bytes taken.
    /// </summary>
    public delegate int CurlWriteCallback(byte[] buf, int size, int nmemb, object extraData);

    [Flags]
    public enum CurlInitFlag
    {
        Nothing = 0,
        Ssl = 1,
        Win32 = 2,
        All = 3
    }

    public enum CurlCode
    {
        Ok = 0,
        UnsupportedProtocol = 1,
        UrlMalformat = 3,
        CouldntResolveHost = 6,
        CouldntConnect = 7,
        WriteError = 23,
        OperationTimeouted = 28,
        RecvError = 56
    }

    public static class Curl
    {
        /// <summary>
        /// Nothing to set up for System.Net.
        /// </summary>
        public static CurlCode GlobalInit(CurlInitFlag flags)
        {
            return CurlCode.Ok;
        }
    }

    /// <summary>
    /// One transfer: an HTTP GET, or a POST of PostFields when Post is set.
    /// </summary>
    public class CurlEasy : IDisposable
    {
        /// <summary>
        /// Seconds allowed for connecting; 0 keeps the default.
        /// </summary>
        public int ConnectTimeout { get; set; }
        /// <summary>
        /// Seconds allowed for the whole transfer; 0 keeps the default.
        /// </summary>
        public int Timeout { get; set; }
        public CurlWriteCallback WriteFunction { get; set; }
        public object WriteData { get; set; }
        public string UserAgent { get; set; }
        public string PostFields { get; set; }
        public long PostFieldSize { get; set; }
        public bool FollowLocation { get; set; }
        public string Url { get; set; }
        public bool Post { get; set; }

        /// <summary>
        /// Runs the transfer. As with curl, an HTTP error status is no failure: its body is passed
        /// to WriteFunction too.
        /// </summary>
        public CurlCode Perform()
        {
            HttpWebRequest request;
            try
            {
                request = (HttpWebRequest)WebRequest.Create(Url);
            }
            catch (UriFormatException)
            {
                return CurlCode.UrlMalformat;
            }
            catch (NotSupportedException)
            {
                return CurlCode.UnsupportedProtocol;
            }
            if (ConnectTimeout > 0)
                request.Timeout = ConnectTimeout * 1000;
            if (Timeout > 0)
                request.ReadWriteTimeout = Timeout * 1000;
            request.AllowAutoRedirect = FollowLocation;
            if (UserAgent != null)
                request.UserAgent = UserAgent;

            byte[] body;
            try
            {
                if (Post)
                {
                    byte[] fields = Encoding.ASCII.GetBytes(PostFields ?? string.Empty);
                    int length = PostFieldSize > 0 ? (int)Math.Min(PostFieldSize, fields.Length) : fields.Length;
                    request.Method = "POST";
                    request.ContentType = "application/x-www-form-urlencoded";
                    request.ContentLength = length;
                    using (Stream stream = request.GetRequestStream())
                        stream.Write(fields, 0, length);
                }
                using (WebResponse response = request.GetResponse())
                    body = ReadAll(response);
            }
            catch (WebException e)
            {
                if (e.Response == null)
                    return ToCode(e.Status);
                using (WebResponse response = e.Response)
                    body = ReadAll(response);
            }

            if (WriteFunction != null && WriteFunction(body, 1, body.Length, WriteData) != body.Length)
                return CurlCode.WriteError;
            return CurlCode.Ok;
        }

        private static byte[] ReadAll(WebResponse response)
        {
            using (Stream stream = response.GetResponseStream())
            using (MemoryStream memory = new MemoryStream())
            {
                stream.CopyTo(memory);
                return memory.ToArray();
            }
        }

        private static CurlCode ToCode(WebExceptionStatus status)
        {
            switch (status)
            {
                case WebExceptionStatus.NameResolutionFailure:
                    return CurlCode.CouldntResolveHost;
                case WebExceptionStatus.Timeout:
                    return CurlCode.OperationTimeouted;
                case WebExceptionStatus.ConnectFailure:
                    return CurlCode.CouldntConnect;
                default:
                    return CurlCode.RecvError;
            }
        }

        public void Dispose()
        {
        }
    }
}
