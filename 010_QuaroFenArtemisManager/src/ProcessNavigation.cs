/*
 * Results the service workflows return to tell the caller where to go next.
 * ConfigurationUpgradeService.RunAsync returns Complete or FatalError, and KeyRollingService
 * returns Complete, NotApplicable or FatalError. Members are numbered implicitly, so inserting one
 * shifts every later value.
 */
namespace QuaroFen.ArtemisManager
{
    public enum ProcessNavigation
    {
        PerformInspection,
        PerformIdentification,
        NativeCoreFwUpgrade,
        NativeSamFwUpgrade,
        SmartModuleFwUpgrade,
        NordicFwUpgrade,
        PerformConfiguration,
        PerformDiscovery,
        ContinueNativeCoreFwUpgrade,
        BackToNativeSamFwUpgrade,
        BaseAssembliesLoading,
        SeosAdminCardAppPreProvisioning,
        SeosAdminCardAssemblyLoading,
        AdditionalAssembliesLoading,
        AllAssembliesLoading,
        Complete,
        FatalError,
        NotApplicable,
        Next,
        Error,
        Cancel,
        StartUpgrade,
        SamUpgrade,
        SmartModuleUpgrade,
        NordicUpgrade,
        AssemblyUpgrade,
        AssemblyTail,
        AssemblyFinalization,
        ProvisioningAssembly,
        PageNativeUpgradeStatus
    }
}
