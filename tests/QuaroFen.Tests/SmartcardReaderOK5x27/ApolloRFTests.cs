/*
 * Checks the commands that ApolloRF sends through its reader connector, using a stub connector
 * that records each command string and answers every one, or none once told to refuse. One test
 * checks the poll code sent for each protocol, and the other checks the finalizer's last command
 * when the reader refuses.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using QuaroFen.Smartcard.Reader;
using QuaroFen.Smartcard.Reader.OK5x27;
using Xunit;

namespace QuaroFen.Tests.SmartcardReaderOK5x27
{
    public class ApolloRFTests
    {
        [Theory]
        [InlineData(RF_Protocol.RF_FELICA_OCTO_NON_C, "FF680E000107")]
        [InlineData(RF_Protocol.RF_FELICA_EASY_LINK, "FF680E000108")]
        [InlineData(RF_Protocol.RF_NFC, "FF680E000102")]
        public void SetProtocolSendsThePollCodeOfTheProtocol(RF_Protocol protocol, string command)
        {
            // The stub records every command, including any sent while ApolloRF is built, so the
            // check reads only the last entry.
            var reader = new Reader();
            var rf = new ApolloRF(reader);

            rf.SetProtocol(protocol);

            Assert.Equal(command, reader.Sent[reader.Sent.Count - 1]);
        }

        [Fact]
        public void FinalizerOfAnInstanceWhoseReaderRefusesToLeaveTestModeDoesNotThrow()
        {
            var reader = new Reader();
            var rf = new ApolloRF(reader);
            // Refusal starts only after construction, so building the instance still succeeds.
            reader.Refuse = true;
            // Keeps the runtime from finalizing this instance again later on the finalizer thread;
            // the test calls Finalize itself through reflection, so any exception surfaces here as
            // a failure.
            GC.SuppressFinalize(rf);

            typeof(ApolloRF).GetMethod("Finalize", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(rf, null);

            // Even with every answer refused, the finalizer must still have sent FF9A0401 as its
            // last command.
            Assert.Equal("FF9A0401", reader.Sent[reader.Sent.Count - 1]);
        }

        /// <summary>
        /// A reader that accepts every command, or once told to refuse, none.
        /// </summary>
        private class Reader : IOK5x27Connector
        {
            public readonly List<string> Sent = new List<string>();
            public bool Refuse;

            /// <summary>
            /// This overload sets an empty output and goes through the other overload, so both
            /// overloads are recorded in Sent.
            /// </summary>
            public string Transmit(string input, out string output)
            {
                output = "";
                return Transmit(input);
            }

            public string Transmit(string input)
            {
                Sent.Add(input);
                return Refuse ? "6D00" : "9000";
            }
        }
    }
}
