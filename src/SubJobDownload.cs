/*
 * Streams an HTTP response into a file and reports progress through EventManager. A report goes
 * out only when the whole-number percent changes. Sizes in each report are divided by the unit
 * that Util.UnitIndex picks for the total length, so the total and the bytes read share one unit.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Net;

namespace Launcher
{
    /// <summary>
    /// URLのファイルをダウンロードして進捗を通知する
    /// </summary>
    class SubJobDownload
    {
        public void Start(string url, string filePath)
        {
            var request = (HttpWebRequest)WebRequest.Create(url);
            // Both are in milliseconds: Timeout covers GetResponse, and ReadWriteTimeout covers
            // each read from the response stream.
            request.Timeout = CONST.DOWNLOAD_TIMEOUTSEC * 1000;
            request.ReadWriteTimeout = CONST.DOWNLOAD_TIMEOUTSEC * 1000;

            using (var response = (HttpWebResponse)request.GetResponse())
            using (var input = response.GetResponseStream())
            using (var output = new FileStream(filePath, FileMode.Create, FileAccess.Write))
            {
                // This is -1 when the server sends no length; per then stays 0, so only the first
                // chunk produces a report.
                long length = response.ContentLength;
                int unit = Util.UnitIndex(length);
                // For example, 3,000,000 bytes gives unit 2 (MB), unitSize 1,048,576, and a
                // reported ContentLength of 2 by integer division.
                long unitSize = (long)Math.Pow(1024, unit);
                var stopwatch = Stopwatch.StartNew();
                var buffer = new byte[81920];
                long readByte = 0;
                long lastPer = -1;
                int read;
                while ((read = input.Read(buffer, 0, buffer.Length)) > 0)
                {
                    output.Write(buffer, 0, read);
                    readByte += read;

                    // Integer percent: 1,500,000 read of 3,000,000 gives 50. Because lastPer
                    // starts at -1, the first chunk always reports.
                    long per = length > 0 ? readByte * 100 / length : 0;
                    if (per == lastPer)
                    {
                        continue;
                    }
                    lastPer = per;

                    // The floor on elapsed seconds avoids dividing by zero on a first read that
                    // finishes almost instantly.
                    double bytesPerSec = readByte / Math.Max(stopwatch.Elapsed.TotalSeconds, 0.001);
                    // RemainingSec divides the bytes left by the average rate since the start:
                    // 1,000,000 bytes left at 500,000 B/s gives 2.
                    EventManager.SendUpdateProgressBar(this, new DownloadProgress
                    {
                        ContentLength = length / unitSize,
                        ReadByte = readByte / unitSize,
                        ContentLengthUnit = Util.BYTE_UNITS[unit],
                        Per = per,
                        RemainingSec = (long)((length - readByte) / bytesPerSec),
                        //0以下は解凍中として表示されるので最低1
                        Mbs = Math.Max(1, (long)(bytesPerSec / (1024 * 1024))),
                        Message = CONST_MESSAGE.PROGRESSBAR_DOWNLOAD,
                    });
                }
            }
        }
    }
}
