using QuaroFen.Smartcard.Reader.Artemis.Configuration.Oids;

namespace QuaroFen.Smartcard.Reader.Artemis.Configuration
{
  /// <summary>
  /// Class to represent one configuration item that can be set on the readers
  /// </summary>
  public class ConfigurationItem : System.IEquatable<ConfigurationItem>
  {
    /// <summary>Format of one byte in an item value.</summary>
    public const string HexFormat = "X2";
    protected const string COMMAND_CODE_SET_MEDIA_OUTPUT = Data.MEDIA_OUTPUT;
    protected const string COMMAND_CODE_READ_MIFARE_OUTPUT_FORMAT = Data.MIFARE_SIO;

    private string _value, _expectedKCV, _oid, _description;

    /// <summary>
    /// Default constructor for derived classes. Do not call directly.
    /// </summary>
    protected ConfigurationItem()
    {
    }
    /// <summary>
    /// Constructor that creates a new configuration item for the given OID with the given value.
    /// </summary>
    /// <param name="oid">The OID of the configuration item</param>
    public ConfigurationItem(string oid)
      : this(oid, string.Empty)
    {
    }

    /// <summary>
    /// Constructor that creates a new configuration item for the given OID with the given value.
    /// </summary>
    /// <param name="oid">The OID of the configuration item</param>
    /// <param name="value">The value to set for the configuration item</param>
    public ConfigurationItem(string oid, string value)
      : this(oid, value, string.Empty)
    {
    }

    /// <summary>
    /// Constructor that creates a new configuration item for the given OID with the given value.
    /// </summary>
    /// <param name="oid">The OID of the configuration item</param>
    /// <param name="value">The value to set for the configuration item</param>
    /// <param name="description">The description which was read from XML file</param>
    public ConfigurationItem(string oid, string value, string description)
    : this(oid, value, description, string.Empty)
    {
    }

    /// <summary>
    /// Constructor that creates a new configuration item for the given OID with the given value.
    /// </summary>
    /// <param name="oid">The OID of the configuration item</param>
    /// <param name="value">The value to set for the configuration item</param>
    /// <param name="description">The description which was read from XML file</param>
    /// <param name="expectedKCV">For key OIDs, KCV the key should have after being set</param>
    public ConfigurationItem(string oid, string value, string description, string expectedKCV)
    {
      // Each property setter upper-cases its input, so every argument must be non-null: a null
      // here throws NullReferenceException. The shorter constructors pass string.Empty for the
      // missing parts.
      this.Oid = oid;
      this.Value = value;
      this.Description = description;
      this.ExpectedKCV = expectedKCV;
    }

    public string Oid
    {
      get { return _oid; }

      set
      {
        // Upper-casing uses the current culture. Because it happens on every assignment,
        // identifiers given in different letter cases compare as equal.
        _oid = value.ToUpper();
      }
    }

    /// <summary>
    /// The value to set for the configuration item
    /// </summary>
    public string Value
    {
      get { return _value; }

      set
      {
        _value = value.ToUpper();
      }
    }

    /// <summary>
    /// The description which was read from XML file
    /// </summary>
    public string Description
    {
      get { return _description; }
      set
      {
        _description = value.ToUpper();
      }
    }

    /// <summary>
    /// For key OIDs, the KCV the key should have after being set
    /// </summary>
    public string ExpectedKCV
    {
      get { return _expectedKCV; }

      set
      {
        _expectedKCV = value.ToUpper();
      }
    }

    /// <summary>
    /// Determines if two Configuration items are identical.
    /// </summary>
    /// <param name="other">The other Configuration item to compare against.</param>
    /// <returns><see langword="true"/> if this instance and <paramref name="other"/> are the same; otherwise, <see langword="false"/>.</returns>
    public bool AreEqual(ConfigurationItem other)
    {
      // Unlike Equals, this also requires the same Value. Description and ExpectedKCV are never
      // compared. Passing a null item throws.
      return (this.Oid == other.Oid && this.Value == other.Value);
    }

    /// <summary>
    /// Determines if the specified object is equal to the current object.
    /// </summary>
    /// <param name="other">Object to compare to this instance</param>
    /// <returns>True if the specified object is the same as this instance</returns>
    public bool Equals(ConfigurationItem other)
    {
      // Identity is the OID alone, so two items for the same OID with different values are equal
      // here. Passing a null item throws.
      return (this.Oid == other.Oid);
    }

    /// <summary>
    /// Returns a hash code for this instance.
    /// </summary>
    /// <param name="obj">The object to calculate the hash.</param>
    /// <returns>A hash code for this instance, suitable for use in hashing algorithms and data structures like a hash table. </returns>
    public int GetHashCode(ConfigurationItem obj)
    {
      // Hashes only the OID, matching Equals, so equal items give equal hash codes.
      return obj.Oid.GetHashCode();
    }

    /// <summary>
    /// Returns a hash code for this instance based on the OID, matching Equals.
    /// </summary>
    public override int GetHashCode()
    {
      return _oid == null ? 0 : _oid.GetHashCode();
    }

    /// <summary>
    /// Returns a <see cref="System.String"/> that represents the current object.
    /// </summary>
    /// <returns>
    /// A <see cref="System.String"/> that represents the current object.
    /// </returns>
    public override string ToString()
    {
      string itemName = string.Empty;
      // A description takes priority over the OID's looked-up name.
      if (!string.IsNullOrEmpty(this.Description))
      {
        itemName += string.Format("{0} - ", this.Description);
      }
      else
      {
        itemName = OidNames.GetOidName(this.Oid);
      }
      // For example, description "pin" and value "0a" give "PIN -  -> 0A", with two spaces from
      // the separator already appended to the description.
      return string.Format("{0} -> {1}", itemName, this.Value);
    }
  }
}
