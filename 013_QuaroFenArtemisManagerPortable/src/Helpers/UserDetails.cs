/*
 * Picks the authorized account for a connected reader by matching the reader's admin configuration
 * against the user's authentication data. GetInstance lazily creates one shared instance.
 * GetUserInfo keeps no state of its own.
 */
using System;
using System.Linq;
using QuaroFen.ArtemisManager.Models;
using QuaroFen.ArtemisManager.Portable.Models;

namespace QuaroFen.ArtemisManager.Portable.Helpers;

public class UserDetails
{
    private static UserDetails instance;

    private UserDetails()
    {
    }

    public static UserDetails GetInstance()
    {
        if (instance == null)
            instance = new UserDetails();
        return instance;
    }

    public AuthorizedAccountInfo GetUserInfo(DeviceContext deviceContext,
        UserAuthenticationInfo userAuthenticationInfo)
    {
        AuthorizedAccountInfo? activeAccount;
        try
        {
            // Artemis and Standard profiles take the standard key reference directly, without
            // searching organizations.
            if (deviceContext.ReaderInfo.SeosAdminConfigurationType == SeosAdminConfigurationType.ArtemisProfile
                || deviceContext.ReaderInfo.SeosAdminConfigurationType == SeosAdminConfigurationType.StandardProfile)
            {
                activeAccount = userAuthenticationInfo.StandardKeyReference;
            }
            else
            {
                string reference = deviceContext.MobileAdminType;
                // Without a mobile admin type, the reference joins the soft key names with commas:
                // names A and B give "A,B", which matches only a key named exactly that, ignoring
                // case.
                if (reference == null)
                {
                    reference = string.Join(",", deviceContext.ReaderInfo.SeosAdminCardAppConfiguration.SoftKeyReferences.Select(x => x.Name));
                }
                // Takes the first case-insensitive name match across every organization's keys, or
                // null if none match.
                activeAccount = userAuthenticationInfo.organizations.SelectMany(x => x.keys).
                    FirstOrDefault(account => account.Reference.Name.ToLower() == reference.ToLower());
            }
        }
        catch (Exception ex)
        {
            // Any exception thrown during lookup yields null instead of propagating.
            activeAccount = null;
        }

        return activeAccount;
    }
}
