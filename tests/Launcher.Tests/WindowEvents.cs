/*
 * Subscribes in the constructor and unsubscribes in Dispose, so each test must dispose it or its
 * handlers keep recording on the static events in later tests. Progress is the only list filled
 * under a lock; the other fields are set directly by their handlers.
 */
using System;
using System.Collections.Generic;

namespace Launcher.Tests
{
    /// <summary>
    /// Subscribes the events that MainWindow subscribes in Window_Loaded, records what the jobs
    /// send, and hands the directory on as InitDirectoryBox does.
    /// </summary>
    sealed class WindowEvents : IDisposable
    {
        /// <summary>
        /// Keeps every state in arrival order, so tests read the final one with Last() or require
        /// exactly one with Single().
        /// </summary>
        public readonly List<JobManager.State> States = new List<JobManager.State>();
        public readonly List<DownloadProgress> Progress = new List<DownloadProgress>();
        /// <summary>
        /// News and Banners stay null until a job sends them, which the running-game test relies
        /// on.
        /// </summary>
        public List<ResponseNewsJson.NewsInfo>? News;
        public List<ResponseNewsJson.BannerInfo>? Banners;
        /// <summary>
        /// Set by any EventExit, such as the one Util.RestartAdministrator sends with 0.
        /// </summary>
        public bool Exited;

        public WindowEvents()
        {
            EventManager.EventUpdateWindow += UpdateWindow;
            EventManager.EventUpdateProgressBar += UpdateProgressBar;
            EventManager.EventExit += Exit;
            EventManager.EventChangeJobButton += ChangeJobButton;
            EventManager.EventInitDirectory += InitDirectory;
            EventManager.EventSetNews += SetNews;
            EventManager.EventAddBanner += AddBanner;
            EventManager.EventSetVersionText += SetVersionText;
        }

        public void Dispose()
        {
            EventManager.EventUpdateWindow -= UpdateWindow;
            EventManager.EventUpdateProgressBar -= UpdateProgressBar;
            EventManager.EventExit -= Exit;
            EventManager.EventChangeJobButton -= ChangeJobButton;
            EventManager.EventInitDirectory -= InitDirectory;
            EventManager.EventSetNews -= SetNews;
            EventManager.EventAddBanner -= AddBanner;
            EventManager.EventSetVersionText -= SetVersionText;
        }

        /// <summary>
        /// UpdateWindow and SetVersionText discard what they receive, and no test reads it.
        /// </summary>
        void UpdateWindow(object? sender, UpdateWindow e) { }
        void UpdateProgressBar(object? sender, DownloadProgress e) { lock (Progress) Progress.Add(e); }
        void Exit(object? sender, int e) => Exited = true;
        /// <summary>
        /// Passes the state on to EventManager.SetJobState with the same sender after recording it.
        /// </summary>
        void ChangeJobButton(object? sender, JobManager.State e)
        {
            States.Add(e);
            EventManager.SetJobState(sender!, e);
        }
        void InitDirectory(object? sender, string e) => EventManager.SetSelectDirectory(sender!, e);
        void SetNews(object? sender, List<ResponseNewsJson.NewsInfo> e) => News = e;
        void AddBanner(object? sender, List<ResponseNewsJson.BannerInfo> e) => Banners = e;
        void SetVersionText(object? sender, string[] e) { }
    }
}
