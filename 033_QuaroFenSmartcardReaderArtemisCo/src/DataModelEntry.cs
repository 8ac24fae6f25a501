namespace QuaroFen.Smartcard.Reader.Artemis.Configuration
{
    using QuaroFen.Smartcard.Reader.Artemis.DataModels;
    using System;

    /// <summary>
    /// Represents a Frame Protocol Data Model
    /// </summary>
    public abstract class DataModelEntry
        : IEquatable<DataModelEntry>
    {
        DataModelType m_dataModelType;
        ushort m_reportHoldingDelay;
        OperationFlags m_operationFlags;
        CardType m_rfCardType;
        LedColor m_rfActivityLedColor;

        /// <summary>
        /// Returns the encoded structure
        /// </summary>
        public abstract byte[] Encoded { get; }

        /// <summary>
        /// Initializes a new DataModelEntry
        /// </summary>
        public DataModelEntry(DataModelType dataModelType, ushort reportHoldingDelay, OperationFlags operationFlags,
            CardType rfCardType, LedColor rfActivityLedColor)
        {
            m_dataModelType = dataModelType;
            m_reportHoldingDelay = reportHoldingDelay;
            m_operationFlags = operationFlags;
            m_rfCardType = rfCardType;
            m_rfActivityLedColor = rfActivityLedColor;
        }

        public DataModelType Type { get { return m_dataModelType; } }

        public ushort ReportHoldingDelay { get { return m_reportHoldingDelay; } }

        public OperationFlags OperationFlags { get { return m_operationFlags; } }

        public CardType CardType { get { return m_rfCardType; } }

        public LedColor RfActivityLedColor { get { return m_rfActivityLedColor; } }

        /// <summary>
        /// Parses the specified encoded data into a strongly typed Configuration Entry object.
        /// </summary>
        public static DataModelEntry Parse(byte[] data)
        {
            // The length alone picks the release: 6 bytes is the R3 layout, 9 bytes is R8. Any
            // other length throws.
            if (data.Length == 6)
                return DataModelEntry_R3.Parse(data);
            if (data.Length == 9)
                return DataModelEntry_R8.Parse(data);
            throw new NotSupportedException("DataModelEntry.Parse(...).");
        }

        /// <summary>
        /// Parses the specified encoded data into a strongly typed Configuration Entry object and updates it to the R8 format.
        /// </summary>
        public static DataModelEntry Parse_R3_to_R8(byte[] data)
        {
            DataModelEntry dataModelEntry = DataModelEntry.Parse(data);
            // The entry is parsed in whichever layout matches the length, then its type is
            // translated and rebuilt as R8. For an R8 input this translates a type that is already
            // R8.
            return new DataModelEntry_R8(DataModels.DataModelsFactory.Translate(dataModelEntry.Type),
                                         dataModelEntry.ReportHoldingDelay, dataModelEntry.OperationFlags,
                                         dataModelEntry.CardType, dataModelEntry.RfActivityLedColor);
        }

        /// <summary>
        /// Creates a new instance of the DataModelEntry class that represents the latest Artemis release.
        /// </summary>
        /// <param name="dataModelType">Format Type Identifier of the Data Model.</param>
        /// <param name="reportHoldingDelay">Specifies the time to wait after valid presentation has occurred, in units of 0.1 seconds. An RF card that remains within the field for this time will not produce subsequent activations.</param>
        /// <param name="operationFlags">Determines whether to enable additional operations such as sending Mifare Classic authenticate or wiegand facility code.</param>
        /// <param name="rfCardType">Set to "-1" when this data model applies to all RF card technologies. Otherwise, set this value to filter what type of RF Card technology to apply this data model to.</param>
        /// <param name="rfActivityLedColor">Sets the color of the LED during RF activity.</param>
        /// <returns>Returns a new instance of these settings.</returns>
        public static DataModelEntry Create(DataModelType dataModelType, ushort reportHoldingDelay, OperationFlags operationFlags,
            CardType rfCardType, LedColor rfActivityLedColor)
        {
            return Create(dataModelType, reportHoldingDelay, operationFlags, rfCardType, rfActivityLedColor, ReleaseIdentifier.Latest);
        }

        /// <summary>
        /// Creates a new instance of the DataModelEntry class.
        /// </summary>
        /// <param name="dataModelType">Format Type Identifier of the Data Model.</param>
        /// <param name="reportHoldingDelay">Specifies the time to wait after valid presentation has occurred, in units of 0.1 seconds. An RF card that remains within the field for this time will not produce subsequent activations.</param>
        /// <param name="operationFlags">Determines whether to enable additional operations such as sending Mifare Classic authenticate or wiegand facility code.</param>
        /// <param name="rfCardType">Set to "-1" when this data model applies to all RF card technologies. Otherwise, set this value to filter what type of RF Card technology to apply this data model to.</param>
        /// <param name="rfActivityLedColor">Sets the color of the LED during RF activity.</param>
        /// <param name="targetRelease">Target Release enumerator.</param>
        /// <returns>Returns a new instance of these settings.</returns>
        public static DataModelEntry Create(DataModelType dataModelType, ushort reportHoldingDelay, OperationFlags operationFlags,
            CardType rfCardType, LedColor rfActivityLedColor, Release targetRelease)
        {
            // R8 and later releases get a 4-byte type that has been translated through the
            // factory. Earlier releases keep the 1-byte type as it was given.
            if (targetRelease >= Release.R8)
                return new DataModelEntry_R8(DataModelsFactory.Translate(dataModelType),
                                             reportHoldingDelay, operationFlags, rfCardType, rfActivityLedColor);
            else
                return new DataModelEntry_R3(dataModelType, reportHoldingDelay, operationFlags, rfCardType, rfActivityLedColor);
        }

        #region IEquatable<DataModelEntry> Members

        /// <summary>
		/// Determines whether the specified System.Object is equal to the current System.Object.
		/// </summary>
        public bool Equals(DataModelEntry other)
        {
            // Equality compares only the card type and the translated model type. This lets an R3
            // entry and an R8 entry for the same model match, and it ignores the delay, flags and
            // LED color. A null other throws.
            return CardType == other.CardType &&
                DataModelsFactory.Translate(Type) == DataModelsFactory.Translate(other.Type);
        }

        #endregion
    }
}
