/*
 * Holds a store version string in a public, mutable static field.
 */
using System;

namespace QuaroFen.ArtemisManager.Portable.Helpers
{
    public static class StoreVersionDetails
    {
        public static string Version;
    }

}
