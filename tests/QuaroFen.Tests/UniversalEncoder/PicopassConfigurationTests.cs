/*
 * Checks the configuration command that PicopassELBETOConfigurationParameters builds for each book
 * layout. Parameters fills all eight Book 0 pages with tagged one-byte OIDs such as D3 and C3.
 * Header gives the common start: 0A, the layout byte, then the debit and credit transport key
 * OIDs, each length-prefixed. The tests then check which page key pairs follow, in what order, and
 * which layouts are refused or need Book 1 keys.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using QuaroFen.UniversalEncoder.Stubs.PicopassProgrammer;
using Xunit;

namespace QuaroFen.Tests.UniversalEncoder
{
    public class PicopassConfigurationTests
    {
        // BuildConfigurationBytes is internal: it is reached the way the programmer calls it.
        private static byte[] Build(PicopassELBETOConfigurationParameters parameters)
        {
            // Invoke wraps whatever the builder throws in TargetInvocationException. Rethrowing
            // the inner exception lets Assert.Throws match ArgumentNullException or
            // ArgumentException directly.
            try
            {
                return (byte[])typeof(PicopassELBETOConfigurationParameters)
                    .GetMethod("BuildConfigurationBytes", BindingFlags.Instance | BindingFlags.NonPublic)
                    .Invoke(parameters, null);
            }
            catch (TargetInvocationException e)
            {
                throw e.InnerException;
            }
        }

        private static string Hex(byte[] data) => string.Concat(data.Select(b => b.ToString("X2")));

        private static PicopassELBETOConfigurationParameters Parameters(PicopassConfiguration configuration)
        {
            var pages = new Dictionary<PicopassPageIndex, PicopassKeyPairInfo>();
            // Every page gets a pair even for layouts that use fewer, so the expected strings show
            // which pages the builder picks. The OID D3, for example, is sent as 01 D3.
            for (byte page = 0; page < 8; page++)
                pages[(PicopassPageIndex)page] = new PicopassKeyPairInfo { KdOID = "D" + page, KcOID = "C" + page };

            return new PicopassELBETOConfigurationParameters
            {
                Configuration = configuration,
                DefaultTransportDebitKeyOID = "0A0A",
                DefaultTransportCreditKeyOID = "0B",
                Book0KeyPairs = pages,
            };
        }

        private static string Header(PicopassConfiguration configuration) =>
            "0A" + ((byte)configuration).ToString("X2") + "02" + "0A0A" + "01" + "0B";

        [Fact]
        public void SixteenPageBookSendsThePageKeysFromPageSevenDown()
        {
            var configuration = PicopassConfiguration.Config_2_Layout_16K_BY_16;

            // For the sixteen-page layout the pairs run from page 7 down to page 0. Each pair is
            // 01 Dp 01 Cp, with the debit key first.
            string pages = string.Concat(Enumerable.Range(0, 8).Reverse().Select(p => "01D" + p + "01C" + p));
            Assert.Equal(Header(configuration) + pages, Hex(Build(Parameters(configuration))));
        }

        [Fact]
        public void TwoPageBookSendsPageZeroOnly()
        {
            var configuration = PicopassConfiguration.Config_1_Layout_16K_BY_2_SOOnly;

            // With two pages per book only page 0's pair follows the header, even though pages 1
            // to 7 are filled.
            Assert.Equal(Header(configuration) + "01D0" + "01C0", Hex(Build(Parameters(configuration))));
        }

        [Fact]
        public void LayoutWithBookOneAppendsTheKdOfBookOnePageZero()
        {
            var configuration = PicopassConfiguration.Config_3_Layout_16K_BY_2_AND_16K_BY_1;
            var parameters = Parameters(configuration);
            // Book 1 page 0 contributes only its KdOID, E1E2, sent as 02 E1E2. Its KcOID F1 does
            // not appear in the command.
            parameters.Book1Page0KeyPair = new PicopassKeyPairInfo { KdOID = "E1E2", KcOID = "F1" };

            Assert.Equal(Header(configuration) + "01D0" + "01C0" + "02E1E2", Hex(Build(parameters)));
        }

        [Fact]
        public void LayoutWithBookOneNeedsItsPageZeroKeys()
        {
            // Book1Page0KeyPair is left unset here. The ParamName checked is the builder's
            // descriptive text rather than a parameter name.
            var ex = Assert.Throws<ArgumentNullException>(() => Build(Parameters(PicopassConfiguration.Config_4_Layout_16K_BY_16_AND_16K_BY_1)));
            Assert.Equal("Book 1 Page 0 key pair", ex.ParamName);
        }

        [Fact]
        public void TwoBookXLayoutsAreRefused()
        {
            // Assert.Throws requires exactly ArgumentException, so an ArgumentNullException from a
            // missing Book 1 key would not pass. The layout itself must be what is refused.
            Assert.Throws<ArgumentException>(() => Build(Parameters(PicopassConfiguration.Config_X_Layout_16K_BY_16_AND_16K_BY_2)));
        }
    }
}
