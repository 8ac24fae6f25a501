/*
 * When the trace flags are set, this SOAP client logs the outgoing and incoming envelopes at debug
 * level. Each byte the serializer writes goes both to the real request stream and to a memory
 * buffer. That buffer is logged and dropped in GetWebResponse, which the base client calls once
 * the request body has been written. The response is read whole into a string, logged, and then
 * parsed from that string. The two flags work independently.
 */
using System;
using System.IO;
using System.Net;
using System.Text;
using System.Web.Services.Protocols;
using System.Xml;
using log4net;

namespace QuaroFen.SDI.WebServices
{
    /// <summary>
    /// SOAP client that can write the request and response envelopes to the log (debug level).
    /// </summary>
    public class TraceSoapHttpClientProtocol : SoapHttpClientProtocol
    {
        private static readonly ILog logger = LogManager.GetLogger(typeof(TraceSoapHttpClientProtocol));

        /// <summary>
        /// Holds the buffer for the request being sent. It is null whenever request tracing did not
        /// capture the current call.
        /// </summary>
        private MemoryStream m_request;

        public bool IsTraceRequestEnabled { get; set; }

        public bool IsTraceResponseEnabled { get; set; }

        protected override XmlWriter GetWriterForMessage(SoapClientMessage message, int bufferSize)
        {
            if (!IsTraceRequestEnabled)
                return base.GetWriterForMessage(message, bufferSize);

            // A fresh buffer is made for each traced request. GetWebResponse logs it and then
            // resets it to null.
            m_request = new MemoryStream();
            // The logged text is exactly the bytes the XML writer sent, because they are teed into
            // the buffer as they are written.
            Stream copy = new CopyStream(message.Stream, m_request);
            // When no RequestEncoding is set, UTF-8 without a byte order mark is used. The writer
            // buffer is never smaller than 512 bytes.
            return new XmlTextWriter(new StreamWriter(copy, RequestEncoding ?? new UTF8Encoding(false), Math.Max(bufferSize, 512)));
        }

        protected override WebResponse GetWebResponse(WebRequest request)
        {
            // The buffer is only set when GetWriterForMessage traced this request. Clearing it
            // afterwards keeps it from being logged a second time.
            if (m_request != null)
            {
                logger.Debug("SOAP request to " + request.RequestUri + ": " + Encoding.UTF8.GetString(m_request.ToArray()));
                m_request = null;
            }
            return base.GetWebResponse(request);
        }

        protected override XmlReader GetReaderForMessage(SoapClientMessage message, int bufferSize)
        {
            if (!IsTraceResponseEnabled)
                return base.GetReaderForMessage(message, bufferSize);

            // The stream can be consumed only once, so it is read to the end into a string (the
            // encoding comes from a byte order mark if there is one). That string is both logged
            // and handed to the parser.
            string envelope = new StreamReader(message.Stream, true).ReadToEnd();
            logger.Debug("SOAP response: " + envelope);
            return new XmlTextReader(new StringReader(envelope));
        }

        /// <summary>
        /// Writes to the request stream and keeps a copy of what was written.
        /// </summary>
        private sealed class CopyStream : Stream
        {
            /// <summary>
            /// Where the envelope really goes.
            /// </summary>
            private readonly Stream m_target;
            /// <summary>
            /// Receives a copy of every byte written to the target.
            /// </summary>
            private readonly Stream m_copy;

            public CopyStream(Stream target, Stream copy)
            {
                m_target = target;
                m_copy = copy;
            }

            /// <summary>
            /// This stream can only be written to; reading, seeking, length and position all throw
            /// NotSupportedException.
            /// </summary>
            public override bool CanRead { get { return false; } }
            public override bool CanSeek { get { return false; } }
            public override bool CanWrite { get { return true; } }
            public override long Length { get { throw new NotSupportedException(); } }
            public override long Position { get { throw new NotSupportedException(); } set { throw new NotSupportedException(); } }

            /// <summary>
            /// The target is written first. If that write throws, the copy does not get the bytes
            /// either.
            /// </summary>
            public override void Write(byte[] buffer, int offset, int count)
            {
                m_target.Write(buffer, offset, count);
                m_copy.Write(buffer, offset, count);
            }

            /// <summary>
            /// Only the target is flushed, because the copy is a memory buffer.
            /// </summary>
            public override void Flush()
            {
                m_target.Flush();
            }

            public override int Read(byte[] buffer, int offset, int count) { throw new NotSupportedException(); }
            public override long Seek(long offset, SeekOrigin origin) { throw new NotSupportedException(); }
            public override void SetLength(long value) { throw new NotSupportedException(); }
        }
    }
}
