/*
 * Each member is one bit, so a set of categories is an OR of them; for example AudioVisual | CSN
 * is 17, and None means no category.
 */
using System;

namespace QuaroFen.ArtemisManager.Portable.Models
{
    [Flags]
    public enum ConfigurationCategoryType
    {
        None = 0,
        AudioVisual = 1,
        Credentials = 1<<1, //  2
        BLESettings = 1<<2, // 4
        ControllerCommuication = 1<<3, //8
        CSN = 1<<4, //16
        MetalTuning = 1<<5, // 32
        IntelligentPowerManagement = 1<<6, // 64
        VelocityCheck = 1<<7, // 128
        
        Other = 1<<20 // 1048576
    }
}
