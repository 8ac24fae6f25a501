// Stand-in for the EasyHttp library: HttpClient.Post and the raw text of the answer, over
// System.Net's HttpWebRequest.
using System.IO;
using System.Net;
using System.Text;

namespace EasyHttp.Http
{
    public class HttpResponse
    {
        public HttpResponse(string rawText)
        {
            RawText = rawText;
        }

        /// <summary>
        /// The body of the answer as text.
        /// </summary>
        public string RawText { get; private set; }
    }

    public class HttpClient
    {
        private readonly bool streamResponse;

        /// <param name="streamResponse">Read the answer's body as it arrives, without buffering the request.</param>
        public HttpClient(bool streamResponse)
        {
            this.streamResponse = streamResponse;
        }

        /// <summary>
        /// Posts data, sent as its text, with the given content type. An HTTP error status gives a
        /// response too.
        /// </summary>
        public HttpResponse Post(string uri, object data, string contentType)
        {
            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(uri);
            request.Method = "POST";
            request.ContentType = contentType;
            request.AllowWriteStreamBuffering = !streamResponse;
            byte[] body = Encoding.UTF8.GetBytes(data == null ? string.Empty : data.ToString());
            request.ContentLength = body.Length;
            using (Stream stream = request.GetRequestStream())
                stream.Write(body, 0, body.Length);

            HttpWebResponse response;
            try
            {
                response = (HttpWebResponse)request.GetResponse();
            }
            catch (WebException e)
            {
                response = e.Response as HttpWebResponse;
                if (response == null)
                    throw;
            }
            using (response)
            using (StreamReader reader = new StreamReader(response.GetResponseStream(), Encoding.UTF8))
                return new HttpResponse(reader.ReadToEnd());
        }
    }
}
