/*
 * Covers two lookups of the Artemis reader. DefaultProtocolFactory maps each FrameProtocol type to
 * a Protocol with that type and a Classification. The data model factories map DataModelType
 * values to model objects; the OEM factory leaves customer apps out. DataModelsFactory.Translate
 * maps native data model types to their app counterparts.
 */
using System.Linq;
using QuaroFen.Asn1.Messaging.Artemis;
using QuaroFen.Smartcard.Reader.Artemis.DataModels;
using QuaroFen.Smartcard.Reader.Artemis.Protocols;
using Xunit;

namespace QuaroFen.Tests.SmartcardReaderArtemis
{
    public class ProtocolAndDataModelFactoryTests
    {
        [Theory]
        [InlineData(FrameProtocol.EnumType.ElbeTo, Classification.LowFrequency)]
        [InlineData(FrameProtocol.EnumType.MAGSTRIPE, Classification.LowFrequency)]
        [InlineData(FrameProtocol.EnumType.MagStripe, Classification.MagStripe)]
        [InlineData(FrameProtocol.EnumType.CT, Classification.Contact)]
        [InlineData(FrameProtocol.EnumType.DESFire, Classification.HighFrequency)]
        public void ProtocolFactoryClassifiesEachFrameProtocol(FrameProtocol.EnumType type, Classification expected)
        {
            // ElbeTo and MAGSTRIPE both count as low frequency, while the separate MagStripe
            // member gets its own class. Each case checks that the returned protocol also keeps
            // the requested type.
            Protocol protocol = new DefaultProtocolFactory().Get(type);

            Assert.Equal(type, protocol.Type);
            Assert.Equal(expected, protocol.Classification);
        }

        [Fact]
        public void ProtocolFactoryHasNoProtocolForAutoAndListsItFirst()
        {
            var factory = new DefaultProtocolFactory();

            // AUTO has no protocol object, yet GetAll still yields a slot for it: the leading null
            // among its 14 entries.
            Assert.Null(factory.Get(FrameProtocol.EnumType.AUTO));
            var all = factory.GetAll().ToList();
            Assert.Equal(14, all.Count);
            Assert.Null(all[0]);
        }

        [Fact]
        public void OemFactoryGivesSystemModelsAndNoneForCustomerApps()
        {
            var factory = new OemDataModelsFactory();

            // IsType checks the exact type. ConfigurationDataCard gets SystemDataModel and
            // Prox_app gets plain DataModel, while UKPolice_app and CicBank get null. GetAll never
            // yields a model whose type IsCustomerApp accepts.
            Assert.IsType<SystemDataModel>(factory.Get(DataModelType.ConfigurationDataCard));
            Assert.Null(factory.Get(DataModelType.UKPolice_app));
            Assert.Null(factory.Get(DataModelType.CicBank));
            Assert.IsType<DataModel>(factory.Get(DataModelType.Prox_app));
            Assert.DoesNotContain(factory.GetAll(), dm => OemDataModelsFactory.IsCustomerApp(dm.Type));
        }

        [Theory]
        [InlineData(DataModelType.ChUID, DataModelType.ChUID_app)]
        [InlineData(DataModelType.CanCsn, DataModelType.CanCsn_app)]
        [InlineData(DataModelType.Inspection, DataModelType.Inspection)]
        [InlineData(DataModelType.Prox_app, DataModelType.Prox_app)]
        public void NativeDataModelsTranslateToTheirDotNetApp(DataModelType native, DataModelType expected)
        {
            // ChUID and CanCsn map to their _app types, and Inspection and Prox_app map to
            // themselves.
            Assert.Equal(expected, DataModelsFactory.Translate(native));
        }
    }
}
