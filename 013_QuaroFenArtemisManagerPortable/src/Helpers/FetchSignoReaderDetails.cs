/*
 * Provides reader details through one lazily created instance. It turns a work-order string into a
 * hardware description using HardwareIdentificationParser, and it matches a soft-charging license
 * digest against the compatibility table.
 */
using System;
using System.Linq;
using QuaroFen.ArtemisManager.Models;

namespace QuaroFen.ArtemisManager.Portable.Helpers;

public class FetchSignoReaderDetails
{
    private static FetchSignoReaderDetails _fetchSignoReaderDetails;
    private FetchSignoReaderDetails()
    {
    }

    public static FetchSignoReaderDetails GetInstance()
    {
        if (_fetchSignoReaderDetails == null)
        {
            _fetchSignoReaderDetails = new FetchSignoReaderDetails();
        }
        return _fetchSignoReaderDetails;
    }

    /// <summary>
    /// Returns null when the work order is null or empty, and also when parsing throws, so an
    /// unrecognized or malformed code is never raised from here.
    /// </summary>
    public SignoHardwareSkew GetSignoReaderType(string workOrder)
    {
        try
        {
            if (!string.IsNullOrEmpty(workOrder))
            {
                return new HardwareIdentificationParser().ParseWorkOrder(workOrder);
            }
        }
        catch (Exception) { }
        return null;
    }

    public string GetSignoSoftChargingProfile(SignoSoftChargingLicense signoSoftChargingLicense)
    {
        // Uses the first table item whose Digest equals the license's SHA1 digest, and falls back
        // to an empty string when nothing matches.
        var result = SoftChargingCompatibilityTable.GetInstance().GetSoftChargingCompatibilityTableItems().Where(x => x.Digest == signoSoftChargingLicense.SHA1DigestInfo).ToList();
        if (result.Count > 0)
        {
            return result.First().License;
        }
        return "";
    }
}
