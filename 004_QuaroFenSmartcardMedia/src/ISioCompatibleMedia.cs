/*
 * Media that also exposes a Type string alongside the IMedia card data.
 */
using System;

namespace QuaroFen.Smartcard.Media
{
    public interface ISioCompatibleMedia : IMedia
    {
        string Type { get; }
    }
}
