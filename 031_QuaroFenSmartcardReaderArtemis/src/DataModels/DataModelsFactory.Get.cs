using System;
using System.Reflection;

namespace QuaroFen.Smartcard.Reader.Artemis.DataModels
{
  /// <summary>
  /// Creates a data model for every type; the reader's own card types (firmware upgrade,
  /// configuration and key roll cards) get a system data model.
  /// </summary>
  public partial class DataModelsFactory
  {
    private static readonly DataModelType[] SystemDataModels =
    {
      DataModelType.FirmwareUpgradeCard,
      DataModelType.ConfigurationDataCard,
      DataModelType.KeyRollUpgrade
    };

    public DataModelsFactory()
    {
    }

    public virtual DataModel Get(DataModelType type)
    {
      if (IsSystemDataModel(type))
        return new SystemDataModel(type);
      return new DataModel(type);
    }

    /// <summary>
    /// True for the reader's own card types, which the data model table always keeps.
    /// </summary>
    public static bool IsSystemDataModel(DataModelType type)
    {
      return Array.IndexOf(SystemDataModels, type) >= 0;
    }

    /// <summary>
    /// The .Net app that a native data model is translated to (its NativeTranslated attribute);
    /// any other type is returned unchanged.
    /// </summary>
    public static DataModelType Translate(DataModelType type)
    {
      FieldInfo field = typeof(DataModelType).GetField(type.ToString());
      if (field == null)
        return type;
      NativeTranslatedAttribute attribute = (NativeTranslatedAttribute)Attribute.GetCustomAttribute(field, typeof(NativeTranslatedAttribute), false);
      return attribute == null ? type : attribute.DotNetApp;
    }
  }
}
