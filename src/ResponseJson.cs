/*
 * Data shapes for System.Text.Json: a request carrying md5 and size, and responses for maintenance
 * status, release versions, launcher and client versions, executable downloads, and news with
 * banners. JsonPropertyName maps each JSON key to a property. Properties without it, such as md5
 * and releaseNote, use the property name itself, matched case-sensitively by default.
 */
using System.Collections.Generic;
using System.Text.Json.Serialization;

namespace Launcher
{
    public class RequestJson
    {
        [JsonPropertyName("md5")]
        public string md5 { get; set; }

        /// <summary>
        /// size is a string here, while the response types hold size as a long.
        /// </summary>
        [JsonPropertyName("size")]
        public string size { get; set; }
    }

    public class ResponseJson
    {
        [JsonPropertyName("is_maintenance")]
        public bool is_maintenance { get; set; }

        [JsonPropertyName("version")]
        public string version { get; set; }

        [JsonPropertyName("message")]
        public string message { get; set; }
    }

    public class ResponseReleaseVersionJson
    {
        [JsonPropertyName("id")]
        public int id { get; set; }

        [JsonPropertyName("uploaded_at")]
        public string dateAndTime { get; set; }

        public string releaseNote { get; set; }
    }

    public class ResponseVersionJson
    {
        [JsonPropertyName("id")]
        public int id { get; set; }

        /// <summary>
        /// Read by JobCheckGameVersion and stored in ConfigFile.ClientVersion, so it must be
        /// System.Version text such as "1.2.3".
        /// </summary>
        [JsonPropertyName("clientVersion")]
        public string clientVersion { get; set; }

        /// <summary>
        /// JobGameDL takes the download file name from the last segment of this URL, without its
        /// query.
        /// </summary>
        [JsonPropertyName("clientUrl")]
        public string clientUrl { get; set; }

        [JsonPropertyName("launcherVersion")]
        public string launcherVersion { get; set; }

        [JsonPropertyName("launcherUrl")]
        public string launcherUrl { get; set; }

        /// <summary>
        /// Compared with the lowercase hex from FileHash.CalcMD5 using ordinal Equals, so the
        /// server value must also be lowercase.
        /// </summary>
        public string md5 { get; set; }

        /// <summary>
        /// The JSON key is NextSize, not size. The value is compared as bytes with the drive's free
        /// space before the download.
        /// </summary>
        [JsonPropertyName("NextSize")]
        public long size { get; set; }
    }

    public class ResponseExeUrlJson
    {
        [JsonPropertyName("id")]
        public int id { get; set; }

        [JsonPropertyName("download_url")]
        public string url { get; set; }

        [JsonPropertyName("size")]
        public long size { get; set; }

        [JsonPropertyName("version")]
        public string version { get; set; }

        public string md5 { get; set; }

        [JsonPropertyName("release_notes")]
        public string releaseNote { get; set; }
    }

    public class ResponseNewsJson
    {
        [JsonPropertyName("news")]
        public List<NewsInfo> newsInfoList { get; set; }

        [JsonPropertyName("banner")]
        public List<BannerInfo> bannerInfoList { get; set; }

        /// <summary>
        /// These are structs, so list items are copied when read out, and a missing key leaves the
        /// default 0 or null.
        /// </summary>
        public struct NewsInfo
        {
            [JsonPropertyName("id")]
            public int id { get; set; }

            [JsonPropertyName("category")]
            public int category { get; set; }

            [JsonPropertyName("url")]
            public string url { get; set; }

            [JsonPropertyName("title")]
            public string title { get; set; }
        }

        public struct BannerInfo
        {
            [JsonPropertyName("id")]
            public int id { get; set; }

            /// <summary>
            /// displayOrder is passed on to the banner subscribers unchanged; nothing here sorts
            /// the list.
            /// </summary>
            [JsonPropertyName("displayOrder")]
            public int displayOrder { get; set; }

            [JsonPropertyName("url")]
            public string url { get; set; }

            [JsonPropertyName("imgUrl")]
            public string imgUrl { get; set; }
        }
    }
}
