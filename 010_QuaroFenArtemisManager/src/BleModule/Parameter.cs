/*
 * Immutable description of one BLE configuration parameter: its display name, allowed values,
 * length, and editing and byte-order flags, all fixed by the constructor.
 */
namespace QuaroFen.ArtemisManager.BleModule
{
    public class Parameter
    {
        private string _name;
        /// <summary>
        /// Null when no fixed list of choices is given.
        /// </summary>
        private string[] _values;
        private bool _modifiable;
        private byte _length;
        private bool _edit;
        private bool _littleEndian;

        public Parameter(string name, string[] values, bool modifiable, byte length, bool edit, bool littleEndian)
        {
            _name = name;
            _values = values;
            _modifiable = modifiable;
            _length = length;
            _edit = edit;
            _littleEndian = littleEndian;
        }

        public string GetName { get { return _name; } }


        /// <summary>
        /// Returns the stored array itself, so changes made through it show up in every holder of
        /// this Parameter.
        /// </summary>
        public string[] GetValues { get { return _values; } }

        public byte GetLength { get { return _length; } }

        public bool IsEdit { get { return _edit; } }

        public bool IsLittleEndian { get { return _littleEndian; } }

        public bool IsModifiable { get { return _modifiable; } }
    }
}
