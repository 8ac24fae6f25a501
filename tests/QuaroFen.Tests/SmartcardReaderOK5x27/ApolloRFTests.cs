using System.Collections.Generic;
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
        public void SetProtocolSendsThePollCodeOfEachFelicaProtocol(RF_Protocol protocol, string command)
        {
            var reader = new Reader();
            var rf = new ApolloRF(reader);

            rf.SetProtocol(protocol);

            Assert.Equal(command, reader.Sent[reader.Sent.Count - 1]);
        }

        /// <summary>
        /// A reader that accepts every command.
        /// </summary>
        private class Reader : IOK5x27Connector
        {
            public readonly List<string> Sent = new List<string>();

            public string Transmit(string input, out string output)
            {
                output = "";
                return Transmit(input);
            }

            public string Transmit(string input)
            {
                Sent.Add(input);
                return "9000";
            }
        }
    }
}
