// Stand-in for the Seos secure element of the Plugin.SeosAdmin mobile-keys SDK: answers the
// reader's commands from the table it was given (command header -> reply). The command whose
// reply is marked as the authenticating one completes the session.
using System;
using System.Collections.Generic;

namespace Plugin.SeosAdmin.Abstractions
{
    public class SeosSecureElement : ISeosSecureElement
    {
        private static readonly byte[] s_selectOk = { 0x90, 0x00 };

        private readonly Dictionary<string, byte[]> m_replies = new Dictionary<string, byte[]>();
        private string m_authenticatingCommand;
        private byte[] m_selectResponse = s_selectOk;

        public bool IsAuthenticated { get; private set; }

        /// <summary>Sets the answer given to the SELECT of the admin application.</summary>
        public void SetSelectResponse(byte[] response)
        {
            m_selectResponse = response ?? s_selectOk;
        }

        /// <summary>
        /// Adds a reply for the commands that start with commandHeader (CLA INS P1 P2).
        /// When authenticates is true, answering it completes the session.
        /// </summary>
        public void AddReply(byte[] commandHeader, byte[] reply, bool authenticates = false)
        {
            var key = BitConverter.ToString(commandHeader);
            m_replies[key] = reply;
            if (authenticates)
                m_authenticatingCommand = key;
        }

        public void ResetSession()
        {
            IsAuthenticated = false;
        }

        public byte[] ResponseForSelectByAID()
        {
            return m_selectResponse;
        }

        public byte[] Dispatch(byte[] command, out bool reportsState)
        {
            reportsState = false;
            if (command == null || command.Length < 4)
                return null;

            var key = BitConverter.ToString(command, 0, 4);
            byte[] reply;
            if (!m_replies.TryGetValue(key, out reply))
            {
                // A command the element has no answer for is a SELECT of another application:
                // it carries the reader's state.
                reportsState = command[1] == 0xA4;
                return null;
            }
            if (key == m_authenticatingCommand)
                IsAuthenticated = true;
            return reply;
        }
    }
}
