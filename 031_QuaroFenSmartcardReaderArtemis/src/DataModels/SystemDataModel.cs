using QuaroFen.Asn1.Messaging.Artemis;
using QuaroFen.Smartcard.Reader.Artemis.Modules;

namespace QuaroFen.Smartcard.Reader.Artemis.DataModels
{
    /// <summary>
    /// System data model.
    /// </summary>
    public class SystemDataModel : DataModel
    {
        /// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="type">The data model type.</param>
        public SystemDataModel(DataModelType type):base(type)
        {

        }
    }


}
