using QuaroFen.UniversalEncoder;
using Xunit;

namespace QuaroFen.Tests.UniversalEncoder
{
    public class DispatcherTests
    {
        [Fact]
        public void TheDispatcherReadsTheVersionOfTheSamInTheOmnikey5427Reader()
        {
            // The PC/SC stand-in's readers (winscard.json) hold the SAM of sam.json in an OMNIKEY 5427.
            using (IUniversalEncoderDispatcher dispatcher = DispatcherFactory.BuildDispatcher())
                Assert.Equal(0x0301000Au, dispatcher.GetVersion());
        }
    }
}
