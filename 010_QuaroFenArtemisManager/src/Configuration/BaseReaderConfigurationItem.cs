/*
 * Base for reader configuration items: assigning Value stores the hex string and immediately calls
 * the subclass Parse, so every assignment, including those in constructors, updates parsed state.
 */
using QuaroFen.ArtemisManager.Models;
using Newtonsoft.Json.Linq;

namespace QuaroFen.ArtemisManager.Configuration
{
    public abstract class BaseReaderConfigurationItem : IReaderConfigurationItem
    {
        protected string _value;

		protected abstract void Parse(string value);
        
        public string Value
        {
            get
            {
				return _value;
            }
			set
            {
				_value = value;
                Parse(value);
            }
        }

		public string OID { get; protected set; }
    }
}
