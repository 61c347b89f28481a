/*
 * Runs the launcher's main window: on load it allows only one running instance, chooses the UI
 * culture, subscribes to the static EventManager events, and queues startup jobs on a JobManager
 * from a background task. Jobs report back through those events, and each handler that touches
 * controls from a job thread goes through Dispatcher.Invoke onto the UI thread. ChangeJobButton is
 * the central state switch that decides which install, update or start button is shown, along with
 * the directory, size and progress controls. The rest drives a fading banner carousel, a news
 * list, an overlay dialog with stored callbacks, and a sliding option panel whose pages sit
 * tabSize pixels apart.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Microsoft.WindowsAPICodePack.Dialogs;
using AutoUpdaterDotNET;
using System.Runtime.InteropServices;

namespace Launcher
{
    /// <summary>
    /// MainWindow.xaml の相互作用ロジック
    /// </summary>
    public partial class MainWindow : Window
    {
        /// <summary>
        /// Shared state passed to the JobManager and read by many handlers with the null-forgiving
        /// operator; it is created in Window_Loaded, so those handlers assume loading has already
        /// run.
        /// </summary>
        protected Context? context;
        /// <summary>
        /// Created inside the first background task in Window_Loaded; later handlers add jobs to
        /// the same instance and call Start again, so it is reused for the window's whole lifetime.
        /// </summary>
        protected JobManager? jobManager;


        /// <summary>
        /// Width in pixels of a full progress bar. Download progress is scaled into 0..310, and the
        /// finished states set the bar to exactly this width.
        /// </summary>
        const int PROGRESSBAR_MAX_SIZE = 310;

        /// <summary>
        /// Canvas top positions of the two status labels as laid out in XAML, captured once so
        /// ChangeVisibleProgressBar can move the labels back to them.
        /// </summary>
        protected double subUTextDefaultY;
        protected double subDTextDefaultY;


        /// <summary>
        /// Set from the install and update tasks while download and unzip jobs are queued;
        /// RepairButton_Click does nothing while it is true, and the BeforeStart state clears it.
        /// </summary>
        bool isInstall = false;
        /// <summary>
        /// Selects the repair layout of the progress text, which shows repairDText instead of
        /// subDText and leaves out the byte counts.
        /// </summary>
        bool isRepair = false;
        /// <summary>
        /// Window dragging state: isDragging is true between a left press and its release, and
        /// dragStartPoint is where the press happened inside the window.
        /// </summary>
        bool isDragging = false;

        Point dragStartPoint;

        /// <summary>
        /// Callbacks of the dialog currently shown, stored by SetDialogInfo and run by the dialog
        /// button handlers after the overlay is hidden.
        /// </summary>
        Action? clickAction;
        Action? clickActionNo;

        /// <summary>
        /// Set while SlideBanner is animating, so a second slide request is ignored until the first
        /// finishes.
        /// </summary>
        bool isMoveBanner = false;

        /// <summary>
        /// Index of the banner shown in the sliding banner panel, kept inside the panel's child
        /// range by ChangeBannerNum.
        /// </summary>
        int viewBannerNum = 0;

        /// <summary>
        /// Vertical distance between pages inside optionScrollViewer; page k starts at offset
        /// tabSize * k, so the sixth page starts at 960.
        /// </summary>
        const double tabSize = 192;
        /// <summary>
        /// isMoveOptionTab blocks overlapping SlideOptionTab animations; isCoercionStop asks a
        /// running animation to stop at its next frame.
        /// </summary>
        bool isMoveOptionTab = false;
        bool isCoercionStop = false;


        /// <summary>
        /// Request for the overlay dialog. type 0 shows the single button and any other value shows
        /// Yes and No, but no button appears unless isViewButton is true; text lines left empty
        /// stay hidden.
        /// </summary>
        public struct DialogInfo
        {
            public int type { get; set; }
            public string text1 { get; set; }
            public string text2 { get; set; }
            public Action clickAction { get; set; }
            public Action clickActionNo { get; set; }
            public string buttonText { get; set; }
            public bool isViewButton { get; set; }
        }

        public struct NewsInfo
        {
            public int id { get; set; }
            public int category { get; set; }
            public string title { get; set; }
            public string updateData { get; set; }
            public string url { get; set; }
        }


        /// <summary>
        /// AutoUpdater runs before InitializeComponent. With Synchronous set, the update check
        /// finishes before the window's XAML is built, and Mandatory with Mode.Forced leaves the
        /// user no option to skip an update.
        /// </summary>
        public MainWindow()
        {
            AutoUpdater.Mandatory = true;
            AutoUpdater.UpdateMode = Mode.Forced;
            AutoUpdater.Synchronous = true;
            AutoUpdater.Start("https://cdn.launcher-updates.example/launcher/autoupdate.xml");
            InitializeComponent();
        }



        /// <summary>
        /// Startup order matters: the window is placed, the single-instance check runs, the culture
        /// is chosen, the events are subscribed, and only then are jobs queued, so no job event can
        /// fire before its handler exists.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // Centers on the primary screen, for example a 1280-pixel window on a 1920-pixel
            // screen gets Left = (1920 - 1280) / 2 = 320.
            this.Left = (SystemParameters.PrimaryScreenWidth - this.ActualWidth) / 2;
            this.Top = (SystemParameters.PrimaryScreenHeight - this.ActualHeight) / 2;

            // Must run before the first ChangeVisibleProgressBar call, because showing the bar
            // later restores these saved label positions.
            SaveDefaultPosition();

            ChangeVisibleProgressBar(false);

            this.Title = "Holoearth Launcher";

            context = new Context();

            bool success = false;
            // The out flag is false when a process already owns a mutex of this name, which is how
            // a second launcher instance detects the first.
            context.mutex = new Mutex(true, "Holoearth Launcher", out success);

            // Another instance is running, so this window closes without subscribing to events or
            // starting any jobs.
            if (!success)
            {
                context.DeleteMutex();
                this.Close();
                return;
            }

            var args = Environment.GetCommandLineArgs();
            foreach (var arg in args)
            {
                // Lower-casing with a fixed culture makes "-d" and "-D" both match regardless of
                // the user's locale; any matching argument turns on debug mode.
                if (arg.ToLower(CultureInfo.GetCultureInfo("en-US")).Equals("-d"))
                {
                    context.IsDebugWindow = true;
                }
            }


            // The resource folder is derived by cutting "Launcher.dll" out of the entry assembly
            // path, so the culture file lives next to that assembly.
            string? resourcePath = Assembly.GetEntryAssembly()?.Location.Replace("Launcher.dll", "");

            bool isCultureChanged = false;
            if (File.Exists(resourcePath + "culture_setting.txt"))
            {
                isCultureChanged = ResourceService.Current.ChangeCulture(File.ReadAllText(resourcePath + "culture_setting.txt"));
            }

            // If the file is missing or its culture was rejected, the current culture is applied
            // and written back, so the next start finds a valid file.
            if (!isCultureChanged)
            {
                ResourceService.Current.ChangeCulture(ResourceService.Current.GetCurrentCultureName());
                SetCultureSetting(ResourceService.Current.GetCurrentCultureName());
            }





            // These subscriptions are the only way jobs reach the window; each handler below is
            // called on the thread that raised the event.
            EventManager.EventUpdateWindow += this.EventManager_EventUpdateWindow;
            EventManager.EventUpdateProgressBar += this.EventManager_EventUpdateProgressBar;
            EventManager.EventExit += this.EventManager_EventExit;
            EventManager.EventJobCheckVersion += this.EventManager_EventJobCheckVersion;
            EventManager.EventJobConnectionAPIVersion += this.EventManager_EventJobConnectionAPIVersion;

            EventManager.EventChangeJobButton += ChangeJobButton;

            EventManager.EventInitDirectory += this.InitDirectoryBox;
            EventManager.EventSetDialogInfo += SetDialogInfo;

            EventManager.EventSetNews += SetNewsInfo;

            EventManager.EventAddBanner += AddBannerImage;

            EventManager.EventSetVersionText += SetVersionText;

            // Job setup runs off the UI thread because JobManager.Start is awaited by nothing
            // here, and the handlers it triggers marshal back with Dispatcher.Invoke.
            _ = Task.Run(() =>
            {
                jobManager = new JobManager(context);
                jobManager.Add(new JobLoadConfig());

                if (!context.IsDebugWindow)
                {
                    // In debug mode the anti-cheat check is left out and JobDebugWindow replaces
                    // JobCheckVersion further down.
                    jobManager.Add(new JobCheckAntiCheat());
                }

                jobManager.Add(new JobCheckGameRunning());
                jobManager.Add(new JobConnectionAPIVersion());

                if (context.IsDebugWindow)
                {
                    jobManager.Add(new JobDebugWindow());
                }
                else
                {
                    jobManager.Add(new JobCheckVersion());
                }

                // SetEvent is called before Start, so the jobs' event wiring is in place before
                // the first job runs.
                jobManager.SetEvent();
                jobManager.Start();

                // ConfigFile is read with the null-forgiving operator, so the config must be
                // loaded by the time Start returns; texts[0] is the launcher version and texts[1]
                // the client version.
                string[] texts = { context.NowLauncherVersion(), context.ConfigFile!.ClientVersion! };
                SetVersionText(this, texts);
            });



            // Starts the banner fade loop on the UI thread; it idles until AddBannerImage has
            // added at least two banners.
            FadeBanner();
        }

        private void SaveDefaultPosition()
        {
            this.subUTextDefaultY = Canvas.GetTop(subUText);
            this.subDTextDefaultY = Canvas.GetTop(subDText);
        }

        /// <summary>
        /// Showing the bar restores the saved label positions and hides the directory, size, combo
        /// box, change button and check box controls. Hiding touches only the progress elements and
        /// leaves the other controls for ChangeJobButton to set.
        /// </summary>
        private void ChangeVisibleProgressBar(bool visible)
        {
            if (visible)
            {
                Canvas.SetTop(subUText, this.subUTextDefaultY);
                Canvas.SetTop(subDText, this.subDTextDefaultY);

                // The repair layout shows repairDText in the lower line instead of subDText.
                if (!this.isRepair)
                {
                    subUText.Visibility = Visibility.Visible;
                    subDText.Visibility = Visibility.Visible;
                }
                else
                {
                    subUText.Visibility = Visibility.Visible;
                    repairDText.Visibility = Visibility.Visible;
                }

                ProgressBarBG.Visibility = Visibility.Visible;
                ProgressBar2.Visibility = Visibility.Visible;

                TextBoxButton.Visibility = Visibility.Hidden;
                directoryBox.Visibility = Visibility.Hidden;
                directoryBoxBG.Visibility = Visibility.Hidden;

                downloadSize.Visibility = Visibility.Hidden;
                freespaceSize.Visibility = Visibility.Hidden;

                this.comboBox.Visibility = Visibility.Hidden;
                this.changeJobButton.Visibility = Visibility.Hidden;

                this.checkBox.Visibility = Visibility.Hidden;
            }
            else
            {
                subUText.Visibility = Visibility.Hidden;
                subDText.Visibility = Visibility.Hidden;

                ProgressBarBG.Visibility = Visibility.Hidden;
                ProgressBar2.Visibility = Visibility.Hidden;
                repairDText.Visibility = Visibility.Hidden;
            }
        }

        /// <summary>
        /// Re-queues the API version connection and, after it, the version check (or the debug
        /// window job in debug mode); it runs on a background task so the raising thread does not
        /// block on Start.
        /// </summary>
        private void EventManager_EventJobConnectionAPIVersion(object? sender, int e)
        {
            _ = Task.Run(() =>
            {
                jobManager!.Add(new JobConnectionAPIVersion());

                if (context!.IsDebugWindow)
                {
                    jobManager.Add(new JobDebugWindow());
                }
                else
                {
                    jobManager.Add(new JobCheckVersion());
                }
                jobManager.Start();
            });
        }

        /// <summary>
        /// Re-queues only the version check, again on a background task.
        /// </summary>
        private void EventManager_EventJobCheckVersion(object? sender, int e)
        {
            _ = Task.Run(() =>
            {
                jobManager!.Add(new JobCheckVersion());
                jobManager.Start();
            });
        }




        /// <summary>
        /// Once the context reports exit, updates are dropped so nothing is dispatched to a closing
        /// window.
        /// </summary>
        private void EventManager_EventUpdateWindow(object? sender, UpdateWindow updateWindow)
        {
            if (context!.IsExit) { return; }
            this.Dispatcher.Invoke(() =>
            {
                ChangeVisibleProgressBar(updateWindow.visibleProgressBar);
            });
        }


        /// <summary>
        /// Scales the bar to the downloaded fraction and fills the two status lines; the exit flag
        /// is checked again inside the dispatched work, since it can be set while the call waits
        /// for the UI thread.
        /// </summary>
        private void EventManager_EventUpdateProgressBar(object? sender, DownloadProgress dp)
        {
            if (context!.IsExit) { return; }
            this.Dispatcher.Invoke(() =>
            {
                // Any exception thrown while sizing the bar or formatting the text is caught and
                // ignored.
                try
                {
                    if (context.IsExit) { return; }

                    // onePer is pixels per unit. For ContentLength 1000 and ReadByte 250, onePer
                    // is 0.31 and the width is 77.5; a ContentLength of zero or less gives width 0
                    // instead.
                    float onePer = (float)PROGRESSBAR_MAX_SIZE / dp.ContentLength;
                    ProgressBar2.Width = dp.ContentLength > 0 ? dp.ReadByte * onePer : 0;

                    // Text is only updated once there is a length, some bytes read and at least
                    // one percent done; before that only the bar width changes.
                    if (dp.ContentLength < 1) { return; }
                    if (dp.ReadByte < 1) { return; }
                    if (dp.Per < 1) { return; }

                    if (context.IsExit) { return; }
                    // An Mbs of zero or less selects the install wording, a positive Mbs the
                    // download wording; both take the message and percentage on the upper line,
                    // and the lower line shows read and total sizes with their unit except in
                    // repair mode.
                    if (dp.Mbs <= 0)
                    {
                        if (!this.isRepair)
                        {
                            subUText.Content = String.Format(Properties.Resources.InstallStatus_U, dp.Message, dp.Per);
                            subDText.Content = String.Format(Properties.Resources.InstallStatus_D, dp.ReadByte + dp.ContentLengthUnit, dp.ContentLength + dp.ContentLengthUnit);
                        }
                        else
                        {
                            subUText.Content = String.Format(Properties.Resources.InstallStatus_U, dp.Message, dp.Per);
                        }
                    }
                    else
                    {
                        if (!this.isRepair)
                        {
                            subUText.Content = String.Format(Properties.Resources.DownloadStatus_U, dp.Message, dp.Per);
                            subDText.Content = String.Format(Properties.Resources.DownloadStatus_D, dp.ReadByte + dp.ContentLengthUnit, dp.ContentLength + dp.ContentLengthUnit);
                        }
                        else
                        {
                            subUText.Content = String.Format(Properties.Resources.DownloadStatus_U, dp.Message, dp.Per);
                        }
                    }
                }
                catch (Exception)
                {
                }
            });


        }




        /// <summary>
        /// Closing goes through the dispatcher because the exit event can be raised from a job
        /// thread.
        /// </summary>
        private void EventManager_EventExit(object? sender, int e)
        {
            this.Dispatcher.Invoke(() =>
            {
                this.Close();
            });

        }


        /// <summary>
        /// Capturing the mouse keeps move events arriving even when the cursor leaves the window
        /// during a fast drag.
        /// </summary>
        private void Window_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                this.isDragging = true;
                this.dragStartPoint = e.GetPosition(this);
                this.CaptureMouse();
            }
        }

        private void Window_MouseMove(object sender, MouseEventArgs e)
        {
            if (this.isDragging && e.LeftButton == MouseButtonState.Pressed)
            {
                // The window is placed so the grabbed point stays under the cursor, for example
                // grabbed at (50, 20) with the cursor at screen (600, 400) gives Left 550 and Top
                // 380.
                Point currentPosition = this.PointToScreen(e.GetPosition(this));

                this.Left = currentPosition.X - this.dragStartPoint.X;
                this.Top = currentPosition.Y - this.dragStartPoint.Y;
            }
        }



        /// <summary>
        /// Releasing the capture ends the drag started in Window_MouseLeftButtonDown.
        /// </summary>
        private void Window_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            this.isDragging = false;
            this.ReleaseMouseCapture();
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// The button switches to its grayed-out state on the UI thread first, then the game launch
        /// job is queued on a background task.
        /// </summary>
        private void StartButtonClick(object sender, RoutedEventArgs e)
        {
            this.ChangeJobButton(sender, JobManager.State.Start);

            Task.Run(() =>
            {
                jobManager!.Add(new JobRunGame());
                jobManager.Start();
            });
        }

        /// <summary>
        /// Queues the download job and then the unzip job; isInstall stays true until
        /// ChangeJobButton reaches BeforeStart.
        /// </summary>
        private void InstallButtonClick(object sender, RoutedEventArgs e)
        {
            this.ChangeJobButton(sender, JobManager.State.Install);

            Task.Run(() =>
            {
                this.isInstall = true;
                jobManager!.Add(new JobGameDL());
                jobManager.Add(new JobGameUnZIP());
                jobManager.Start();
            });
        }

        /// <summary>
        /// Same two jobs as install, but isInstall is reset to false as soon as Start returns.
        /// </summary>
        private void UpdateButtonClick(object sender, RoutedEventArgs e)
        {
            this.ChangeJobButton(sender, JobManager.State.Update);

            Task.Run(() =>
            {
                this.isInstall = true;
                jobManager!.Add(new JobGameDL());
                jobManager.Add(new JobGameUnZIP());
                jobManager.Start();
                this.isInstall = false;
            });
        }

        private void WindowMinmize(object sender, RoutedEventArgs e)
        {
            this.WindowState = WindowState.Minimized;
        }

        /// <summary>
        /// Central state switch: every job button is hidden first, so exactly one of them can be
        /// visible when a state shows one. It runs through Dispatcher.Invoke, so jobs can call it
        /// from any thread, and on the UI thread the Invoke runs the work straight away.
        /// </summary>
        private void ChangeJobButton(object? sender, JobManager.State state)
        {
            Dispatcher.Invoke(() =>
            {
                this.installButton.Visibility = Visibility.Hidden;
                this.grayOutInstallButton.Visibility = Visibility.Hidden;
                this.updateButton.Visibility = Visibility.Hidden;
                this.grayOutUpdateButton.Visibility = Visibility.Hidden;
                this.startButton.Visibility = Visibility.Hidden;
                this.grayOutStartButton.Visibility = Visibility.Hidden;
                this.notinstallButton.Visibility = Visibility.Hidden;

                // The new state is published through EventManager before any control for it is
                // shown.
                EventManager.SetJobState(sender, state);

                switch (state)
                {
                    case JobManager.State.BeforeInstall:
                        this.installButton.Visibility = Visibility.Visible;
                        directoryBox.Visibility = Visibility.Visible;
                        directoryBoxBG.Visibility = Visibility.Visible;
                        downloadSize.Visibility = Visibility.Visible;
                        freespaceSize.Visibility = Visibility.Visible;

                        // May call ChangeJobButton with NotInstall when the drive lacks space; on
                        // the UI thread that nested call runs at once, hiding the install button
                        // and showing notinstallButton, and the remaining lines of this case still
                        // run afterwards.
                        SetDownloadSizeText();

                        TextBoxButton.Visibility = Visibility.Visible;
                        ProgressBarBG.Visibility = Visibility.Hidden;
                        ProgressBar2.Visibility = Visibility.Hidden;
                        ProgressBar2.Width = 0;
                        finishText.Visibility = Visibility.Hidden;
                        finishVersionText.Visibility = Visibility.Hidden;
                        break;


                    case JobManager.State.Install:
                        this.grayOutInstallButton.Visibility = Visibility.Visible;
                        this.changeJobButton.Visibility = Visibility.Hidden;

                        break;

                    case JobManager.State.NotInstall:
                        this.notinstallButton.Visibility = Visibility.Visible;

                        break;

                    // Update is offered with a full bar and the version label already visible; the
                    // directory and size controls are hidden because the install folder is already
                    // set.
                    case JobManager.State.BeforeUpdate:
                        this.updateButton.Visibility = Visibility.Visible;
                        directoryBox.Visibility = Visibility.Hidden;
                        directoryBoxBG.Visibility = Visibility.Hidden;
                        downloadSize.Visibility = Visibility.Hidden;
                        freespaceSize.Visibility = Visibility.Hidden;
                        TextBoxButton.Visibility = Visibility.Hidden;
                        ProgressBarBG.Visibility = Visibility.Visible;
                        ProgressBar2.Visibility = Visibility.Visible;
                        ProgressBar2.Width = PROGRESSBAR_MAX_SIZE;
                        this.subUText.Visibility = Visibility.Visible;
                        finishText.Visibility = Visibility.Visible;
                        finishVersionText.Visibility = Visibility.Visible;
                        break;


                    case JobManager.State.Update:
                        this.grayOutUpdateButton.Visibility = Visibility.Visible;
                        this.subUText.Visibility = Visibility.Hidden;
                        finishText.Visibility = Visibility.Hidden;
                        finishVersionText.Visibility = Visibility.Hidden;

                        break;


                    // Ready to play: the bar is shown full and both the install and repair flags
                    // are cleared, which lets RepairButton_Click start a new repair.
                    case JobManager.State.BeforeStart:
                        this.startButton.Visibility = Visibility.Visible;
                        directoryBox.Visibility = Visibility.Hidden;
                        directoryBoxBG.Visibility = Visibility.Hidden;
                        downloadSize.Visibility = Visibility.Hidden;
                        freespaceSize.Visibility = Visibility.Hidden;
                        TextBoxButton.Visibility = Visibility.Hidden;
                        repairDText.Visibility = Visibility.Hidden;
                        subUText.Visibility = Visibility.Visible;
                        subDText.Visibility = Visibility.Hidden;
                        ProgressBarBG.Visibility = Visibility.Visible;
                        ProgressBar2.Visibility = Visibility.Visible;
                        ProgressBar2.Width = PROGRESSBAR_MAX_SIZE;

                        finishText.Visibility = Visibility.Visible;
                        finishVersionText.Visibility = Visibility.Visible;

                        isInstall = false;
                        isRepair = false;
                        break;

                    case JobManager.State.Start:
                        this.grayOutStartButton.Visibility = Visibility.Visible;
                        ProgressBarBG.Visibility = Visibility.Visible;
                        ProgressBar2.Visibility = Visibility.Visible;
                        ProgressBar2.Width = PROGRESSBAR_MAX_SIZE;
                        subUText.Visibility = Visibility.Visible;
                        finishText.Visibility = Visibility.Visible;
                        finishVersionText.Visibility = Visibility.Visible;
                        break;

                    default:
                        break;
                }
            });

        }
        /// <summary>
        /// Works only while the install or start button is visible: with start visible it goes to
        /// BeforeInstall, otherwise, meaning install is visible, it goes to BeforeUpdate.
        /// </summary>
        private void ChangeJobButton_Click(object sender, RoutedEventArgs e)
        {
            if (installButton.Visibility != Visibility.Visible && startButton.Visibility != Visibility.Visible) { return; }

            JobManager.State state = startButton.Visibility == Visibility.Visible ? JobManager.State.BeforeInstall : JobManager.State.BeforeUpdate;
            ChangeJobButton(sender, state);
        }

        /// <summary>
        /// Re-entering BeforeInstall refreshes the size texts and the install button after the
        /// selection changes.
        /// </summary>
        private void ComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ChangeJobButton(sender, JobManager.State.BeforeInstall);
        }

        /// <summary>
        /// Fixed links open through StartProcess directly, without the scheme check StartWebProcess
        /// applies.
        /// </summary>
        private void HomePageButton_Click(object sender, RoutedEventArgs e)
        {
            StartProcess(Properties.Resources.HOMEPAGE_URL);
        }
        private void TwitterButton_Click(object sender, RoutedEventArgs e)
        {
            StartProcess(Properties.Resources.X_URL);
        }
        private void YouTubeButton_Click(object sender, RoutedEventArgs e)
        {
            StartProcess("https://www.youtube.com/@gamechannel-example");
        }

        /// <summary>
        /// Used for URLs that come with news and banner data: only absolute http or https URIs are
        /// opened, and anything else is ignored silently.
        /// </summary>
        private void StartWebProcess(string url)
        {
            if (!Uri.TryCreate(url, UriKind.Absolute, out Uri? uri)) { return; }
            if (uri.Scheme != Uri.UriSchemeHttp && uri.Scheme != Uri.UriSchemeHttps) { return; }
            StartProcess(uri.AbsoluteUri);
        }

        /// <summary>
        /// Shell execute opens the string with its default handler, such as the browser for a web
        /// address; null or empty strings do nothing.
        /// </summary>
        private void StartProcess(string url)
        {
            if (String.IsNullOrEmpty(url)) { return; }
            Process.Start(new ProcessStartInfo
            {
                FileName = url,
                UseShellExecute = true
            });
        }


        /// <summary>
        /// The picker opens at the folder without the fixed subfolder suffix, and the suffix is
        /// added back to the chosen path before it is stored and published.
        /// </summary>
        private void DirectoryBox_Click(object sender, RoutedEventArgs e)
        {
            using CommonOpenFileDialog dialog = new CommonOpenFileDialog
            {
                Title = Properties.Resources.SelectFolder,
                InitialDirectory = this.directoryBox.Text.Replace("\\Example Studio", ""),
                IsFolderPicker = true,
            };
            if (dialog.ShowDialog() != CommonFileDialogResult.Ok) { return; }
            string? selectedPath = dialog.FileName;

            // The check looks for the suffix anywhere in the path, not only at its end, so a path
            // that already contains it is stored unchanged.
            if (!selectedPath.Contains("\\Example Studio"))
            {
                selectedPath += "\\Example Studio";
            }

            this.directoryBox.Text = selectedPath;
            EventManager.SetSelectDirectory(this, directoryBox.Text);
            // Re-entering BeforeInstall after SetSelectDirectory recomputes free space for the
            // newly selected drive.
            ChangeJobButton(this, JobManager.State.BeforeInstall);
        }


        /// <summary>
        /// The overlay is hidden at once, and the stored action runs one second later; during that
        /// second the window stays responsive because the delay is awaited.
        /// </summary>
        private async void DialogButton_Click(object sender, RoutedEventArgs e)
        {
            this.DialogMask.Visibility = Visibility.Hidden;
            this.DialogBG.Visibility = Visibility.Hidden;
            this.DialogIcon.Visibility = Visibility.Hidden;
            this.DialogText1.Visibility = Visibility.Hidden;
            this.DialogText2.Visibility = Visibility.Hidden;
            this.DialogButton.Visibility = Visibility.Hidden;
            this.DialogButtonYes.Visibility = Visibility.Hidden;
            this.DialogButtonNo.Visibility = Visibility.Hidden;
            await Task.Delay(1000);
            clickAction?.Invoke();

        }

        /// <summary>
        /// Hides the overlay and runs the stored action immediately, with no delay.
        /// </summary>
        private void DialogButtonYes_Click(object sender, RoutedEventArgs e)
        {
            this.DialogMask.Visibility = Visibility.Hidden;
            this.DialogBG.Visibility = Visibility.Hidden;
            this.DialogIcon.Visibility = Visibility.Hidden;
            this.DialogText1.Visibility = Visibility.Hidden;
            this.DialogText2.Visibility = Visibility.Hidden;
            this.DialogButton.Visibility = Visibility.Hidden;
            this.DialogButtonYes.Visibility = Visibility.Hidden;
            this.DialogButtonNo.Visibility = Visibility.Hidden;
            clickAction?.Invoke();
        }

        /// <summary>
        /// Runs clickActionNo, which may be null; the null-conditional call then does nothing.
        /// </summary>
        private void DialogButtonNo_Click(object sender, RoutedEventArgs e)
        {
            this.DialogMask.Visibility = Visibility.Hidden;
            this.DialogBG.Visibility = Visibility.Hidden;
            this.DialogIcon.Visibility = Visibility.Hidden;
            this.DialogText1.Visibility = Visibility.Hidden;
            this.DialogText2.Visibility = Visibility.Hidden;
            this.DialogButton.Visibility = Visibility.Hidden;
            this.DialogButtonYes.Visibility = Visibility.Hidden;
            this.DialogButtonNo.Visibility = Visibility.Hidden;
            clickActionNo?.Invoke();
        }



        /// <summary>
        /// The three tab handlers below share one pattern: the news list stays visible in every
        /// case, the event tab and the information tab each add their own panel, and the news tab
        /// hides both of those.
        /// </summary>
        private void IventButton_Click(object sender, RoutedEventArgs e)
        {
            this.iventGrid.Visibility = Visibility.Visible;
            this.iventPanel.Visibility = Visibility.Visible;
            this.iventScrollViewer.Visibility = Visibility.Visible;
            this.newsGrid.Visibility = Visibility.Visible;
            this.newsPanel.Visibility = Visibility.Visible;
            this.newsScrollViewer.Visibility = Visibility.Visible;
            this.infomationGrid.Visibility = Visibility.Hidden;
            this.infomationPanel.Visibility = Visibility.Hidden;
            this.infomationScrollViewer.Visibility = Visibility.Hidden;
        }
        private void NewsButton_Click(object sender, RoutedEventArgs e)
        {
            this.newsGrid.Visibility = Visibility.Visible;
            this.newsPanel.Visibility = Visibility.Visible;
            this.newsScrollViewer.Visibility = Visibility.Visible;
            this.iventGrid.Visibility = Visibility.Hidden;
            this.iventPanel.Visibility = Visibility.Hidden;
            this.iventScrollViewer.Visibility = Visibility.Hidden;
            this.infomationGrid.Visibility = Visibility.Hidden;
            this.infomationPanel.Visibility = Visibility.Hidden;
            this.infomationScrollViewer.Visibility = Visibility.Hidden;
        }
        private void InfoButton_Click(object sender, RoutedEventArgs e)
        {
            this.infomationGrid.Visibility = Visibility.Visible;
            this.infomationPanel.Visibility = Visibility.Visible;
            this.infomationScrollViewer.Visibility = Visibility.Visible;
            this.newsGrid.Visibility = Visibility.Visible;
            this.newsPanel.Visibility = Visibility.Visible;
            this.newsScrollViewer.Visibility = Visibility.Visible;
            this.iventGrid.Visibility = Visibility.Hidden;
            this.iventPanel.Visibility = Visibility.Hidden;
            this.iventScrollViewer.Visibility = Visibility.Hidden;
        }



        /// <summary>
        /// Applies the directory reported by a job, appending the fixed subfolder when missing,
        /// then publishes it the same way a user selection is published.
        /// </summary>
        private void InitDirectoryBox(object? sender, string directory)
        {
            this.Dispatcher.Invoke(() =>
            {
                if (!directory.Contains("\\Example Studio"))
                {
                    directory += "\\Example Studio";
                }
                this.directoryBox.Text = directory;
                EventManager.SetSelectDirectory(this, directoryBox.Text);
            });
        }

        /// <summary>
        /// Fills and shows the overlay dialog. It runs through the dispatcher so jobs can raise
        /// dialogs, and it replaces the stored callbacks, so only the most recent dialog's actions
        /// can run.
        /// </summary>
        private void SetDialogInfo(object? sender, DialogInfo info)
        {
            this.Dispatcher.Invoke(() =>
            {
                this.DialogText1.Text = info.text1;
                this.DialogText2.Text = info.text2;
                // info is a copy of the struct, so the no-op default changes only this call's
                // copy; it guarantees clickAction is never null when stored.
                if (info.clickAction == null)
                {
                    info.clickAction = () => { };
                }
                this.clickAction = info.clickAction;
                this.clickActionNo = info.clickActionNo;
                this.DialogButtonText.Content = info.buttonText;


                this.DialogMask.Visibility = Visibility.Visible;
                this.DialogBG.Visibility = Visibility.Visible;
                this.DialogIcon.Visibility = Visibility.Visible;

                // A line whose text is empty stays hidden rather than taking up space as a blank.
                if (!String.IsNullOrEmpty(this.DialogText1.Text))
                {
                    this.DialogText1.Visibility = Visibility.Visible;
                }
                if (!String.IsNullOrEmpty(this.DialogText2.Text))
                {
                    this.DialogText2.Visibility = Visibility.Visible;
                }
                if (info.isViewButton)
                {
                    if (info.type == 0)
                    {
                        this.DialogButton.Visibility = Visibility.Visible;
                    }
                    else
                    {
                        this.DialogButtonYes.Visibility = Visibility.Visible;
                        this.DialogButtonNo.Visibility = Visibility.Visible;
                    }

                }

                // Puts the option tab at z-index 9, below the 11 that ViewOptoinTab gives it when
                // it opens.
                Panel.SetZIndex(this.optionTab, 9);

            });
        }



        /// <summary>
        /// A null or empty list returns before any dispatch. Each item becomes a left-aligned
        /// button appended to newsPanel, and clicking it opens the item's URL through
        /// StartWebProcess.
        /// </summary>
        private void SetNewsInfo(object? sender, List<ResponseNewsJson.NewsInfo> newsList)
        {
            if (newsList == null) { return; }
            if (newsList.Count == 0) { return; }
            this.Dispatcher.Invoke(() =>
            {

                foreach (ResponseNewsJson.NewsInfo info in newsList)
                {
                    // Titles over 30 characters are cut to the first 30 and end with an ellipsis.
                    // The button width is 16 pixels per character of the full title, so a
                    // 40-character title gets 640 pixels.
                    int size = 16;
                    string title = info.title.Length > 30 ? info.title.Substring(0, 30) + "…" : info.title;

                    Button button = new Button();
                    button.Style = (Style)this.Resources["HoverButtonStyle"];
                    button.Content = title;
                    button.Margin = new Thickness(0, 0, 0, 3);
                    button.Width = size * info.title.Length;
                    button.FontSize = size;
                    // The lambda captures this iteration's info, so each button opens its own
                    // item's URL.
                    button.Click += (object by, RoutedEventArgs e) =>
                    {
                        this.StartWebProcess(info.url);
                    };
                    button.HorizontalAlignment = HorizontalAlignment.Left;
                    button.HorizontalContentAlignment = HorizontalAlignment.Left;

                    // Category is passed on, but AddNewsTitleButton adds every button to the same
                    // panel.
                    AddNewsTitleButton(button, info.category);
                }

                // newsBase takes the window's own visibility value rather than a fixed Visible.
                this.newsBase.Visibility = this.Visibility;

            });


        }


        /// <summary>
        /// Slides the panel one banner to the right every 7 seconds for as long as isRotate stays
        /// true.
        /// </summary>
        private async void RotateBanner()
        {

            this.scrollBannerGrid.Visibility = Visibility.Visible;

            while (this.isRotate)
            {
                this.SlideBanner(true);
                await Task.Delay(7000);
            }
        }


        /// <summary>
        /// isRotate keeps both banner loops running; outNum is the index of the banner currently
        /// shown and inNum the one fading in.
        /// </summary>
        bool isRotate = true;
        int inNum = 1;
        int outNum = 0;
        /// <summary>
        /// Every 7 seconds it fades to the next banner over fadeTime steps; with one banner or none
        /// it just waits and checks again.
        /// </summary>
        private async void FadeBanner()
        {
            this.fadeBannerGrid.Visibility = Visibility.Visible;
            int fadeTime = 100;

            while (isRotate)
            {
                if (this.fadeBannerGrid.Children.Count <= 1)
                {
                    await Task.Delay(7000);
                    continue;
                }

                // inNum may equal the child count here; StartFadeBanner wraps it to 0, so with
                // three banners 2 goes to 0.
                inNum = outNum + 1;

                this.isFade = true;
                this.StartFadeBanner(fadeTime);

                await Task.Delay(7000);
            }
        }



        /// <summary>
        /// Instant switch to the next banner with wrap-around, for example with three banners
        /// outNum 2 becomes inNum 0.
        /// </summary>
        private void Banner_ChangedRight(object sender, RoutedEventArgs e)
        {
            this.inNum = outNum + 1 > this.fadeBannerGrid.Children.Count-1 ? 0 : outNum + 1;
            this.StartFadeBanner(0);
        }

        /// <summary>
        /// Instant switch to the previous banner, for example outNum 0 with three banners becomes
        /// inNum 2.
        /// </summary>
        private void Banner_ChangedLeft(object sender, RoutedEventArgs e)
        {
            this.inNum = outNum -1 < 0 ? this.fadeBannerGrid.Children.Count - 1 : outNum - 1;
            this.StartFadeBanner(0);
        }


        /// <summary>
        /// True while an animated fade may run; StartFadeBanner's loop checks it every frame, and
        /// the instant path sets it false.
        /// </summary>
        bool isFade = false;
        /// <summary>
        /// Scrolls bannerViewer by one viewer width per step, starting at 40 pixels per
        /// 17-millisecond frame and slowing by 0.05 each frame. When a step would pass the target,
        /// the first child moves to the end (or the last to the front when going left) and the
        /// offset resets to one width, so the strip can keep turning in either direction.
        /// </summary>
        private async void SlideBanner(bool isRight, int slideNum = 1)
        {
            if (isMoveBanner || bannerPanel.Children.Count <= 1) { return; }
            isMoveBanner = true;

            double offset = this.bannerViewer.HorizontalOffset;

            double to = this.bannerViewer.Width;
            float vel = 40;

            float deceleration = 0.05f;

            if (!isRight)
            {
                to *= -1;
                vel *= -1;
                deceleration *= -1;
            }

            for (int n = 0; n < slideNum; n++)
            {
                while (true)
                {
                    double pos = this.bannerViewer.HorizontalOffset + vel;
                    // Moving right, the finished banner goes to the end of the panel; resetting
                    // the offset to one width keeps the new current banner in view.
                    if (isRight && pos >= offset + to)
                    {
                        UIElement view = this.bannerPanel.Children[0];

                        this.bannerPanel.Children.RemoveAt(0);
                        this.bannerPanel.Children.Add(view);
                        this.bannerViewer.ScrollToHorizontalOffset(this.bannerViewer.Width);
                        break;

                    }
                    else if (!isRight && pos <= offset + to)
                    {
                        // Moving left, the last child is moved to the front and the offset is
                        // reset the same way.
                        int last = this.bannerPanel.Children.Count - 1;
                        UIElement view = this.bannerPanel.Children[last];

                        this.bannerPanel.Children.RemoveAt(last);
                        this.bannerPanel.Children.Insert(0, view);
                        this.bannerViewer.ScrollToHorizontalOffset(this.bannerViewer.Width);
                        break;
                    }

                    this.bannerViewer.ScrollToHorizontalOffset(pos);
                    // For a left slide vel and deceleration are both negative, so the speed
                    // shrinks toward zero the same way as for a right slide.
                    vel -= deceleration;
                    await Task.Delay(17);
                }
                await Task.Delay(1);
            }
            isMoveBanner = false;
        }


        /// <summary>
        /// Cross-fades from banner outNum to banner inNum. A fadeTime of 0, the default, switches
        /// at once; otherwise alpha rises by 1 / fadeTime per 17-millisecond frame. Either way
        /// outNum becomes inNum at the end and the indicator colors follow.
        /// </summary>
        private async void StartFadeBanner(float fadeTime = 0f)
        {
            if(this.fadeBannerGrid.Children.Count == 0) { return; }

            float alpha = 0;
            // For the fadeTime of 100 used by FadeBanner, alpha grows by 0.01 per frame, so a fade
            // takes about 100 frames, roughly 1.7 seconds.
            float dir = 1 / fadeTime;

            // All banners are hidden first, so only the outgoing and incoming banners are visible
            // during the switch.
            for (int i = 0; i < this.fadeBannerGrid.Children.Count; i++)
            {
                this.fadeBannerGrid.Children[i].Visibility = Visibility.Hidden;
            }

            // Indexes at or past the end wrap to 0, so callers may pass outNum + 1 without
            // checking the count.
            if (outNum >= this.fadeBannerGrid.Children.Count)
            {
                outNum = 0;
            }

            if (inNum >= this.fadeBannerGrid.Children.Count)
            {
                inNum = 0;
            }

            this.fadeBannerGrid.Children[outNum].Visibility = Visibility.Visible;
            this.fadeBannerGrid.Children[inNum].Visibility = Visibility.Visible;

            // Instant path: final opacities, z-order and indicator colors are applied in one go,
            // and isFade is cleared, which also ends any animated fade still running.
            if (fadeTime == 0)
            {
                alpha = 1;

                this.fadeBannerGrid.Children[outNum].Opacity = 1 - alpha;
                this.fadeBannerGrid.Children[inNum].Opacity = alpha;
                Panel.SetZIndex(this.fadeBannerGrid.Children[inNum], 2);
                Panel.SetZIndex(this.fadeBannerGrid.Children[outNum], 1);

                this.fadeBannerGrid.Children[outNum].Visibility = Visibility.Hidden;
                this.fadeBannerGrid.Children[inNum].Visibility = Visibility.Visible;

                ((Button)this.bannerNumView.Children[outNum]).Background = Brushes.LightGray;
                ((Button)this.bannerNumView.Children[inNum]).Background = Brushes.LightSeaGreen;

                // The incoming banner becomes the current one, which the next fade or arrow click
                // starts from.
                outNum = inNum;

                this.isFade = false;
                return;
            }


            // The incoming banner gets z-index 2 over the outgoing one's 1 only once alpha reaches
            // 1, and then the outgoing banner is hidden.
            while (this.isFade)
            {
                if (alpha >= 1)
                {
                    alpha = 1f;

                    this.fadeBannerGrid.Children[outNum].Opacity = 1 - alpha;
                    this.fadeBannerGrid.Children[inNum].Opacity = alpha;

                    Panel.SetZIndex(this.fadeBannerGrid.Children[inNum], 2);
                    Panel.SetZIndex(this.fadeBannerGrid.Children[outNum], 1);

                    this.fadeBannerGrid.Children[outNum].Visibility = Visibility.Hidden;
                    ((Button)this.bannerNumView.Children[outNum]).Background = Brushes.LightGray;
                    ((Button)this.bannerNumView.Children[inNum]).Background = Brushes.LightSeaGreen;


                    outNum = inNum;
                    break;
                }


                this.fadeBannerGrid.Children[outNum].Opacity = 1 - alpha;
                this.fadeBannerGrid.Children[inNum].Opacity = alpha;
                alpha += dir;
                await Task.Delay(17);
            }
        }




        /// <summary>
        /// Builds one banner per entry with an image URL, in ascending displayOrder, then one
        /// indicator per banner, and shows the first banner fully opaque.
        /// </summary>
        private void AddBannerImage(object? sender, List<ResponseNewsJson.BannerInfo> bannerList)
        {
            if (bannerList == null) { return; }
            // OrderBy is deferred, so the sorting actually happens when the loop below enumerates
            // it on the UI thread.
            var list = bannerList.OrderBy(banner => banner.displayOrder);

            this.Dispatcher.Invoke(() =>
            {
                foreach (var info in list)
                {
                    if (string.IsNullOrEmpty(info.imgUrl)) { continue; }
                    this.CreateBanner(info);
                }


                // CreateBanner leaves every banner transparent and hidden, so the first one is
                // made visible here.
                if (this.fadeBannerGrid.Children.Count > 0)
                {
                    this.fadeBannerGrid.Children[0].Opacity = 1;
                    this.fadeBannerGrid.Children[0].Visibility = Visibility.Visible;
                }

                // Indicators are created after all banners, so their count matches the banners
                // that were actually added, skipped entries excluded.
                for (int i = 0; i < this.fadeBannerGrid.Children.Count; i++)
                {
                    CreateBannerNumView(i);
                }
                this.fadeBannerGrid.Visibility = Visibility.Visible;

                // Arrows and indicators appear only when there are at least two banners, which is
                // also when FadeBanner starts fading.
                if (this.fadeBannerGrid.Children.Count > 1)
                {
                    this.bannerRightButton.Visibility = Visibility.Visible;
                    this.bannerLeftButton.Visibility = Visibility.Visible;
                    this.bannerNumView.Visibility = Visibility.Visible;

                    // The second banner is made visible but keeps opacity 0, so it shows nothing
                    // until a fade raises its opacity.
                    this.fadeBannerGrid.Children[1].Visibility = Visibility.Visible;
                }
            });
        }

        /// <summary>
        /// WPF downloads the image from its URL in the background, so the UI thread does not wait
        /// for it, and a failed download leaves the banner blank instead of throwing.
        /// </summary>
        private void CreateBanner(ResponseNewsJson.BannerInfo info)
        {
            Button button = new Button();

            // The button fills the viewer and opens the banner's link through StartWebProcess when
            // clicked.
            button.Style = (Style)this.Resources["NewsTitleButtonStyle"];
            button.Width = bannerViewer.Width;
            button.Height = bannerViewer.Height;
            button.Foreground = Brushes.White;
            button.Click += (sender, e) =>
            {
                this.StartWebProcess(info.url);
            };


            BitmapImage bi = new BitmapImage();
            bi.BeginInit();
            // imgUrl must parse as an absolute URI, since the Uri constructor throws for a
            // relative or malformed string.
            bi.UriSource = new Uri(info.imgUrl);
            bi.CacheOption = BitmapCacheOption.OnLoad;
            bi.EndInit();

            Image image = new Image();
            image.Source = bi;
            image.Height = this.bannerViewer.Height;
            image.Width = this.bannerViewer.Width;
            image.Stretch = Stretch.Fill;
            button.Content = image;
            // Starts transparent and hidden; AddBannerImage and StartFadeBanner decide when it
            // appears.
            button.Opacity = 0;
            button.Visibility = Visibility.Hidden;


            this.fadeBannerGrid.Children.Add(button);
        }

        /// <summary>
        /// Steps viewBannerNum by one, wrapping past either end, then highlights one indicator by
        /// opacity, reading bannerNumView's children as pairs and using the second child of each
        /// pair.
        /// </summary>
        private void ChangeBannerNum(bool isRight)
        {
            int n = isRight ? 1 : -1;
            int next = viewBannerNum + n;
            if (next > -1 && next < this.bannerPanel.Children.Count)
            {
                viewBannerNum = next;
            }
            else
            {
                // Out of range wraps to the far end, for example with 4 panels moving right from 3
                // gives -3 + 4 - 1 = 0, and moving left from 0 gives 3.
                viewBannerNum = -viewBannerNum + this.bannerPanel.Children.Count - 1;
            }
            // Dims the second child of each pair; the one at 2 * viewBannerNum + 1 is then set to
            // 0.7.
            for (int i = 0; i < this.bannerNumView.Children.Count / 2; i++)
            {
                this.bannerNumView.Children[i + i + 1].Opacity = 0;
            }

            this.bannerNumView.Children[viewBannerNum + viewBannerNum + 1].Opacity = 0.7;
        }





        /// <summary>
        /// Adds indicator num as a small round button placed by its left margin, then widens
        /// bannerNumView to fit every indicator; the first indicator starts highlighted.
        /// </summary>
        private void CreateBannerNumView(int num)
        {
            float width = 7.5f;
            Button number = new Button();
            number.Style = (Style)this.Resources["CircleButton"];
            number.Width = width;
            number.Height = width;
            number.HorizontalAlignment = HorizontalAlignment.Left;
            number.VerticalAlignment = VerticalAlignment.Center;
            // Left margin is 2 * width * num + 3/4 width, so with width 7.5 indicator 2 sits at 30
            // + 1.875 + 3.75 = 35.625 pixels.
            number.Margin = new Thickness(width * num + width * num + width / 4 + width / 2, 1, 0, 0);

            number.Background = num == 0 ? Brushes.LightSeaGreen : Brushes.LightGray;

            // Clicking calls StartFadeBanner with no fade time, so the chosen banner appears
            // instantly.
            number.Click += (sender, e) =>
            {
                this.inNum = num;
                this.StartFadeBanner();
            };

            this.bannerNumView.Children.Add(number);

            // Each indicator takes twice its width, so three indicators make the strip 45 pixels
            // wide.
            double w = this.bannerNumView.Children.Count * (width * 2);
            w = w < 0 ? 0 : w;

            this.bannerNumView.Width = w;
        }

        /// <summary>
        /// Works out how many steps and which way SlideBanner should go to reach banner num, taking
        /// the shorter way round, and stops automatic rotation.
        /// </summary>
        private void BannerNumButtonClick(int num)
        {
            float max = this.bannerNumView.Children.Count;

            int next = num + 1;
            int pos = viewBannerNum + 1;

            int size = next - pos;
            if (size == 0) { return; }

            bool isRight = size >= 0;

            size = size >= 0 ? size : -size;
            // Going the long way round is replaced by the short way, for example 5 indicators,
            // current 0, target 4 gives size 4 > 2.5, so it slides 1 step left.
            if (size > max / 2)
            {
                isRight = !isRight;
                size = (int)max - size;
            }


            this.SlideBanner(isRight, size);
            // isRotate false ends both RotateBanner and FadeBanner after their current 7-second
            // wait.
            isRotate = false;


        }



        /// <summary>
        /// Every news button goes into newsPanel whatever its category.
        /// </summary>
        private void AddNewsTitleButton(Button button, int category)
        {
            this.newsPanel.Children.Add(button);
        }



        /// <summary>
        /// Scrolls the option panel to offset. Speed starts at 40 pixels per frame for a one-page
        /// distance and scales with the distance, and it slows by a proportional amount each
        /// 15-millisecond frame until the target is reached or passed.
        /// </summary>
        private async void SlideOptionTab(double offset, bool immediately = false)
        {
            if (this.isMoveOptionTab) { return; }
            this.isMoveOptionTab = true;


            var to = offset;
            var offsetNormal = this.optionScrollViewer.VerticalOffset;

            var diff = to - offsetNormal;

            // Moving from 0 to 384 (two pages) gives diff 384, vel 80 and deceleration 0.1 per
            // frame; going up, both values are negative.
            var vel = 40 * diff / tabSize;


            var deceleration = 0.05f * diff / tabSize;


            // The immediate path also clears isCoercionStop, so a stop request left over from
            // closing the panel cannot cancel the next animation.
            if (immediately)
            {
                this.optionScrollViewer.ScrollToVerticalOffset(to);
                this.isMoveOptionTab = false;
                this.isCoercionStop = false;
                return;
            }


            while (true)
            {

                if (this.isCoercionStop)
                {
                    break;
                }

                var pos = this.optionScrollViewer.VerticalOffset + vel;
                // As soon as the next step would reach or pass the target, the exact target is
                // applied, so the panel always ends on a page boundary.
                if ((diff >= 0 && pos >= offset) ||
                    (diff < 0) && pos <= to)
                {
                    this.optionScrollViewer.ScrollToVerticalOffset(to);
                    break;
                }

                this.optionScrollViewer.ScrollToVerticalOffset(pos);
                vel -= deceleration;
                await Task.Delay(15);
            }
            this.isMoveOptionTab = false;
            this.isCoercionStop = false;
        }

        /// <summary>
        /// Hiding the panel also stops any slide in progress at its next frame.
        /// </summary>
        private void OptionCloseButton_Click(object sender, RoutedEventArgs e)
        {
            this.optionTab.Visibility = Visibility.Hidden;
            this.isCoercionStop = true;
        }

        /// <summary>
        /// Toggles the option panel: closing stops any slide, while opening raises the panel to
        /// z-index 11 and always starts at the first page with no animation.
        /// </summary>
        private void ViewOptoinTab(object sender, RoutedEventArgs e)
        {
            if (this.optionTab.Visibility == Visibility.Visible)
            {
                this.optionTab.Visibility = Visibility.Hidden;
                this.isCoercionStop = true;
                return;
            }

            this.optionTab.Visibility = Visibility.Visible;
            Panel.SetZIndex(this.optionTab, 11);

            this.SelectTab(this.selectRepairTab);
            this.SlideOptionTab(0, immediately: true);
        }


        /// <summary>
        /// Each tab selects its marker and slides to its page: page 0 for repair, then tabSize
        /// steps for the next five.
        /// </summary>
        private void RepairTab_Click(object sender, RoutedEventArgs e)
        {
            this.SelectTab(this.selectRepairTab);
            this.SlideOptionTab(0);
        }
        private void TermsTab_Click(object sender, RoutedEventArgs e)
        {
            this.SelectTab(this.selectTermsTab);
            this.SlideOptionTab(tabSize);
        }
        private void PrivacyTab_Click(object sender, RoutedEventArgs e)
        {
            this.SelectTab(this.selectPrivacyTab);
            this.SlideOptionTab(tabSize * 2);
        }
        private void VersionTab_Click(object sender, RoutedEventArgs e)
        {
            this.SelectTab(this.selectVersionTab);
            this.SlideOptionTab(tabSize * 3);
        }
        private void CopyrightTab_Click(object sender, RoutedEventArgs e)
        {
            this.SelectTab(this.selectCopyrightTab);
            this.SlideOptionTab(tabSize * 4);
        }
        private void SupportTab_Click(object sender, RoutedEventArgs e)
        {
            this.SelectTab(this.selectSupportTab);
            this.SlideOptionTab(tabSize * 5);
        }


        /// <summary>
        /// Hides all six selection markers and then shows only the given one.
        /// </summary>
        private void SelectTab(Grid grid)
        {
            this.selectRepairTab.Visibility = Visibility.Hidden;
            this.selectTermsTab.Visibility = Visibility.Hidden;
            this.selectPrivacyTab.Visibility = Visibility.Hidden;
            this.selectVersionTab.Visibility = Visibility.Hidden;
            this.selectCopyrightTab.Visibility = Visibility.Hidden;
            this.selectSupportTab.Visibility = Visibility.Hidden;

            grid.Visibility = Visibility.Visible;
        }

        /// <summary>
        /// Keeps the tab marker in step with manual scrolling. The first page matches within 20
        /// pixels of 0 and each later page within 30 pixels of its offset; between those windows
        /// the marker is left unchanged.
        /// </summary>
        private void optionScrollBar_Changed(object sender, ScrollChangedEventArgs e)
        {
            int p = (int)this.optionScrollViewer.VerticalOffset;

            const int limit = 20;
            const int cali = 10;
            if (Math.Abs(p) <= limit) { SelectTab(this.selectRepairTab); }
            // For example an offset of 200 gives |200 - 192| - 10 = -2, which is at most 20, so
            // the terms tab is marked; the ranges never overlap because pages are 192 apart.
            if (Math.Abs(p - tabSize) - cali <= limit) { SelectTab(this.selectTermsTab); }
            if (Math.Abs(p - (tabSize * 2)) - cali <= limit) { SelectTab(this.selectPrivacyTab); }
            if (Math.Abs(p - (tabSize * 3)) - cali <= limit) { SelectTab(this.selectVersionTab); }
            if (Math.Abs(p - (tabSize * 4)) - cali <= limit) { SelectTab(this.selectCopyrightTab); }
            if (Math.Abs(p - (tabSize * 5)) - cali <= limit) { SelectTab(this.selectSupportTab); }
        }



        /// <summary>
        /// Asks for confirmation with a Yes/No dialog. Yes closes the option panel and runs the
        /// normal install path with isRepair set; No clears isRepair so the button works again.
        /// </summary>
        private void RepairButton_Click(object sender, RoutedEventArgs e)
        {
            if (this.isInstall) { return; }
            if (this.isRepair) { return; }

            this.isRepair = true;
            DialogInfo dialog = new DialogInfo();
            dialog.text1 = Properties.Resources.StartRepair;
            dialog.clickAction = () =>
            {
                this.optionTab.Visibility = Visibility.Hidden;
                this.isCoercionStop = true;

                // Passes through BeforeInstall to refresh the directory and size controls, then
                // Install to gray out the button, before the same install jobs are queued.
                ChangeJobButton(this, JobManager.State.BeforeInstall);
                ChangeJobButton(this, JobManager.State.Install);
                this.InstallButtonClick(this, e);
            };
            dialog.clickActionNo = () =>
            {
                this.isRepair = false;
            };
            dialog.isViewButton = true;
            dialog.type = 1;
            SetDialogInfo(this, dialog);
        }




        private void TermsViewButton_Click(object sender, RoutedEventArgs e)
        {
            StartProcess("https://account.game-portal.example/terms");
        }
        private void PrivacyViewButton_Click(object sender, RoutedEventArgs e)
        {
            StartProcess("https://account.game-portal.example/privacy");
        }




        /// <summary>
        /// The log folder is created first, since it may not exist yet, and CreateDirectory leaves
        /// an existing folder alone; shell execute then opens it in the file browser.
        /// </summary>
        private void OpneErrorLogFolderButton_Click(object sender, RoutedEventArgs e)
        {
            string logDirectory = Logger.LogDir;
            Directory.CreateDirectory(logDirectory);

            Process.Start(new ProcessStartInfo
            {
                FileName = logDirectory,
                UseShellExecute = true
            });
        }



        /// <summary>
        /// Needs at least two entries: texts[0] is the launcher version, and texts[1] the client
        /// version, shown both in the option panel and next to the finished bar.
        /// </summary>
        private void SetVersionText(object? sender, string[] texts)
        {
            this.Dispatcher.Invoke(() =>
            {
                launcherVersionText.Text = Properties.Resources.LauncherVersion + texts[0];
                clientVersionText.Text = Properties.Resources.ClientVersion + texts[1];
                finishVersionText.Content = "Ver" + texts[1];
            });
        }



        /// <summary>
        /// Writes the culture name to the same file Window_Loaded reads at startup, next to the
        /// entry assembly.
        /// </summary>
        private void SetCultureSetting(string culture)
        {
            string? resourcePath = Assembly.GetEntryAssembly()?.Location.Replace("Launcher.dll", "");
            File.WriteAllText(resourcePath + "culture_setting.txt", culture);
        }


        /// <summary>
        /// Shows the space the client needs and the free space on the drive of the selected
        /// directory, then blocks installing when the client does not fit.
        /// </summary>
        private void SetDownloadSizeText()
        {
            DriveInfo info = new DriveInfo(Path.GetPathRoot(context!.selectDirectory));

            double needSize = context.GetClientVersion().size;
            double freeSpace = info.TotalFreeSpace;

            string needSizeStr = Util.CalcByteString(needSize, 2);
            string freeSpaceStr = Util.CalcByteString(freeSpace, 0);

            string availableText = Properties.Resources.Available + " " + freeSpaceStr;
            string installedSizeText = Properties.Resources.InstalledSize + " " + needSizeStr;

            downloadSize.Text = installedSizeText;
            freespaceSize.Text = availableText;

            // The display uses TotalFreeSpace, but the check compares against AvailableFreeSpace,
            // the space left to the current user, which can be smaller under disk quotas.
            if (context.GetClientVersion().size > info.AvailableFreeSpace)
            {
                ChangeJobButton(this, JobManager.State.NotInstall);
            }
        }

        private void CheckBox_Checked(object sender, RoutedEventArgs e)
        {

        }

        private void CheckBox_Unchecked(object sender, RoutedEventArgs e)
        {

        }
    }
}
