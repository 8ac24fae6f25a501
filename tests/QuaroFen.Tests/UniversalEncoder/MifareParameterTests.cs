/*
 * Checks the command that MifarePrepareSectorParameters builds, by invoking its non-public
 * BuildCommand through reflection and comparing the bytes as hex.
 */
using System.Linq;
using System.Reflection;
using QuaroFen.UniversalEncoder.Stubs.MifareProgrammer;
using Xunit;

namespace QuaroFen.Tests.UniversalEncoder
{
    public class MifareParameterTests
    {
        [Fact]
        public void PrepareSectorCommandCarriesBlocksKeyTypeOidsAndAccessConditions()
        {
            var parameters = new MifarePrepareSectorParameters
            {
                FirstBlockNumber = 4,
                TrailerBlockNumber = 7,
                KeyType = MifareKeyType.KeyB,
                AuthenticationOID = "2B0601",
                NewKeyAAuthenticationOID = "0A",
                NewKeyBAuthenticationOID = "0B0C",
                AccessConditions = new byte[] { 0xFF, 0x07, 0x80, 0x69 },
            };

            // BuildCommand is internal: it is reached the way the programmer calls it.
            var command = (byte[])typeof(MifarePrepareSectorParameters)
                .GetMethod("BuildCommand", BindingFlags.Instance | BindingFlags.NonPublic)
                .Invoke(parameters, null);

            // After 0C, the first block 04 and the trailer block 07 come 61 for KeyB. Then each
            // OID and the four access-condition bytes follow as a length byte and the bytes, for
            // example 0B0C becomes 02 0B0C and the conditions become 04 FF078069.
            Assert.Equal("0C" + "04" + "07" + "61" + "03" + "2B0601" + "01" + "0A" + "02" + "0B0C" + "04" + "FF078069",
                string.Concat(command.Select(b => b.ToString("X2"))));
        }
    }
}
