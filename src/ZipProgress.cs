/*
 * Extracts every entry of a zip archive under a destination folder, reporting a ZipProgress after
 * each entry with the count done and the entry total. Each entry's path is resolved, and one that
 * falls outside the destination stops extraction with an IOException. With isTemp, the first
 * folder of each nested entry gets a _temp suffix.
 */
using System;
using System.IO;
using System.IO.Compression;

namespace Launcher
{
    public class ZipProgress
    {
        public int Total { get; set; }
        public int Processed { get; set; }
    }

    public static class ZipArchiveExtensions
    {
        /// <summary>
        /// すべてのエントリを展開し、1件ごとに進捗を通知する
        /// isTemp なら最上位フォルダを「フォルダ名_temp」として書き出す
        /// </summary>
        public static void ExtractToDirectory(this ZipArchive source, string destinationDirectoryName, IProgress<ZipProgress> progress, bool overwrite, bool isTemp)
        {
            // The trailing separator stops the prefix check below from accepting a sibling folder,
            // such as game2 when the destination is game.
            string destination = Path.GetFullPath(destinationDirectoryName) + Path.DirectorySeparatorChar;
            int processed = 0;
            foreach (ZipArchiveEntry entry in source.Entries)
            {
                string name = entry.FullName;
                int top = name.IndexOf('/');
                // "Game/Data/a.bin" becomes "Game_temp/Data/a.bin". A root-level name (top is -1)
                // or one with a leading slash (top is 0) stays as it is.
                if (isTemp && top > 0)
                {
                    name = name.Substring(0, top) + "_temp" + name.Substring(top);
                }

                string path = Path.GetFullPath(Path.Combine(destination, name));
                // After GetFullPath removes any ../ segments, a name that escapes the destination
                // is rejected. Entries written before it remain on disk.
                if (!path.StartsWith(destination, StringComparison.Ordinal))
                {
                    throw new IOException("Zip entry is outside the destination directory: " + entry.FullName);
                }

                if (name.EndsWith("/"))
                {
                    Directory.CreateDirectory(path);
                }
                else
                {
                    // Creates missing parent folders, because an archive need not list directory
                    // entries. With overwrite false, an existing file makes ExtractToFile throw
                    // IOException.
                    Directory.CreateDirectory(Path.GetDirectoryName(path)!);
                    entry.ExtractToFile(path, overwrite);
                }

                processed++;
                progress.Report(new ZipProgress { Total = source.Entries.Count, Processed = processed });
            }
        }
    }
}
