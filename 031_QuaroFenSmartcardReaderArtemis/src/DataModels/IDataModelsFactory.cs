/*
 * Interface that returns the DataModel for one DataModelType, or every model at once.
 */
using System.Collections.Generic;

namespace QuaroFen.Smartcard.Reader.Artemis.DataModels
{
    public interface IDataModelsFactory
    {
        DataModel Get(DataModelType type);

        IEnumerable<DataModel> GetAll();
    }
}
