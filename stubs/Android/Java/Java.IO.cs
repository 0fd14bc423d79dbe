// Stand-in for Java.IO.File (Mono.Android): a path on the device's file system.
using System;

namespace Java.IO
{
    public class File : Java.Lang.Object
    {
        readonly string path;

        public File(string pathname)
        {
            if (pathname == null)
                throw new ArgumentNullException(nameof(pathname));
            path = pathname;
        }

        public File(File parent, string child)
        {
            if (child == null)
                throw new ArgumentNullException(nameof(child));
            path = parent == null ? child : System.IO.Path.Combine(parent.path, child);
        }

        public string Path
        {
            get { return path; }
        }

        public string AbsolutePath
        {
            get { return System.IO.Path.GetFullPath(path); }
        }

        public string Name
        {
            get { return System.IO.Path.GetFileName(path); }
        }

        public bool Exists()
        {
            return System.IO.File.Exists(path) || System.IO.Directory.Exists(path);
        }

        public override string ToString()
        {
            return path;
        }
    }
}
