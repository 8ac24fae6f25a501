/*
 * Gives ISO 14443B its own configuration, data-manipulation and fields-order types. Each one
 * passes its arguments to the matching shared base class, so it uses the same byte layout.
 */
namespace QuaroFen.Smartcard.Reader.OK5x27.Configuration
{
    public class ISO14443BConfiguration : SeosConfiguration
    {
        public ISO14443BConfiguration() : base() { }
        public ISO14443BConfiguration(string encoded) : base(encoded) { }
    }

    public class ISO14443BDataManipulationFormat : SeosDataManipulationFormat
    {
        public ISO14443BDataManipulationFormat() : base() { }
        public ISO14443BDataManipulationFormat(string encoded) : base(encoded) { }
    }

    public class ISO14443BFieldsOrder : SeosFieldsOrder
    {
        public ISO14443BFieldsOrder(FieldsOrderValue value1, FieldsOrderValue value2) : base(value1, value2) { }
        public ISO14443BFieldsOrder(string encoded) : base(encoded) { }
    }
}
