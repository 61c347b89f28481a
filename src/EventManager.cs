/*
 * Static event hub that links jobs running away from the window to the window and to JobManager.
 * Senders call the Send or Set methods, which raise the matching static event directly on the
 * calling thread. Subscribers such as JobManager.SetEvent must attach before any job runs. Only
 * SendExit checks for a missing subscriber; every other method throws NullReferenceException when
 * its event has no handler.
 */
using System;
using System.Collections.Generic;


namespace Launcher
{
    /// <summary>
    /// Payload for status text updates, with a flag telling whether the progress bar should be
    /// shown.
    /// </summary>
    public class UpdateWindow
    {
        public string message;
        public bool visibleProgressBar;

        public UpdateWindow(string message , bool visibleProgressBar)
        {
            this.message = message; 
            this.visibleProgressBar = visibleProgressBar;
        }
    }

    class EventManager
    {



        /// <summary>
        /// The events are static, so handlers stay attached for the life of the process unless they
        /// are removed.
        /// </summary>
        public static event EventHandler<UpdateWindow> EventUpdateWindow;
        public static event EventHandler<DownloadProgress> EventUpdateProgressBar;
        public static event EventHandler<int> EventExit;
        public static event EventHandler<int> EventJobCheckVersion;
        public static event EventHandler<int> EventJobConnectionAPIVersion;
        public static event EventHandler<JobManager.State> EventChangeJobButton;
        public static event EventHandler<JobManager.State> EventSetJobState;
        public static event EventHandler<string> EventSetSelectDirectory;
        public static event EventHandler<string> EventInitDirectory;
        public static event EventHandler<MainWindow.DialogInfo> EventSetDialogInfo;
        public static event EventHandler<System.Collections.Generic.List<ResponseNewsJson.NewsInfo>> EventSetNews;
        public static event EventHandler<System.Collections.Generic.List<ResponseNewsJson.BannerInfo>> EventAddBanner;

        public static event EventHandler<string[]> EventSetVersionText;

        // WindowのUpdateMessageを更新
        public static void SendUpdateWindow(object sender, UpdateWindow updateWindow)
        {
            // Handlers run synchronously, so a job on a background task reaches them on that same
            // thread.
            EventUpdateWindow(sender, updateWindow);
        }

        public static void SendUpdateProgressBar(object sender, DownloadProgress downloadProgress)
        {
            EventUpdateProgressBar(sender, downloadProgress);
        }

        public  static void SendExit(object sender , int code = 0)
        {
            if(EventExit == null)
            {
                return;
            }
            // Every shown caller passes the default exit code 0.
            EventExit(sender, code);
        }

        public static void SendJobCheckVersion(object sender)
        {
            // The int argument is a fixed 0 and carries no value.
            EventJobCheckVersion(sender ,  0);
        }

        public static void SendJobConnectionAPIVersion(object sender)
        {
            EventJobConnectionAPIVersion(sender, 0);
        }

        public static void ChangeJobButton(object sender, JobManager.State state)
        {
            // Jobs send the next button state here, for example BeforeUpdate when a newer game
            // version exists.
            EventChangeJobButton(sender, state);
        }


        public static void SetJobState(object sender, JobManager.State state)
        {
            // JobManager subscribes to remember the current state, which ShowMessageDialog uses to
            // reset the button after an error.
            EventSetJobState(sender, state);
        }

        public static void SetSelectDirectory(object sender, string directory) 
        {
            // JobManager's handler stores this value into context.selectDirectory.
            EventSetSelectDirectory(sender, directory);
        }

        public static void InitDirectory(object sender, string directory)
        {
            // Raised by JobCheckLocalGameInstall when it falls back to the default directory.
            EventInitDirectory(sender, directory);
        }

        public static void SetDialog(object sender, MainWindow.DialogInfo info)
        {
            EventSetDialogInfo(sender, info);
        }

        public static void SetNews(object sender, System.Collections.Generic.List<ResponseNewsJson.NewsInfo> news)
        {
            EventSetNews(sender, news);
        }

        public static void AddBannerInfo(object sender, System.Collections.Generic.List<ResponseNewsJson.BannerInfo> bannerList)
        {
            EventAddBanner(sender, bannerList);
        }

        public static void SetVersionText(object sender, string[] texts)
        {
            EventSetVersionText(sender, texts);
        }
    }
}
