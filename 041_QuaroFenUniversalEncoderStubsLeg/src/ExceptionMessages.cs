/*
 * Each constant's name joins a type and one of its arguments, and its value is that argument's
 * name exactly as it is spelled in that type.
 */
namespace QuaroFen.UniversalEncoder.Stubs.LegacyConfigCardProgrammer
{
    /// <summary>
    /// Argument names reported by the Guard checks of the legacy config card programmer and its
    /// parameters.
    /// </summary>
    internal static class ExceptionMessages
    {
        /// <summary>
        /// Each value must match the property or parameter it reports. Renaming one of them without
        /// changing the value here makes the check report a name that no longer exists.
        /// </summary>
        public const string m_LegacyConfigCardKeyChangeParameters_CurrentCardDebitKeyOid = "CurrentCardDebitKeyOid";
        public const string m_LegacyConfigCardKeyChangeParameters_CurrentReaderDebitKeyOid = "CurrentReaderDebitKeyOid";
        public const string m_LegacyConfigCardKeyChangeParameters_NewReaderDebitKeyOid = "NewReaderDebitKeyOid";
        public const string m_LegacyConfigCardProgrammer_keyOid = "keyOid";
        public const string m_LegacyConfigCardProgrammer_parameters = "parameters";
        public const string m_LegacyConfigCardProgrammer_defaultTransportDebitKeyOid = "defaultTransportDebitKeyOid";
        public const string m_LegacyConfigCardProgrammer_defaultTransportCreditKeyOid = "defaultTransportCreditKeyOid";
        public const string m_LegacyConfigCardProgrammer_newDebitKeyOid = "newDebitKeyOid";
        public const string m_LegacyConfigCardProgrammer_newCreditKeyOid = "newCreditKeyOid";
    }
}
