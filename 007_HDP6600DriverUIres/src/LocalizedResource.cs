using System;
using System.Collections.Generic;           // for Dictionary
using System.IO;                            // for Path, Stream
using System.Reflection;                    // for Assembly
using System.Text.RegularExpressions;       // for Regex
using System.Threading;                     // for Thread

namespace HDP6600.DriverUI.res
{
    public class LocalizedResource
    {
        //  Resource DataAssembly
        private static Assembly _dataAssembly = null;

        //  Loaded Assembly Dictionary
        private static readonly Dictionary<string, Assembly> _libs = new Dictionary<string, Assembly>();

        //  (static) Load Resource Callback
        public static Assembly FindResource(object sender, ResolveEventArgs args)
        {
            //  Assembly name
            string name = new AssemblyName(args.Name).Name;

            //  return if Assembly is already loaded.
            Assembly asm;
            // The cache is a plain Dictionary with no lock, so resolve callbacks arriving on
            // several threads at once can race here.
            if (_libs.TryGetValue(name, out asm)) { return asm; }

            //  Load Resource DataAssembly first
            if (!LoadResourceDataAssembly()) { return asm; }

            //  Resolve Assembly Name
            string resName = ResolveResourceAssemblyName(name);

            //  Load resource from DataAssembly to memory.
            using (Stream stream = _dataAssembly.GetManifestResourceStream(resName))
            {
                if (stream != null)
                {
                    // Reads the whole embedded library into a byte array and loads it from memory,
                    // so no separate file for each language has to exist on disk. The length is
                    // cast to int, so a resource must stay under 2 GB.
                    asm = Assembly.Load(new BinaryReader(stream).ReadBytes((int)stream.Length));
                }
            }
            // A null result is cached as well, so a name that was not found is not searched again
            // on later requests, even if the culture changes.
            _libs[name] = asm;  //update assembly dictionary
            return asm;     //  Assembly that was found.
        }

        //  Load Resource DataAssembly
        private static bool LoadResourceDataAssembly()
        {
            //  return if Resource DataAssembly is already loaded.
            if (_dataAssembly != null) { return true; }

            // Load DataAssembly
            // Keep running by returning as false even if Exception occurs. 
            try
            {
                // gets directory
                Assembly entryAssembly = Assembly.GetExecutingAssembly();
                // The data library is expected next to this assembly's own file, not the host
                // process's directory.
                string nowDirectory = Path.GetDirectoryName(entryAssembly.Location);

                // concatenats Resource DataAssembly name with its directory.
                string dataAssembly = entryAssembly.GetName().Name;
                // Every occurrence of "RES" in the assembly name is replaced, in any letter case,
                // not only a suffix.
                dataAssembly = Regex.Replace(dataAssembly, "RES", "RESDATA", RegexOptions.IgnoreCase);
                _dataAssembly = Assembly.LoadFrom(Path.Combine(nowDirectory, dataAssembly + ".dll"));

                //  return as true if Resource DataAssembly was loaded successfully.
                return true;
            }
            catch (Exception)
            {
                //continu..
            }

            //  return as false if Exception occurs.
            return false;
        }

        //  Resolve Resource Assembly Name
        private static string ResolveResourceAssemblyName(string shortName)
        {
            //  return if Resource DataAssembly is not loaded.
            if (_dataAssembly == null) { return shortName; }

            // resolve resource assembly full name based on thread's current UI Culture Name(=two letter).
            string cultureName = Thread.CurrentThread.CurrentUICulture.TwoLetterISOLanguageName + "." + shortName + ".dll";

            // gets resource assembly full name in problem ,if partial matched.
            foreach (string resName in _dataAssembly.GetManifestResourceNames())
            {
                // Partial match: the first resource name that contains "xx.Name.dll" anywhere
                // wins, so the order of the manifest names decides between similar names.
                if (-1 < resName.IndexOf(cultureName, StringComparison.OrdinalIgnoreCase))
                {
                    return resName;
                }
            }

            // return Name that is no change when the Name is not found.
            return shortName;
        }
    }
}
