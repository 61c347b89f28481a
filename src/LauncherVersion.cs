/*
 * Holds one launcher version record read from JSON, with each property bound to its lowercase JSON
 * key.
 */
using System.Text.Json.Serialization;

namespace Launcher
{

    public class LauncherVersion
    {
        // JsonPropertyNameによる対応付けを行う
        [JsonPropertyName("id")]
        public int id { get; set; }

        [JsonPropertyName("version")]
        public string? version { get; set; }

        [JsonPropertyName("md5")]
        public string? md5 { get; set; }

        [JsonPropertyName("url")]
        public string? url { get; set; }

        [JsonPropertyName("size")]
        public long size { get; set; }
    }
}
