/*
 * Keeps a process-wide cache of ReleaseInfo records read from a ReleaseVersion.config file and
 * answers lookups against it. When nothing is loaded yet, each lookup first calls the private
 * Load. That method searches candidate directories and calls Load(fileName) for the first file
 * that loads, which replaces the list under lockObject and then sets releasesLoaded. Lookups
 * compare SAM or core firmware IDs before versions, ignoring case, and return the first match in
 * file order. Most lookups swallow exceptions and fall back to Release.Any, "Not Found" or null,
 * and Latest caches the highest Release value that has a record.
 */
namespace QuaroFen.Smartcard.Reader.Artemis.Configuration
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Xml;
    using System.IO;
    using System.Reflection;

    /// <summary>
    /// Class to manage release information so the latest release of the specified firmware can be identified
    /// or the version level of the specified major release
    /// </summary>
    public static class ReleaseIdentifier
    {
        #region Fields

        /// <summary>
        /// Object used to manage synchronization
        /// </summary>
        private static readonly Object lockObject = new object();

        /// <summary>
        /// List of releases to manage version releases
        /// </summary>
        private static List<ReleaseInfo> releases;

        /// <summary>
        /// Indicates if releases are populated
        /// </summary>
        private static bool releasesLoaded = false;

        /// <summary>
        /// Release.Unknown means Latest has not found a value yet.
        /// </summary>
        private static Release latestRelease = Release.Unknown;

        #endregion

        #region Methods
        /// <summary>
        /// Identifies a release based on the version of the SAM
        /// </summary>
        /// <param name="samFirmwareId">SAM firmware version</param>
        /// <param name="samVersion">SAM version</param>
        /// <returns>Release identified</returns>
        public static Release FindRelease(string samFirmwareId, string samVersion, out ReleaseInfo releaseInfo)
        {
            // The out value stays null unless a record matches.
            releaseInfo = null;

            try
            {
                // If no file could be loaded the list may still be null. The resulting exception
                // is caught below and Release.Any is returned, the same as for a null argument.
                if (!releasesLoaded)
                    Load();

                //first try firmware id's
                foreach (ReleaseInfo release in releases)
                {
                    if (release.SamFirmwareId.ToLower() == samFirmwareId.ToLower())
                    {
                        releaseInfo = release;
                        return release.BaseRelease;
                    }
                }

                // Records without SAMversion hold "Unknown", so that string matches them here.
                foreach (ReleaseInfo release in releases)
                {
                    if (release.SamVersion.ToLower() == samVersion.ToLower())
                    {
                        releaseInfo = release;
                        return release.BaseRelease;
                    }
                }
            }
            catch { }

            return Release.Any;
        }

        /// <summary>
        /// Identifies a release based on the version of the SAM
        /// </summary>
        /// <param name="samFirmwareId">SAM firmware version</param>
        /// <param name="samVersion">SAM version</param>
        /// <returns>Release identified</returns>
        public static Release FindRelease(string samFirmwareId, string samVersion)
        {
            // Runs the same search as the overload above without reporting the matched record.
            try
            {
                if (!releasesLoaded)
                    Load();

                //first try firmware id's
                foreach (ReleaseInfo release in releases)
                {
                    if (release.SamFirmwareId.ToLower() == samFirmwareId.ToLower())
                    {
                        return release.BaseRelease;
                    }
                }

                //now try versions
                foreach (ReleaseInfo release in releases)
                {
                    if (release.SamVersion.ToLower() == samVersion.ToLower())
                    {
                        return release.BaseRelease;
                    }
                }
            }
            catch { }

            return Release.Any;
        }

        /// <summary>
        /// Mirrors FindRelease using the FWcontent and FWversion values, with the same fallback to
        /// Release.Any.
        /// </summary>
        public static Release FindCoreRelease(string coreFirmwareId, string coreVersion)
        {
            try
            {
                if (!releasesLoaded)
                    Load();

                //first try firmware id's
                foreach (ReleaseInfo release in releases)
                {
                    if (release.CoreFirmwareId.ToLower() == coreFirmwareId.ToLower())
                    {
                        return release.BaseRelease;
                    }
                }

                //now try versions
                foreach (ReleaseInfo release in releases)
                {
                    if (release.CoreVersion.ToLower() == coreVersion.ToLower())
                    {
                        return release.BaseRelease;
                    }
                }

            }
            catch { }

            return Release.Any;
        }

        /// <summary>
        /// isSam selects whether firmwareId is compared with the SAM or the core firmware ID. Only
        /// IDs are compared, never versions.
        /// </summary>
        public static string GetReleaseName(string firmwareId, bool isSam)
        {
            try
            {
                if (!releasesLoaded)
                    Load();

                foreach (ReleaseInfo release in releases)
                {
                    if (isSam)
                    {
                        if (release.SamFirmwareId.ToLower() == firmwareId.ToLower())
                        {
                            return release.DisplayName;
                        }
                    }
                    else
                    {
                        if (release.CoreFirmwareId.ToLower() == firmwareId.ToLower())
                        {
                            return release.DisplayName;
                        }
                    }
                }
            }
            catch { }

            return "Not Found";
        }

        /// <summary>
        /// Unlike the other lookups, the load runs outside the try, so a PathTooLongException from
        /// the directory scan reaches the caller.
        /// </summary>
        public static ReleaseInfo GetReleaseInfo(Release release)
        {
            ReleaseInfo retValue = null;

            if (!releasesLoaded)
                Load();

            try
            {
                foreach (var item in releases)
                {
                    // Among records of the requested release, a later one replaces the candidate
                    // only when all four versions compare greater or equal as strings, not
                    // numbers, so "10.0" sorts before "9.0". A record newer in one version but
                    // older in another leaves the candidate unchanged, and null is returned when
                    // no record matches.
                    if (item.BaseRelease == release)
                    {
                        if (retValue == null)
                        {
                            retValue = item;
                        }
                        else if (
                            String.Compare(item.SamVersion, retValue.SamVersion) >= 0
                            && String.Compare(item.CoreVersion, retValue.CoreVersion) >= 0
                            && String.Compare(item.SideCarVersion, retValue.SideCarVersion) >= 0
                            && String.Compare(item.SmartModuleVersion, retValue.SmartModuleVersion) >= 0
                            )
                        {
                            retValue = item;
                        }
                    }
                }
            }
            catch { }

            return retValue;
        }

        private static bool releaseExists(Release release)
        {
            try
            {
                if (!releasesLoaded)
                    Load();

                // True when at least one record has this base release; a failed load gives false.
                return releases.Any(x => x.BaseRelease == release);
            }
            catch { }

            return false;
        }

        /// <summary>
        /// Loads the released version information
        /// </summary>
        /// <param name="fileName">name of file with the data to load</param>
        public static void Load(string fileName)
        {
            // The file must exist, and a missing one fails before the current list is touched.
            Guard.Against<FileNotFoundException>(!File.Exists(fileName), "ReleaseIdentifier.Load: File not found {0}", fileName);

            lock (lockObject)
            {
                // The list is replaced first. A parse error after this leaves it empty or partial,
                // while releasesLoaded keeps its previous value.
                releases = new List<ReleaseInfo>();

                //open and process XML Files
                var doc = new XmlDocument();
                doc.Load(fileName);

                // Every setting element in the document counts, at any depth.
                var versionList = doc.GetElementsByTagName("setting");

                foreach (XmlElement version in versionList)
                {
                    // releaseName and description are required. When absent, the SAMversion,
                    // SNCversion, SMversion and FWversion values default to "Unknown" and the
                    // matching content IDs to an empty string.
                    string releaseName = version.Attributes["releaseName"].Value;
                    string displayName = version.Attributes["description"].Value;

                    string samVersion = "Unknown";
                    string coreVersion = "Unknown";

                    string sideCarVersion = "Unknown";
                    string smartModuleVersion = "Unknown";

                    if (version.Attributes["SAMversion"] != null)
                        samVersion = version.Attributes["SAMversion"].Value;

                    if (version.Attributes["SNCversion"] != null)
                        sideCarVersion = version.Attributes["SNCversion"].Value;

                    if (version.Attributes["SMversion"] != null)
                        smartModuleVersion = version.Attributes["SMversion"].Value;

                    if (version.Attributes["FWversion"] != null)
                        coreVersion = version.Attributes["FWversion"].Value;

                    string samFirmwareId = "";
                    string coreFirmwareId = "";

                    string sideCarFirmwareId = "";
                    string smartModuleFirmwareId = "";

                    if (version.Attributes["SAMcontent"] != null)
                        samFirmwareId = version.Attributes["SAMcontent"].Value;

                    if (version.Attributes["SNCcontent"] != null)
                        sideCarFirmwareId = version.Attributes["SNCcontent"].Value;

                    if (version.Attributes["SMcontent"] != null)
                        smartModuleFirmwareId = version.Attributes["SMcontent"].Value;

                    if (version.Attributes["FWcontent"] != null)
                        coreFirmwareId = version.Attributes["FWcontent"].Value;

                    releases.Add(new ReleaseInfo(
                        samFirmwareId,
                        coreFirmwareId,
                        sideCarFirmwareId,
                        smartModuleFirmwareId,
                        displayName,
                        releaseName,
                        samVersion,
                        coreVersion,
                        sideCarVersion,
                        smartModuleVersion));
                }
            }

            // Set only after the whole file has been read and the lock released.
            releasesLoaded = true;
        }

        /// <summary>
        /// Loads the ReleaseVersion.config file
        /// </summary>
        private static void Load()
        {
            // Candidate directories, lower-cased and without duplicates: the executing assembly's
            // directory first, then one entry per referenced assembly.
            List<string> tryDirs = new List<string>();

            string loadOk = String.Empty;

            AssemblyName[] references = Assembly.GetExecutingAssembly().GetReferencedAssemblies();

            tryDirs.Add(new FileInfo(Assembly.GetExecutingAssembly().Location).Directory.FullName.ToLower());

            for (int item = 0; item < references.Length; item++)
            {
                string path = String.Empty;

                // FileInfo treats the reference's display name as a relative file name, so its
                // directory resolves against the current working directory. A PathTooLongException
                // here is rethrown with that directory and the component name.
                try { path = new FileInfo(references[item].FullName).Directory.FullName.ToLower(); }
                catch (PathTooLongException)
                {
                    throw new PathTooLongException(String.Format("Couldbn't RUN: PathTooLongException\nLength limit exceeded on path:{0}," +
                        "\nfor component: {1}.", Directory.GetCurrentDirectory(), references[item].Name));
                }
                if (!tryDirs.Contains(path)) tryDirs.Add(path);
            }
            
            foreach (string Dirs in tryDirs)
            {
                // Stops at the first directory whose file loads, and a directory where loading
                // throws is skipped. If none succeed, releasesLoaded stays false and the next
                // lookup searches again.
                if (releasesLoaded) break;
                try
                {
                    loadOk = Dirs;
                    Load(Path.Combine(loadOk, @"ReleaseVersion.config"));
                    break;
                }
                catch { }
            }
        }
        
        #endregion

        public static Release Latest
        {

            get
            {
                // The result is cached once found. While no value above Unknown has a record, it
                // stays Unknown and is recomputed on each read.
                if (latestRelease == Release.Unknown)
                {
                    if (!releasesLoaded)
                        Load();

                    lock (lockObject)
                    {
                        // Enum values are visited in ascending order, skipping Any, and a value
                        // replaces the candidate only when it is larger and has a record. E.g. if
                        // only the members with underlying values 2 and 5 have records and both
                        // exceed Unknown, the result is the member with value 5.
                        Array enumValues = Enum.GetValues(typeof(Release));

                        Release item;

                        foreach (Object enumValue in enumValues)
                        {
                            item = (Release)enumValue;

                            if (item != Release.Any)
                            {
                                if (latestRelease < item)
                                {
                                    if (releaseExists(item))
                                    {
                                        latestRelease = item;
                                    }
                                }
                            }
                        }
                    }
                }

                return latestRelease;
            }
        }
    }
}
