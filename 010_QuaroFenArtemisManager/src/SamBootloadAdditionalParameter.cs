namespace QuaroFen.ArtemisManager
{
    /// <summary>
    /// Perform with SamBootloadMode. DoNothing instead of DoBootload in OperationSelectorResponse
    /// </summary>
    public enum SamBootloadAdditionalParameter
    {
        /// <summary>
        /// Perform only SAM bootload in MandatoryAssenblies folder.
        /// </summary>
        None,
        /// <summary>
        /// Perform SAM bootload by deleting OptionalAssemblies and LowLevelAssemblies folder.
        /// </summary>
        DeleteAllAssemblies,
        /// <summary>
        /// Perform SAM bootload by keeping BaseAssemblySettings.xml, but deleting LowLevelAssemblies.
        /// </summary>
        KeepBaseFramework,
    }
}
