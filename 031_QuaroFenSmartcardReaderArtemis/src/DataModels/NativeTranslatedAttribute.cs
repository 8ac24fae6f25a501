using System;

namespace QuaroFen.Smartcard.Reader.Artemis.DataModels
{
    /// <summary>
    ///     Informs that the Data model is supported natively.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)]
    public class NativeTranslatedAttribute : Attribute
    {
        /// <summary>
        ///     Constructor.
        /// </summary>
        /// <param name="dotNetApp">Native DML.</param>
        public NativeTranslatedAttribute(DataModelType dotNetApp)
        {
            // The native data model is fixed when the attribute is applied and can only be read
            // afterwards.
            SetDotNetApp(dotNetApp);
        }

        /// <summary>
        /// Set only from the constructor; no public setter exists.
        /// </summary>
        private DataModelType m_dotNetApp;

        /// <summary>
        ///     The equivalent native App concerning Data Model is supported.
        /// </summary>
        public DataModelType DotNetApp
        {
            get { return m_dotNetApp; }
        }

        private void SetDotNetApp(DataModelType value)
        {
            m_dotNetApp = value;
        }
    }
}
