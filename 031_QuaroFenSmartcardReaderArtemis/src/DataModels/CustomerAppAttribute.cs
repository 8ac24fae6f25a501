using System;

namespace QuaroFen.Smartcard.Reader.Artemis.DataModels
{
    /// <summary>
    ///     Marks a data model type as a customer application.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)]
    public class CustomerAppAttribute : Attribute
    {
        /// <summary>
        ///     Constructor.
        /// </summary>
        public CustomerAppAttribute()
        {
        }
    }
}
