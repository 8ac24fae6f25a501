namespace QuaroFen.ArtemisManager
{
    /// <summary>
    /// Possible states the readers can be in.
    /// 
    /// NotDetermined: No determination done yet.
    /// 
    /// MobileSeosAdminCardAuthentication: AID for the 'Pre-shared with Artemis Device Key Set'-App was received.
    /// 
    /// MobileSeosAdminCardOperation: After successfully MSC authentication of the mobile device.
    /// 
    /// MobileSeosAdminCardOperationPostReset: After the ElbetoAdmin application sends 'reader reset', the M4 sends 'Start Communicating', which is
    /// not the Select Application Identifier. We already know that the reader it´s the ElbetoAdmin App, because of the SamReset event.
    /// 
    /// BleUartPassThrough: BulkData passthough/legacy operator pass through, handled inside sam module
    /// 
    /// NfcPassThrough: BulkData passthough/legacy operator pass through, handled inside sam module
    /// 
    /// BleUartLegacyPassTrough: Artemis_1_133 and above, BulkData passthough/legacy operator pass through, handled inside sam module
    /// 
    /// NfcCoreBootloadMode: When being in the MSC 'DoCoreBootloadMode' or in Sig Config Manager's 'NFC bootload',
    /// indicates NFC usage. Must also respond with Operation selector response.
    /// 
    /// BleCoreBootloadMode: When being in the MSC 'DoCoreBootloadMode' or in Sig Config Manager's 'UART bootload'
    /// and 'BLE bootload', indicates UART or BLE usage. Must also respond with Operation Selector response.
    /// 
    /// StandardSeosAuthentication: Signals that the AID for standard Seos authentication has been received
    /// 
    /// ReadyForSerialAccess: Ready to receive SNMP messages.
    /// 
    /// BLEExtInBleSpecilMode: The BLE extension has been reset and clients have to reconnect in order to continue a special operation like
    /// performing a firmware upgrade.
    /// </summary>
    public enum ReaderState
    {
        /// <summary>
        /// Order is implicit, so inserting a member shifts the numeric values after it.
        /// </summary>
        NotDetermined,
        MobileSeosAdminCardAuthentication,
        MobileSeosAdminCardOperation,
        MobileSeosAdminCardOperationPostReset,
        BleUartPassThrough,
        NfcPassThrough,
        BleUartLegacyPassThrough,
        NfcCoreBootloadMode,
        BleCoreBootloadMode,
        SamBootloadMode,
        StandardSeosAuthentication,
        ReadyForSerialAccess,
        BLEExtInBleSpecilMode,
        SilentState,
        UnknownAID
    }
}
