using System.Drawing;

namespace dsDotNetUtils.Utils.Image
{
    public static class FileIcon
    {
        /// <summary>
        /// The 16x16 icon the system associates with the file.
        /// </summary>
        public static Icon GetSmallIcon(string path)
        {
            return new Icon(Icon.ExtractAssociatedIcon(path), 16, 16);
        }
    }
}
