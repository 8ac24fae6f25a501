/*
 * Bit flags naming reader admin operations, stored in a uint so several can be combined with
 * bitwise OR. Each operation from ResetSystem to EnterModuleBootloadMode has its own bit.
 * KeyRollingService sends EnableInterpretedPassthrough as its operation selection.
 */
using System;

namespace QuaroFen.ArtemisManager
{
    [Flags]
    public enum AdminOperation : uint
    { 

        None                                    = 0x00000000,
        ResetSystem                             = 0x00000001,
        EnterSamBootloadMode                    = 0x00000002,
        EnterCoreBootloadMode                   = 0x00000004,
        EnableNativePassthrough                 = 0x00000008,
        EnterBLESpecialMode                     = 0x00000010,
        TimeWindowExtension                     = 0x00000020,
        EnableInspection                        = 0x00000040,
        EnableInterpretedPassthrough            = 0x00000080,
        DeleteSeosAdmin                         = 0x00000100,
        ResetSystemAfterNordicUpgrade           = 0x00000200,
        EnterModuleBootloadMode                 = 0x00000400,
        /// <summary>
        /// Illegal uses the top bit, which lies outside All, so All never includes it.
        /// </summary>
        Illegal                                 = 0x80000000,
        /// <summary>
        /// 0x7FF sets exactly bits 0 to 10, one per named operation; None and Illegal are not part
        /// of it.
        /// </summary>
        All                                     = 0x000007FF,
    }
}
