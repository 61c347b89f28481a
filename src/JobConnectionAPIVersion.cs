/*
 * Job that downloads the version JSON into context.Response, then downloads the news JSON and
 * raises the news and banner events with its lists. A network failure surfaces as WebException and
 * malformed JSON as JsonException, and JobManager catches both.
 */
using System;
using System.Linq;
using System.Net;
using System.Text.Json;
using Launcher.Properties;

namespace Launcher
{
    class JobConnectionAPIVersion : Job
    {
        public override bool Run(JobManager jobManager, Context context)
        {
            if (context.IsExit)
            {
                return false;
            }

            EventManager.SendUpdateWindow(this, new UpdateWindow(Resources.CheckingForGameVersion, false));

            using (var wc = new WebClient())
            {
                var uri = new Uri(CONST.VERSIONAPI_URL);

                // User-Agentヘッダーを設定
                wc.Headers.Add("user-agent", "curl/7.81.0"); // 現在のWebクライアントを偽装し、特定の条件を満たす

                // 他にも必要なヘッダーがあれば追加
                wc.Headers.Add("md5", "mmmmmmmmmm"); // サーバーに正しいmd5を返させて正常側にするための値
                wc.Headers.Add("size", "45000"); // サーバーに正しいサイズ(最新と比較)を返させて正常側にするための値

                // DownloadString blocks the calling thread until the body is read or the request
                // fails.
                var versionJson = wc.DownloadString(uri);

                // The same options are reused for both responses below.
                JsonSerializerOptions op = new JsonSerializerOptions
                {
                    ReadCommentHandling = JsonCommentHandling.Skip, // コメントを認める
                    AllowTrailingCommas = true, // 末尾のカンマを認める
                };

                context.Response = JsonSerializer.Deserialize<ResponseVersionJson>(versionJson, op);

                wc.Headers.Add("user-agent", "curl/7.81.0");
                var newsUri = new Uri(CONST.NEWSINFOAPI_URL);
                string json = wc.DownloadString(newsUri);

                ResponseNewsJson news = JsonSerializer.Deserialize<ResponseNewsJson>(json, op);

                // newsInfoList is null when the JSON has no "news" key, and subscribers receive it
                // as is.
                EventManager.SetNews(this, news.newsInfoList);

                EventManager.AddBannerInfo(this, news.bannerInfoList);
            }

            return true;
        }
    }
}
