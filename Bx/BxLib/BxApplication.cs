// BxApplication: the application helpers of the framework that the production-planning code calls (file loading).
using System.IO;

namespace BxLib
{
    public static class BxApplication
    {
        /// <summary>The whole content of a file (e.g. the company logo).</summary>
        public static byte[] LoadBinaryFile(string fileName)
        {
            return File.ReadAllBytes(fileName);
        }
    }
}
