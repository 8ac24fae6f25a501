/*
 * Checks that CepasMediaCard.SetData splits a purse response into its version byte, CAN and CSN.
 */
using System.Linq;
using QuaroFen.Smartcard.Discovery;
using QuaroFen.Smartcard.Media;
using Xunit;

namespace QuaroFen.Tests.SmartcardMedia
{
    public class CepasMediaCardTests
    {
        [Fact]
        public void SetData_TakesVersionCanAndCsnFromPurseResponse()
        {
            CepasMediaCard card = new CepasMediaCard(new PICCInfo());
            // Bytes 0x40 to 0x57 are all different, so each field shows where it was cut from: the
            // version at offset 0, the CAN at 8 to 15 and the CSN at 16 to 23.
            byte[] purse = Enumerable.Range(0x40, 24).Select(i => (byte)i).ToArray();

            card.SetData(purse);

            Assert.Equal(0x40, card.Version);
            Assert.Equal(purse.Skip(8).Take(8).ToArray(), card.CAN);
            Assert.Equal(purse.Skip(16).Take(8).ToArray(), card.CSN);
        }
    }
}
