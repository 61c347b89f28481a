/*
 * Runs the launcher's jobs one at a time from a linked-list queue and turns thrown exceptions into
 * user dialogs; a job may append further jobs while it runs. Start loops until the queue is empty
 * or a job's Run returns false. Each caught exception is logged, mapped to an ERROR_CODE and
 * passed to ShowUserMessage, which picks a retry, forced retry, exit or plain message dialog. A
 * retry dialog parks the remaining queue in beforeQueue and restores it when the user clicks
 * retry, restarting Start on a background task.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Security;
using System.Text;
using System.Text.Json;

namespace Launcher
{
    public class JobManager
    {
        /// <summary>
        /// Button and progress states. The check jobs send Before* values, and ShowMessageDialog
        /// maps Install and Update back to their Before* states after an error.
        /// </summary>
        public enum State
        {
            BeforeInstall, Install, NotInstall, BeforeUpdate, Update, Finish, BeforeStart, Start
        }

        private readonly Context context;
        /// <summary>
        /// Changes only through the EventSetJobState subscription, and starts as BeforeInstall, the
        /// first enum value.
        /// </summary>
        private State jobState;
        /// <summary>
        /// The front holds the next job. Jobs add to the back through Add, and the retry paths push
        /// the failed job onto the front.
        /// </summary>
        private readonly LinkedList<Job> queue = new LinkedList<Job>();
        /// <summary>
        /// Holds the jobs still waiting when a retry dialog appeared, so the retry action can
        /// rebuild the queue.
        /// </summary>
        private LinkedList<Job> beforeQueue = new LinkedList<Job>();

        public JobManager(Context context)
        {
            this.context = context;
        }

        public void Add(Job job)
        {
            // Running jobs call this too; for example, JobCheckVersion queues
            // JobCheckLocalGameInstall, so the chain grows while Start is looping.
            queue.AddLast(job);
        }

        /// <summary>
        /// Must be called before Start, or directory choices and state changes raised through
        /// EventManager never reach context and jobState.
        /// </summary>
        public void SetEvent()
        {
            // ディレクトリを設定する
            EventManager.EventSetSelectDirectory += SetSelectDirectory;
            //状態を設定する
            EventManager.EventSetJobState += SetJobState;
        }

        // すべてのジョブを実行する
        public void Start()
        {
            while (true)
            {
                // An empty queue ends the run normally, including after a dialog method has
                // cleared it.
                if (queue.Count < 1)
                {
                    return;
                }

                Job job = queue.First.Value;
                // The job is removed before Run, so a job that throws is not rerun on its own;
                // only the retry paths add it back.
                queue.RemoveFirst();
                try
                {
                    if (!job.Run(this, context))
                    {
                        // A false return stops the loop and leaves any remaining jobs in the
                        // queue.
                        break;
                    }
                }
                catch (WebException ex)
                {
                    Logger.Log(ex, "WebExceptio 発生");
                    // Passing the job as next lets a retry restart from the job that failed.
                    ShowUserMessage(ERROR_CODE.INTERNET, ex, context, job);
                }
                catch (UnauthorizedAccessException ex)
                {

                    Logger.Log(ex, "UnauthorizedAccessException 発生");
                    ShowUserMessage(ERROR_CODE.FILESAVE, ex, context, job);
                }
                catch (InvalidOperationException ex)
                {
                    Logger.Log(ex, "InvalidOperationException 発生");
                    ShowUserMessage(ERROR_CODE.INSTALLCHECK, ex, context, job);
                    // After the message, the config is reset to defaults with a new GUID and
                    // saved, which replaces a config XML that could not be deserialized.
                    ConfigFile.Initialize(context);
                }
                catch (MD5Exception ex)
                {
                    Logger.Log(ex, "md5Exception 発生");
                    // With no job passed there is nothing to resume. ShowUserMessage sends MD5 to
                    // the exit dialog unless the factory marks it retryable.
                    ShowUserMessage(ERROR_CODE.MD5, ex, context);
                }
                catch (AvailableFreeSpaceException ex)
                {
                    Logger.Log(ex, "availableFreeSpaceException 発生");
                    ShowUserMessage(ERROR_CODE.AVAILABLEFREESPACE, ex, context);
                }
                catch (JsonException ex)
                {
                    Logger.Log(ex, "JsonException 発生");
                    ShowUserMessage(ERROR_CODE.JSON, ex, context);
                }
                catch (InvalidDataException ex)
                {
                    Logger.Log(ex, "InvalidDataException (Zip/展開) 発生");
                    ShowUserMessage(ERROR_CODE.ARCHIVE_BROKEN, ex, context, job);
                }
                catch (PathTooLongException ex)
                {
                    // These IOException subclasses must come before the general IOException clause
                    // below, because C# requires derived types to be caught first.
                    Logger.Log(ex, "PathTooLongException 発生");
                    ShowUserMessage(ERROR_CODE.PATH_TOO_LONG, ex, context);
                }
                catch (DirectoryNotFoundException ex)
                {
                    Logger.Log(ex, "DirectoryNotFoundException 発生");
                    ShowUserMessage(ERROR_CODE.DIR_NOT_FOUND, ex, context, job);
                }
                catch (DriveNotFoundException ex)
                {
                    Logger.Log(ex, "DriveNotFoundException 発生");
                    ShowUserMessage(ERROR_CODE.DRIVE_NOT_FOUND, ex, context, job);
                }
                catch (OperationCanceledException ex)
                {
                    Logger.Log(ex, "OperationCanceledException 発生");
                    ShowUserMessage(ERROR_CODE.CANCELED, ex, context);
                }
                catch (SecurityException ex)
                {
                    Logger.Log(ex, "SecurityException 発生");
                    ShowUserMessage(ERROR_CODE.SECURITY, ex, context);
                }
                catch (CheckAntiCheatException ex)
                {
                    Logger.Log(ex, "checkAntiCheatException 発生");
                    // Only a non-elevated launcher shows the message and restarts as
                    // administrator. When already elevated, the exception is only logged and the
                    // loop moves on.
                    if (!Util.IsAdministrator())
                    {
                        string message = Properties.Resources.ErrorCheckAntiCheat;
                        ShowLauncherUpdateDialog(message, ERROR_CODE.CHECKANTICHEAT, ex);
                    }
                }
                catch (GameRunningException ex)
                {
                    Logger.Log(ex, "gameRunningException 発生");
                    // A running game ends the launcher. Exit sets IsExit, so any job still queued
                    // returns false at its start and the loop breaks.
                    Exit();
                }
                catch (IOException ex)
                {
                    Logger.Log(ex, "IOException 発生");
                    const int ERROR_SHARING_VIOLATION = unchecked((int)0x80070020); // 使用中
                    const int ERROR_LOCK_VIOLATION = unchecked((int)0x80070021); // ロック中
                    const int ERROR_DISK_FULL = unchecked((int)0x80070070); // ディスクフル
                    // HResult tells apart cases the exception type does not. A file held open by
                    // another process maps to FILE_IN_USE with a retry of the same job, while a
                    // full disk reuses the free-space message.
                    switch (ex.HResult)
                    {
                        case ERROR_SHARING_VIOLATION:
                        case ERROR_LOCK_VIOLATION:
                            ShowUserMessage(ERROR_CODE.FILE_IN_USE, ex, context, job);
                            break;
                        case ERROR_DISK_FULL:
                            ShowUserMessage(ERROR_CODE.AVAILABLEFREESPACE, ex, context);
                            break;
                        default:
                            // A socket error wrapped in IOException is reported as a lost
                            // connection, with a retry of the job.
                            if (ex.InnerException is SocketException)
                            {
                                ShowUserMessage(ERROR_CODE.INTERNET_DISCONNECT, ex, context, job);
                            }
                            else
                            {
                                ShowUserMessage(ERROR_CODE.IOERROR, ex, context, job);
                            }
                            break;
                    }

                }
                catch (System.ComponentModel.Win32Exception ex)
                {
                    Logger.Log(ex, "Win32Exception 発生");
                    // Every Win32Exception is reported as NOADMIN, which ShowUserMessage routes to
                    // the exit dialog unless the factory marks it retryable.
                    ShowUserMessage(ERROR_CODE.NOADMIN, ex, context);
                }
                catch (AggregateException ex)
                {
                    // A single inner exception is unwrapped and rethrown. A throw inside a catch
                    // skips the sibling handlers above, so an AggregateException holding one
                    // WebException sends that WebException out of Start to its caller.
                    throw ex.Flatten().InnerExceptions.Count == 1 ? ex.Flatten().InnerExceptions[0] : ex;
                }


            }
        }

        /// <summary>
        /// Choices are checked in this order: factory-retryable errors get a retry; install-check
        /// and broken-archive errors get a forced retry; MD5, NOADMIN and CANCELED exit; everything
        /// else shows a plain message that clears the queue.
        /// </summary>
        private void ShowUserMessage(ERROR_CODE code, Exception? ex, Context context, Job? next = null)
        {

            var msg = UserMessageFactory.Create(code, ex, context);

            // Title and description are joined with a blank line for the dialog body.
            string text = msg.Title + "\n\n " + msg.Description;

            if (msg.LikelyFixableByRetry)
            {
                ShowRetryDialog(
                    message: text,
                    errorCode: msg.Code,
                    next: next,
                    exception: ex!);
                return;
            }

            if (code
                is ERROR_CODE.INSTALLCHECK
                or ERROR_CODE.ARCHIVE_BROKEN)
            {
                ShowForceRetryDialog(
                    message: text,
                    errorCode: msg.Code,
                    next: next,
                    exception: ex!);
                return;
            }
            if (code is ERROR_CODE.MD5 or ERROR_CODE.NOADMIN or ERROR_CODE.CANCELED)
            {

                ShowExitDialog(
                    message: text,
                    errorCode: msg.Code,
                    exception: ex!);
            }
            else
            {
                ShowMessageDialog(
                    message: text,
                    errorCode: msg.Code,
                    exception: ex!,
                    context: context);
            }
        }

        // ダイアログ表示・リトライ
        private bool ShowRetryDialog(string message, ERROR_CODE errorCode, Job? next, Exception? exception)
        {
            // リトライ用のアクション
            beforeQueue.Clear();
            // Snapshots the pending jobs and empties the queue, so Start finds it empty and
            // returns while the dialog waits.
            foreach (Job job in queue)
            {
                beforeQueue.AddLast(job);
            }
            queue.Clear();
            Action retryAction = () =>
            {
                // Runs the resumed chain on a thread-pool task, so the jobs and their EventManager
                // calls execute away from the thread that clicked the button.
                System.Threading.Tasks.Task.Run(() =>
                {
                    foreach (Job job in beforeQueue)
                    {
                        queue.AddLast(job);
                    }
                    // The failed job goes ahead of the saved jobs: if A failed with B and C
                    // waiting, the run resumes as A, B, C.
                    queue.AddFirst(next);
                    Start();
                });
            };

            MainWindow.DialogInfo dialogInfo = new MainWindow.DialogInfo
            {
                text1 = message,
                text2 = "",
                clickAction = retryAction,
                buttonText = Properties.Resources.Retry,
                isViewButton = true,
            };

            EventManager.SetDialog(this, dialogInfo);
            // ShowUserMessage ignores the return values of these dialog methods.
            return false;
        }

        // Force再起動専用（リトライ・依存queue操作なし）
        private bool ShowForceRetryDialog(
            string message,
            ERROR_CODE errorCode,
            Job? next,
            Exception? exception)
        {
            // MessageBox.Show blocks this thread until the user closes the box.
            _ = System.Windows.MessageBox.Show(
                message,
                Properties.Resources.Title,
                System.Windows.MessageBoxButton.OK,
                System.Windows.MessageBoxImage.Error);

            // 強制的に先頭へ戻す（ユーザー停止やKill後の再実行を担保）
            queue.AddFirst(next);

            // Start's loop continues after this returns, so the job put back at the front runs
            // again at once; for INSTALLCHECK, Start first calls ConfigFile.Initialize.
            return true;
        }
        // ダイアログ表示・メッセージ
        private bool ShowMessageDialog(string message, ERROR_CODE errorCode, Exception exception, Context? context = null)
        {
            // Runs when the user clicks OK. It clears the status text and returns the button from
            // an install or update in progress to its Before* state; other states stay as they
            // are.
            Action action = () =>
            {
                EventManager.SendUpdateWindow(this, new UpdateWindow("", false));
                switch (jobState)
                {
                    case State.Install:
                        EventManager.ChangeJobButton(this, State.BeforeInstall);
                        break;
                    case State.Update:
                        EventManager.ChangeJobButton(this, State.BeforeUpdate);
                        break;
                }
            };
            string extra = "";
            // Free-space errors add the required size from the API response and the free space on
            // the drive of the selected directory.
            if (errorCode == ERROR_CODE.AVAILABLEFREESPACE)
            {
                DriveInfo d = new DriveInfo(Path.GetPathRoot(context.selectDirectory));
                double fileSize = context.GetClientVersion().size;
                // TotalFreeSpace ignores per-user quotas, unlike the AvailableFreeSpace check in
                // JobGameDL, so the two figures can differ.
                double freeSpace = d.TotalFreeSpace;
                string size = Util.CalcByteString(fileSize, 2);
                string space = Util.CalcByteString(freeSpace, 0);
                extra = Properties.Resources.InstalledSize + "　" + size + "\n" + Properties.Resources.Available + "　" + space;
            }
            MainWindow.DialogInfo dialogInfo = new MainWindow.DialogInfo
            {
                text1 = message,
                text2 = extra,
                clickAction = action,
                buttonText = "OK",
                isViewButton = true
            };

            // The queue is cleared right after the dialog is raised, so Start ends and no later
            // job runs in this pass.
            EventManager.SetDialog(this, dialogInfo);
            // ジョブ終了
            queue.Clear();
            return false;
        }

        private bool ShowExitDialog(string message, ERROR_CODE errorCode, Exception exception)
        {
            _ = System.Windows.MessageBox.Show(message, Properties.Resources.Title, System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Error);
            // IsExit is set before SendExit, so any job reached later returns false at its start.
            context.IsExit = true;
            EventManager.SendExit(this, 0);
            return true;
        }

        private bool ShowLauncherUpdateDialog(string message, ERROR_CODE errorCode, Exception exception)
        {
            // After the box closes, the launcher restarts elevated through
            // Util.RestartAdministrator, while Start's loop carries on with the remaining queue.
            _ = System.Windows.MessageBox.Show(message, Properties.Resources.Title, System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Error);
            //管理者権限で再起動
            Util.RestartAdministrator(context, false);
            return true;
        }

        /// <summary>
        /// The same exit path as ShowExitDialog, without a message box.
        /// </summary>
        private bool Exit()
        {
            context.IsExit = true;
            EventManager.SendExit(this, 0);
            return true;
        }

        private void SetSelectDirectory(object sender, string directory)
        {
            // Runs on whichever thread raised the event, and jobs read context.selectDirectory
            // without locking.
            context.selectDirectory = directory;
        }

        private void SetJobState(object sender, State state)
        {
            jobState = state;
        }

        private static readonly string logFilePath = Path.Combine(
    AppDomain.CurrentDomain.BaseDirectory, "error.log");

        /// <summary>
        /// Builds a text report of an exception and up to maxInnerDepth levels of inner exceptions,
        /// indenting each level by two more spaces and adding details for particular exception
        /// types.
        /// </summary>
        private static string BuildExceptionDetail(
        Exception ex,
        int maxBodyChars = 2000,
        int maxInnerDepth = 5)
        {
            var sb = new StringBuilder();

            void AppendOne(Exception e, int depth)
            {
                if (e is null) return;
                var pad = new string(' ', depth * 2);

                sb.AppendLine($"{pad}[{e.GetType().FullName}]");
                sb.AppendLine($"{pad}Message : {e.Message}");
                sb.AppendLine($"{pad}HResult : 0x{e.HResult:X8}");

                switch (e)
                {
                    case WebException we:
                        sb.AppendLine($"{pad}WebStatus : {we.Status}");
                        // Only protocol errors carry an HTTP response worth reading. The body is
                        // cut to maxBodyChars: a 5000-character body keeps 2000 plus a truncation
                        // note.
                        if (we.Status == WebExceptionStatus.ProtocolError &&
                            we.Response is HttpWebResponse resp)
                        {
                            try
                            {
                                sb.AppendLine($"{pad}HTTP     : {(int)resp.StatusCode} {resp.StatusDescription}");
                                // The response is disposed once its body has been read.
                                using (resp)
                                using (var stream = resp.GetResponseStream())
                                using (var reader = new StreamReader(stream ?? Stream.Null))
                                {
                                    var body = reader.ReadToEnd();

                                    if (!string.IsNullOrEmpty(body))
                                    {
                                        if (body.Length > maxBodyChars)
                                            body = body.Substring(0, maxBodyChars) + " ... (truncated)";
                                        sb.AppendLine($"{pad}Body     :");
                                        foreach (var line in body.Split(new[] { "\r\n", "\n" }, StringSplitOptions.None))
                                            sb.AppendLine($"{pad}  {line}");
                                    }
                                }
                            }
                            catch (Exception ex2)
                            {
                                // A failure while reading the body is written into the report
                                // instead of escaping, so a report is still returned.
                                sb.AppendLine($"{pad}Body     : <read failed: {ex2.GetType().Name}: {ex2.Message}>");
                            }
                        }
                        break;

                    case IOException io:
                        // An IOException may wrap a Win32 or socket error; the code of each one
                        // present is printed.
                        if (io.InnerException is Win32Exception w32)
                            sb.AppendLine($"{pad}Win32    : {w32.NativeErrorCode} (0x{w32.NativeErrorCode:X}) {w32.Message}");
                        if (io.InnerException is SocketException sock)
                            sb.AppendLine($"{pad}Socket   : {sock.SocketErrorCode} ({sock.ErrorCode}) {sock.Message}");
                        break;

                    case UnauthorizedAccessException:
                        sb.AppendLine($"{pad}Hint     : 権限/属性/UAC/対象がフォルダ扱いの可能性");
                        break;

                    case JsonException j:
                        sb.AppendLine($"{pad}Path     : {j.Path}");
                        break;
                }
            }

            int depthCount = 0;
            var cur = ex;
            // Stops after maxInnerDepth levels; with the default 5, a chain of seven exceptions
            // reports only the first five.
            while (cur != null && depthCount < maxInnerDepth)
            {
                AppendOne(cur, depth: depthCount);
                cur = cur.InnerException;
                depthCount++;
                // Adds a blank line between levels but not after the last.
                if (cur != null) sb.AppendLine();
            }

            return sb.ToString();
        }
    }
}
