/*
 * Size helpers over files on disk. They convert a unit count to bytes, check one file or a set
 * against a byte limit, format a size readably and take a path's last folder segment.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using dsDotNetUtils.Constants;

namespace dsDotNetUtils.Utils.General
{
    public static class FileUtils
    {
        public static long ToBytes(FileUnit unit, long size)
        {
            // Shifts by 10 bits per unit step, e.g. 5 MB is 5 << 20 = 5,242,880 bytes.
            return size << (10 * (int)unit);
        }

        public static bool IsFileSizeValid(string path, long maxBytes)
        {
            return new FileInfo(path).Length <= maxBytes;
        }

        public static bool IsMaximumSizeOfFilesReached(IEnumerable<string> paths, long maxBytes)
        {
            // True only when the total is strictly over the limit; a total equal to it passes.
            return paths.Sum(path => new FileInfo(path).Length) > maxBytes;
        }

        /// <summary>
        /// Readable size of a file, e.g. "2.5 MB".
        /// </summary>
        public static string GetSizeReadable(string path)
        {
            double size = new FileInfo(path).Length;
            var unit = FileUnit.B;
            // Divides until below 1024 or at GB, e.g. 2,621,440 bytes becomes 2560 KB and then 2.5
            // MB.
            while (size >= 1024 && unit < FileUnit.GB)
            {
                size /= 1024;
                unit++;
            }
            return $"{Math.Round(size, 1)} {unit}";
        }

        /// <summary>
        /// Last segment of a path, e.g. "b" of "/a/b/".
        /// </summary>
        public static string GetFolderName(string path)
        {
            // Trailing separators are trimmed first, because GetFileName returns an empty string
            // for "/a/b/".
            return Path.GetFileName(path.TrimEnd('/', '\\'));
        }
    }
}
