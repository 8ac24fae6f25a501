using System.Reflection;

namespace QuaroFen.Smartcard.Reader.Artemis.DataModels
{
    /// <summary>
    /// Creates data models, using the system data model for system types
    /// and no data model for customer applications.
    /// </summary>
    public class OemDataModelsFactory : DataModelsFactory
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        public OemDataModelsFactory() : base()
        {}


        /// <summary>
        /// Gets a data model providing its type.
        /// </summary>
        /// <param name="type">The data model type.</param>
        /// <returns>The data model by specifying its type.</returns>
        public override DataModel Get(DataModelType type)
        {
            // Stays null for customer applications, so callers must handle a null result.
            DataModel dataModel = null;

            // System types are checked first, so a type that is both system and customer still
            // gets a system data model.
            if (IsSystemDataModel(type))
            {
                dataModel = new SystemDataModel(type);
            }
            else if (!IsCustomerApp(type))
            {
                dataModel = new DataModel(type);
            }

            return dataModel;
        }

        /// <summary>
        /// Indicate if the Data Model is a Customer Application.
        /// </summary>
        /// <returns>True if the data model type is marked as a customer application.</returns>
        public static bool IsCustomerApp(DataModelType dm)
        {
            System.Type type = typeof(DataModelType);
            // Finds the enum field by the value's name, so the attribute must sit on that named
            // member.
            FieldInfo finfo = type.GetField(dm.ToString());
            // Inherited attributes are not searched; the marker must be on the field itself.
            CustomerAppAttribute[] attribs = (CustomerAppAttribute[])finfo.GetCustomAttributes(typeof(CustomerAppAttribute), false);
            if (attribs.Length > 0)
            {
                return true;
            }
            return false;
        }
    }
}
