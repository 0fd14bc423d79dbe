// Stand-in for Realms.RealmConfiguration: where the store's file is and which classes it holds.
using System;
using System.IO;

namespace Realms
{
    public class RealmConfiguration
    {
        readonly string path;

        /// <summary>
        /// A relative path is taken inside the device's data folder (ZENBEDEX_DATA, else
        /// &lt;temp&gt;/zenbedex-device), resolved each time the file is opened.
        /// </summary>
        public RealmConfiguration(string optionalPath = null)
        {
            path = string.IsNullOrEmpty(optionalPath) ? "default.realm" : optionalPath;
        }

        public Type[] ObjectClasses { get; set; }

        public ulong SchemaVersion { get; set; }

        public string DatabasePath
        {
            get
            {
                if (Path.IsPathRooted(path))
                    return Path.GetFullPath(path);
                var dir = Environment.GetEnvironmentVariable("ZENBEDEX_DATA");
                if (string.IsNullOrEmpty(dir))
                    dir = Path.Combine(Path.GetTempPath(), "zenbedex-device");
                return Path.GetFullPath(Path.Combine(dir, path));
            }
        }
    }
}
