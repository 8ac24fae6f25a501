namespace QuaroFen.Smartcard.Reader.Artemis.Configuration
{
    using System;

    /// <summary>
    /// Attribute for specifying enumerator decimal values.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)]
    public class DecimalValueAttribute 
        : Attribute
    {
        double m_val;
        public DecimalValueAttribute(double value)
        {
            this.SetValue(value);
        }

        /// <summary>
        /// Gets the double value of this enumerator.
        /// </summary>
        public double Value
        {
            get { return m_val; }
        }

        void SetValue(double x)
        {
            m_val = x;
        }
    }
}
