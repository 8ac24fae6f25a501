using System;
using System.Reflection;

namespace QuaroFen.Asn1.Messaging.Artemis.Support
{
    /// <summary>
    /// A leaf property of a message element with the value it holds on that element.
    /// </summary>
    public class Asn1Property
    {
        private readonly PropertyInfo property;
        private readonly object value;

        public Asn1Property(PropertyInfo property, object element)
        {
            Guard.Against<ArgumentNullException>(property == null, "Property is required.");
            this.property = property;
            value = element == null ? null : property.GetValue(element, null);
        }

        /// <summary>
        /// The name of the property on the element's class.
        /// </summary>
        public string Name
        {
            get { return property.Name; }
        }

        /// <summary>
        /// True when a value is held and it fits the property's type.
        /// </summary>
        public bool HasValidValue
        {
            get { return value != null && property.PropertyType.IsInstanceOfType(value); }
        }

        public object ValidatedValue
        {
            get
            {
                Guard.Against<InvalidOperationException>(!HasValidValue, string.Format("Property {0} has no valid value.", Name));
                return value;
            }
        }
    }
}
