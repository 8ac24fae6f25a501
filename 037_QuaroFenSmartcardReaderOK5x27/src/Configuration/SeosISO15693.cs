/*
 * Gives ISO 15693 its own configuration, data-manipulation and fields-order types. Each one
 * forwards to the matching shared base class and uses the same encoded layout.
 */
namespace QuaroFen.Smartcard.Reader.OK5x27.Configuration
{
    public class ISO15693Configuration : SeosConfiguration
    {
        public ISO15693Configuration() : base() { }
        public ISO15693Configuration(string encoded) : base(encoded) { }
    }

    public class ISO15693DataManipulationFormat : SeosDataManipulationFormat
    {
        public ISO15693DataManipulationFormat() : base() { }
        public ISO15693DataManipulationFormat(string encoded) : base(encoded) { }
    }

    public class ISO15693FieldsOrder : SeosFieldsOrder
    {
        public ISO15693FieldsOrder(FieldsOrderValue value1, FieldsOrderValue value2) : base(value1, value2) { }
        public ISO15693FieldsOrder(string encoded) : base(encoded) { }
    }
}
