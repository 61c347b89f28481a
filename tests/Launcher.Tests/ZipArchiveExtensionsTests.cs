/*
 * Tests an ExtractToDirectory extension on ZipArchive against an in-memory archive holding a Top/
 * folder entry, Top/a.txt and Top/sub/b.txt. With both boolean arguments true, one test expects
 * the files under Top_temp, an existing file replaced, and one progress report per entry. With
 * both false, the other test expects an existing file to make extraction throw IOException and to
 * stay unchanged.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using Xunit;

namespace Launcher.Tests
{
    public class ZipArchiveExtensionsTests
    {
        /// <summary>
        /// Keeps every progress report in arrival order so a test can check the sequence of counts.
        /// </summary>
        sealed class Reports : IProgress<ZipProgress>
        {
            public readonly List<ZipProgress> List = new List<ZipProgress>();
            public void Report(ZipProgress value) => List.Add(value);
        }

        static ZipArchive Archive()
        {
            var stream = new MemoryStream();
            // leaveOpen lets the stream outlive this writing archive, whose disposal writes the
            // zip's central directory; the stream is then rewound and reopened for reading.
            using (var zip = new ZipArchive(stream, ZipArchiveMode.Create, leaveOpen: true))
            {
                foreach (var (name, text) in new[] { ("Top/", ""), ("Top/a.txt", "new"), ("Top/sub/b.txt", "b") })
                {
                    var entry = zip.CreateEntry(name);
                    // The "Top/" entry gets no content, so it stays a bare directory entry.
                    if (text.Length > 0)
                    {
                        using var writer = new StreamWriter(entry.Open());
                        writer.Write(text);
                    }
                }
            }
            stream.Position = 0;
            return new ZipArchive(stream);
        }

        [Fact]
        public void ExtractsEveryEntryIntoTheTempTopFolderAndReportsEachOne()
        {
            string destination = StandIn.NewFolder();
            Directory.CreateDirectory(Path.Combine(destination, "Top_temp"));
            // An existing a.txt holding "old" lets the test see whether extraction replaces it.
            File.WriteAllText(Path.Combine(destination, "Top_temp", "a.txt"), "old");
            var reports = new Reports();

            using (var zip = Archive())
            {
                zip.ExtractToDirectory(destination, reports, true, true);
            }

            Assert.Equal("new", File.ReadAllText(Path.Combine(destination, "Top_temp", "a.txt")));
            Assert.Equal("b", File.ReadAllText(Path.Combine(destination, "Top_temp", "sub", "b.txt")));
            Assert.False(Directory.Exists(Path.Combine(destination, "Top")));
            // The directory entry counts too, so three entries give processed counts 1, 2 and 3.
            Assert.Equal(new[] { 1, 2, 3 }, reports.List.ConvertAll(r => r.Processed));
            Assert.All(reports.List, r => Assert.Equal(3, r.Total));
        }

        [Fact]
        public void WithoutOverwriteAnExistingFileStopsTheExtraction()
        {
            string destination = StandIn.NewFolder();
            Directory.CreateDirectory(Path.Combine(destination, "Top"));
            File.WriteAllText(Path.Combine(destination, "Top", "a.txt"), "old");

            using (var zip = Archive())
            {
                Assert.Throws<IOException>(() => zip.ExtractToDirectory(destination, new Reports(), false, false));
            }

            Assert.Equal("old", File.ReadAllText(Path.Combine(destination, "Top", "a.txt")));
        }
    }
}
