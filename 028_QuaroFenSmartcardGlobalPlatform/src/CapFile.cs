/*
 * Collects the component byte streams of a zip archive into one list per component, then joins
 * them into a single binary with a tag-and-length prefix and reads values out of it. Load fills
 * the lists by matching entry names. LoadBinary must run before BinarySize, HeaderOffSet, FileAid
 * and HashBlock, which guard against a missing binary. FileAid, HashBlock, Version and AppletAid
 * are worked out on first read and cached in fields. The component getters create empty lists on
 * first access, so the loader can append to any of them.
 */
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using Ionic.Zip;
namespace QuaroFen.Smartcard.GlobalPlatform
{
public class CapFile
{
    /// <summary>
    /// Binary built by LoadBinary, null until then, which is what BinaryLoaded reports.
    /// </summary>
    private List<byte> u;
    /// <summary>
    /// Count of prefix bytes in u before the header begins, 3 or 4 once a prefix is added.
    /// </summary>
    private int v;
    private List<byte> w;
    private List<byte> x;
    /// <summary>
    /// Cached version, where 0 means not yet computed.
    /// </summary>
    private float y;
    private List<byte> z;
    private List<byte> aa;
    private List<byte> ab;
    private List<byte> ac;
    private List<byte> ad;
    private List<byte> ae;
    private List<byte> af;
    private List<byte> ag;
    private List<byte> ah;
    private List<byte> ai;
    private List<byte> aj;
    private List<byte> ak;
    private List<byte> al;
    public CapFile()
    {
    }
    public static CapFile Load (string file)
    {
        QuaroFen.Guard.NullOrEmptyString (file, LookupStrings.o (-1750205897));
        // A missing file raises FileNotFoundException with the path in its message.
        QuaroFen.Guard.Against < FileNotFoundException > (!File.Exists (file), string.Format (LookupStrings.o (-1750205896), file));
        // The file is opened through a StreamReader and its underlying stream is read as a zip
        // archive.
        return Load (new StreamReader (file).BaseStream);
    }
    public static CapFile Load (Stream streamCap)
    {
        CapFile capFile = new CapFile();
        using (ZipFile zip = ZipFile.Read (streamCap))
        {
            foreach (ZipEntry entry in zip.Entries)
            {
                List<byte> target;
                // Names are lowercased and tested by substring in this fixed order, so the first
                // match picks the list, and entries that match none are skipped.
                string name = entry.FileName.ToLower();
                if (name.Contains (LookupStrings.o (-1750205947)))
                {
                    target = capFile.Header;
                }
                else if (name.Contains (LookupStrings.o (-1750205944)))
                {
                    target = capFile.Directory;
                }
                else if (name.Contains (LookupStrings.o (-1750205832)))
                {
                    target = capFile.Import;
                }
                else if (name.Contains (LookupStrings.o (-1750205841)))
                {
                    target = capFile.Applet;
                }
                else if (name.Contains (LookupStrings.o (-1750205870)))
                {
                    target = capFile.ConstantPool;
                }
                else if (name.Contains (LookupStrings.o (-1750205885)))
                {
                    target = capFile.Class;
                }
                else if (name.Contains (LookupStrings.o (-1750205513)))
                {
                    target = capFile.Method;
                }
                else if (name.Contains (LookupStrings.o (-1750205510)))
                {
                    target = capFile.StaticField;
                }
                else if (name.Contains (LookupStrings.o (-1750205527)))
                {
                    target = capFile.ReferenceLocation;
                }
                else if (name.Contains (LookupStrings.o (-1750205541)))
                {
                    target = capFile.Export;
                }
                else if (name.Contains (LookupStrings.o (-1750205554)))
                {
                    target = capFile.Descriptor;
                }
                else if (name.Contains (LookupStrings.o (-1750205447)))
                {
                    target = capFile.Debug;
                }
                else
                {
                    continue;
                }
                using (MemoryStream stream = new MemoryStream())
                {
                    entry.Extract (stream);
                    // The stream is rewound after Extract so the whole entry is read back, and a
                    // second matching entry appends to the same list.
                    stream.Position = 0;
                    byte[] buffer = new byte[stream.Length];
                    stream.Read (buffer, 0, buffer.Length);
                    target.AddRange (buffer);
                }
            }
        }
        return capFile;
    }
    public void LoadBinary (bool includeDescriptor)
    {
        u = new List<byte>();
        // Header goes first, so the AID offset used in LoadFileAid counts from the header's start.
        u.AddRange (z);
        if (HasDebug)
        {
            // With debug data present, Directory must hold at least 27 bytes, and bytes 25 and 26
            // are zeroed in Directory itself before it is appended.
            if (aa.Count < 27)
            {
                throw new GPException (GPStatus.InvalidCapFile, LookupStrings.o (-1750205459));
            }
            aa[25] = 0x00;
            aa[26] = 0x00;
        }
        // Components follow in this fixed order; Debug is never included and Descriptor only on
        // request.
        u.AddRange (Directory);
        u.AddRange (Import);
        u.AddRange (Applet);
        u.AddRange (Class);
        u.AddRange (Method);
        u.AddRange (StaticField);
        u.AddRange (Export);
        u.AddRange (ConstantPool);
        u.AddRange (ReferenceLocation);
        if (includeDescriptor)
        {
            u.AddRange (Descriptor);
        }
        // Unless the data already starts with 196, a 196 tag and a length are put in front: 129
        // plus one length byte for up to 255 bytes, else 130 plus two big-endian bytes. For 300
        // bytes the prefix is 196, 130, 1, 44 and v becomes 4. If the data already starts with
        // 196, v keeps its previous value, which is 0 on a new object.
        if (u[0] != (byte)196)
        {
            if (u.Count <= 255)
            {
                u.Insert (0, (byte)u.Count);
                u.Insert (0, (byte)129);
                v = 3;
            }
            else
            {
                int length = u.Count;
                u.Insert (0, (byte)length);
                u.Insert (0, (byte)(length >> 8));
                u.Insert (0, (byte)130);
                v = 4;
            }
            u.Insert (0, (byte)196);
        }
    }
    public List<byte> Binary
    {
        get
        {
            return u;
        }
    }
    public bool BinaryLoaded
    {
        get
        {
            return (u != null);
        }
    }
    public int BinarySize
    {
        get
        {
            // The count includes the prefix bytes.
            QuaroFen.Guard.Against < System.InvalidOperationException > (!BinaryLoaded, LookupStrings.o (-1750205490));
            return u.Count;
        }
    }
    public int HeaderOffSet
    {
        get
        {
            QuaroFen.Guard.Against < System.InvalidOperationException > (!BinaryLoaded, LookupStrings.o (-1750205571));
            return v;
        }
    }
    public List<byte> FileAid
    {
        get
        {
            QuaroFen.Guard.Against < System.InvalidOperationException > (!BinaryLoaded, LookupStrings.o (-1750206293));
            // The AID is parsed on first read and then served from w.
            if (w == null)
            {
                LoadFileAid();
            }
            return w;
        }
    }
    public List<byte> HashBlock
    {
        get
        {
            QuaroFen.Guard.Against < System.InvalidOperationException > (!BinaryLoaded, LookupStrings.o (-1750206256));
            if (x == null)
            {
                x = new List<byte>();
                // SHA-1 covers everything after the prefix, from HeaderOffSet to the end of the
                // binary.
                x.AddRange (SHA1.Create().ComputeHash (u.ToArray(), HeaderOffSet, u.Count - HeaderOffSet));
            }
            return x;
        }
    }
    public bool HasDebug
    {
        get
        {
            // Reads the field directly so asking does not create an empty Debug list.
            if (al == null)
            {
                return false;
            }
            return (al.Count > 0);
        }
    }
    public float Version
    {
        get
        {
            if (y == 0f)
            {
                // Byte 8 of the header is the major part and byte 7 the minor part, so 2 and 1
                // give 201 / 100 = 2.01. A result of 0 is not cached and is recomputed on every
                // read.
                y = (float)(z[8]) * 100f + (float)(z[7]);
                y /= 100f;
            }
            return y;
        }
    }
    public List<byte> Header
    {
        get
        {
            if (z == null)
            {
                z = new List<byte>();
            }
            return z;
        }
    }
    public List<byte> Directory
    {
        get
        {
            if (aa == null)
            {
                aa = new List<byte>();
            }
            return aa;
        }
    }
    public List<byte> Import
    {
        get
        {
            if (ab == null)
            {
                ab = new List<byte>();
            }
            return ab;
        }
    }
    public List<byte> Applet
    {
        get
        {
            if (ac == null)
            {
                ac = new List<byte>();
            }
            return ac;
        }
    }
    public List<byte> AppletAid
    {
        get
        {
            if (ad == null)
            {
                LoadAppletAids();
            }
            return ad;
        }
    }
    public List<byte> Class
    {
        get
        {
            if (ae == null)
            {
                ae = new List<byte>();
            }
            return ae;
        }
    }
    public List<byte> Method
    {
        get
        {
            if (af == null)
            {
                af = new List<byte>();
            }
            return af;
        }
    }
    public List<byte> StaticField
    {
        get
        {
            if (ag == null)
            {
                ag = new List<byte>();
            }
            return ag;
        }
    }
    public List<byte> Export
    {
        get
        {
            if (ah == null)
            {
                ah = new List<byte>();
            }
            return ah;
        }
    }
    public List<byte> ConstantPool
    {
        get
        {
            if (ai == null)
            {
                ai = new List<byte>();
            }
            return ai;
        }
    }
    public List<byte> ReferenceLocation
    {
        get
        {
            if (aj == null)
            {
                aj = new List<byte>();
            }
            return aj;
        }
    }
    public List<byte> Descriptor
    {
        get
        {
            if (ak == null)
            {
                ak = new List<byte>();
            }
            return ak;
        }
    }
    public List<byte> Debug
    {
        get
        {
            if (al == null)
            {
                al = new List<byte>();
            }
            return al;
        }
    }
    private void LoadFileAid()
    {
        w = new List<byte>();
        // The AID length byte sits 12 bytes into the header, so with a 3-byte prefix it is u[15]
        // and the AID starts at u[16].
        int offSet = 12 + HeaderOffSet;
        int length = u[offSet++];
        // A length that runs past the end of the binary is rejected before any byte is copied.
        if (u.Count < offSet + length)
        {
            throw new GPException (GPStatus.InvalidCapFile, LookupStrings.o (-1750206451));
        }
        for (int i = 0; i < length; i++)
        {
            w.Add (u[offSet + i]);
        }
        if (!ValidAidLength (w))
        {
            throw new GPException (GPStatus.InvalidAID, LookupStrings.o (-1750206353));
        }
    }
    private void LoadAppletAids()
    {
        ad = new List<byte>();
        // Byte 3 of the Applet component is the applet count and must be at least 1. Byte 4 is the
        // length of the first AID, whose bytes start at index 5, so only the first applet's AID is
        // read. Unlike FileAid, this does not need the binary.
        if (Applet[3] < 1)
        {
            throw new GPException (GPStatus.InvalidCapFile, LookupStrings.o (-1750206400));
        }
        for (int i = 0; i < Applet[4]; i++)
        {
            ad.Add (Applet[5 + i]);
        }
        if (!ValidAidLength (ad))
        {
            throw new GPException (GPStatus.InvalidAID, LookupStrings.o (-1750206041));
        }
    }
    private bool ValidAidLength (List<byte> array)
    {
        // An AID is valid with 5 to 16 bytes inclusive, so lengths 4 and 17 fail.
        return (!(array.Count < 5) && !(array.Count > 16));
    }
}
}
