// Stand-in for Java.IO.File (Mono.Android): a path on the device's file system.
namespace Java.IO
{
    public class File : Java.Lang.Object
    {
        readonly string path;

        public File(string pathname)
        {
            path = pathname;
        }

        public File(File parent, string child)
        {
            path = System.IO.Path.Combine(parent.path, child);
        }

        public string AbsolutePath => System.IO.Path.GetFullPath(path);
    }
}
