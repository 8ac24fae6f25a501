/*
 * Defines two enumerations, one of ribbon types and one of transfer-film types, each running from
 * None = 0 to a LAST_ member.
 */
namespace HDP6600.DriverUI.dvm
{
    // RipRibbonName
    public enum RipRibbonName{
        None = 0,
        /// <summary>
        /// Later members take consecutive implicit values from 1, so inserting or reordering one
        /// renumbers all that follow; LAST_RIBBONNAME is 29 here.
        /// </summary>
        KStandard,
        KPremium,
        MonoColor,
        Metalic,
        KO,
        YMCKK,
        YMCKO,
        YMCKOK,
        BO,
        YMC,
        YMCKH,
        YMCBO,
        YMCKO_Half,
        YMCI,
        YMCKI,
        YMCKIKI,
        YMCK,
        YMCFKO,
        YMCFKOK,
        YMCFK,
        YMCFKK,
        YMCK_Half,
        YMCKK_Half,
        YMCIKH,
        DURABLE_YMCKI,
        YMCKOK_Half,
        YMCKOKO_Half,
        KI,
        LAST_RIBBONNAME,
    }

    // RipXferFilmName
    public enum RipXferFilmName{
        None = 0,             // Undefined
        Clear,                // Clear pattern
        Holographic,          // Holographic
        DurableClear,         // Durable Clear pattern
        DurableHolographic,   // Durable Holographic
        /// <summary>
        /// Implicitly 5, one past DurableHolographic.
        /// </summary>
        LAST_XFERFILMNAME
    }
}
