// Stand-in for the Seos secure element of the Plugin.SeosAdmin mobile-keys SDK: the phone-side Seos
// admin application, holding the keys of the phone's endpoint. It answers the reader's SELECT of
// ADFs (80 A5 04 00 Lc, then (06 L OID)...) with the first ADF whose key the endpoint holds
// (06 L OID 9000); after that selection, the reader's GET DATA (00 CA 00 00) completes the session.
using System;
using System.Linq;

namespace Plugin.SeosAdmin.Abstractions
{
    public class SeosSecureElement : ISeosSecureElement
    {
        private static readonly byte[] s_ok = { 0x90, 0x00 };

        private readonly IMobileKeysApi m_endpoint;
        private byte[] m_selectedAdf;

        public SeosSecureElement(IMobileKeysApi endpoint)
        {
            m_endpoint = endpoint;
        }

        public bool IsAuthenticated { get; private set; }

        public void ResetSession()
        {
            IsAuthenticated = false;
            m_selectedAdf = null;
        }

        public byte[] ResponseForSelectByAID()
        {
            return s_ok;
        }

        public byte[] Dispatch(byte[] command, out bool reportsState)
        {
            reportsState = false;
            if (command == null || command.Length < 4)
                return null;

            if (command[0] == 0x80 && command[1] == 0xA5 && command[2] == 0x04 && command[3] == 0x00 && command.Length > 5)
            {
                var held = m_endpoint.ListKeys().Select(k => k.Oid).ToList();
                int end = Math.Min(command.Length, 5 + command[4]);
                for (int i = 5; i + 2 <= end && i + 2 + command[i + 1] <= end; i += 2 + command[i + 1])
                {
                    var oid = BitConverter.ToString(command, i + 2, command[i + 1]).Replace("-", "");
                    if (command[i] == 0x06 && held.Exists(h => string.Equals(h, oid, StringComparison.OrdinalIgnoreCase)))
                    {
                        m_selectedAdf = command.Skip(i).Take(2 + command[i + 1]).ToArray();
                        return m_selectedAdf.Concat(s_ok).ToArray();
                    }
                }
                return null;
            }

            if (command[0] == 0x00 && command[1] == 0xCA && command[2] == 0x00 && command[3] == 0x00 && m_selectedAdf != null)
            {
                IsAuthenticated = true;
                return s_ok;
            }

            // A command the element has no answer for is a SELECT of another application:
            // it carries the reader's state.
            reportsState = command[1] == 0xA4;
            return null;
        }
    }
}
