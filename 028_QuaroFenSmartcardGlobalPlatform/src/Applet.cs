/*
 * Copies an embedded resource from an assembly into a temporary file, takes a display name from
 * the resource name and parses the file as a CapFile. Load sets FilePath, Name and Cap in that
 * order, while Aid is only ever set from outside.
 */
using System.IO;
using System.Reflection;
namespace QuaroFen.Smartcard.GlobalPlatform
{
public class Applet
{
    private string q;
    private string r;
    private string s;
    private CapFile t;
    public Applet()
    {
    }
    public string FilePath
    {
        get
        {
            return q;
        }
        set
        {
            // The guard rejects null or empty paths before the field changes.
            QuaroFen.Guard.NullOrEmptyString (value, LookupStrings.o (-1750205775));
            q = value;
        }
    }
    public string Aid
    {
        get
        {
            return r;
        }
        set
        {
            // Same null-or-empty rule as FilePath.
            QuaroFen.Guard.NullOrEmptyString (value, LookupStrings.o (-1750205775));
            r = value;
        }
    }
    public string Name
    {
        get
        {
            return s;
        }
    }
    public CapFile Cap
    {
        get
        {
            return t;
        }
        set
        {
            t = value;
        }
    }
    public bool Load (string resourceName)
    {
        // GetCallingAssembly resolves to the assembly whose code called this overload, so the
        // resource is looked up there.
        return Load (resourceName, Assembly.GetCallingAssembly());
    }
    public bool Load (string resourceName, Assembly assembly)
    {
        QuaroFen.Guard.NullArgument (assembly, LookupStrings.o (-1750205787));
        QuaroFen.Guard.NullOrEmptyString (resourceName, LookupStrings.o (-1750205782));
        // These guards run before the try block, so their exceptions reach the caller instead of
        // becoming a false result.
        QuaroFen.Guard.Against < System.ArgumentException > (!resourceName.EndsWith (LookupStrings.o (-1750205817)), LookupStrings.o (-1750205816));
        bool result = false;
        try
        {
            // Each call gets a new temporary file name, with one part of it replaced.
            FilePath = Path.GetTempFileName().Replace (LookupStrings.o (-1750205731), LookupStrings.o (-1750205754));
            using (Stream input = assembly.GetManifestResourceStream (resourceName))
            {
                byte[] buffer = new byte[input.Length];
                input.Read (buffer, 0, buffer.Length);
                using (FileStream output = new FileStream (FilePath, FileMode.Create))
                {
                    output.Write (buffer, 0, buffer.Length);
                }
            }
            string[] test = resourceName.Split (new char[] { '.' });
            // Name is the dot-separated segment before the last one, so "Res.Wallet.ext" gives
            // "Wallet".
            s = test[test.Length - 2];
            Cap = CapFile.Load (FilePath);
            result = true;
        }
        catch
        {
        }
        // Any failure after the guards leaves result false, though FilePath and possibly Name may
        // already have been changed.
        return result;
    }
    public override string ToString()
    {
        if (!string.IsNullOrEmpty (Name))
        {
            return Name;
        }
        return string.Empty;
    }
}
}
