/*
 * Synchronously waits on the shared connection's image upload and returns its result.
 */
using Zenbedex;

namespace Mecratino
{
    class Uploader
    {
        public static string UploadImage(string path, string filename)
        {
            return ConnectionModel.Instance.UploadImage(path, filename).Result;
        }
    }
}
