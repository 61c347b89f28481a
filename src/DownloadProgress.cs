/*
 * Mutable progress snapshot passed through EventManager to update the download progress bar and
 * its message.
 */
namespace Launcher
{
    public class DownloadProgress
    {
        public long ContentLength = 0;
        public long ReadByte = 0;
        public string ContentLengthUnit;
        public long Per = 0;
        public long RemainingSec = 0;
        public long Mbs = 0;

        public string Message = string.Empty;
    }
}
