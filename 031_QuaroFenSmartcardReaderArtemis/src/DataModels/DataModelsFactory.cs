/*
 * Lazily yields the data model Get returns for each DataModelType value.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using QuaroFen.Smartcard.Reader.Artemis.Protocols;

namespace QuaroFen.Smartcard.Reader.Artemis.DataModels
{
  public partial class DataModelsFactory : IDataModelsFactory
  {
    #region IDataModelsFactory
    public IEnumerable<DataModel> GetAll()
    {
      foreach (var type in Enum.GetValues(typeof(DataModelType)))
      {
        var dm = Get((DataModelType)type);
        // Null results are skipped, so the sequence can hold fewer items than the enum.
        if (dm != null)
          yield return dm;
      }
    } 
    #endregion
  }
}
