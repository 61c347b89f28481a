/*
 * Appends a detailed error report for an exception to logs\error.log under the application folder.
 * Log writes environment details, then the exception's own data and stack, then each inner
 * exception through WriteInner, and finally ex.ToString(). Any failure while writing is swallowed,
 * so logging never throws back into callers such as JobManager's catch blocks.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Diagnostics;
using System.Globalization;

public static class Logger
{
    /// <summary>
    /// Lies under the application's base directory; if that folder is not writable, Log fails
    /// silently and nothing is recorded.
    /// </summary>
    public static readonly string LogDir = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "logs");
    private static readonly string logFilePath = Path.Combine(LogDir, "error.log");

    public static void Log(Exception ex, string context = "")
    {
        try
        {
            // Creates the logs folder on first use and does nothing when it already exists.
            Directory.CreateDirectory(LogDir);

            // Round-trip ISO 8601 format in UTC, so entries compare correctly across time zones.
            string ts = DateTime.UtcNow.ToString("o");
            // append: true keeps earlier reports, so the file grows with each call.
            using (var sw = new StreamWriter(logFilePath, append: true))
            {
                // 基本情報
                sw.WriteLine("=== ERROR LOG ===");
                sw.WriteLine("TimestampUtc: " + ts);
                if (!string.IsNullOrEmpty(context)) sw.WriteLine("Context: " + context);
                sw.WriteLine($"OS: {Environment.OSVersion}");
                sw.WriteLine("Runtime: " + RuntimeInformation.FrameworkDescription);
                sw.WriteLine($"Arch: {RuntimeInformation.OSArchitecture}");
                sw.WriteLine($"Culture: {CultureInfo.CurrentCulture}");
                sw.WriteLine($"UICulture: {CultureInfo.CurrentUICulture}");
                sw.WriteLine("TimeZone: " + TimeZoneInfo.Local.StandardName);
                sw.WriteLine($"MemoryBytes: {GC.GetTotalMemory(false)}");

                // Activity/TraceId
                var act = Activity.Current;
                if (act != null)
                {
                    sw.WriteLine($"TraceId: {act.TraceId}");
                    sw.WriteLine($"SpanId: {act.SpanId}");
                    sw.WriteLine($"ParentSpanId: {act.ParentSpanId}");
                }

                // 主要例外
                sw.WriteLine("--- Exception ---");
                sw.WriteLine("Type: " + ex.GetType().FullName);
                sw.WriteLine($"HResult: {ex.HResult}");
                sw.WriteLine("Source: " + ex.Source);
                sw.WriteLine($"TargetSite: {ex.TargetSite}");
                // Data can hold extra key/value pairs added by the thrower, and each one is
                // written on its own indented line.
                if (ex.Data?.Count > 0)
                {
                    sw.WriteLine("Data:");
                    foreach (var key in ex.Data.Keys) sw.WriteLine($"  {key}: {ex.Data[key]}");
                }
                // fNeedFileInfo asks for file names and line numbers, which appear only when
                // symbols are available.
                var stack = new StackTrace(ex, fNeedFileInfo: true);
                sw.WriteLine("StackTrace:");
                sw.WriteLine(stack.ToString());

                // 内部例外
                if (ex is AggregateException agg)
                {
                    sw.WriteLine("--- AggregateException.Flatten ---");
                    foreach (var inner in agg.Flatten().InnerExceptions)
                        WriteInner(inner, sw);
                }
                else
                {
                    // There is no depth limit here: three nested inner exceptions produce three
                    // sections.
                    for (var inner = ex.InnerException; inner != null; inner = inner.InnerException)
                        WriteInner(inner, sw);
                }

                // ToString() も付ける（フォーマット済みの多重スタック）
                sw.WriteLine("--- Exception.ToString() ---");
                // ToString repeats the type, message and all inner stacks in the runtime's own
                // format.
                sw.WriteLine(ex.ToString());

                sw.WriteLine();
            }
        }
        catch
        {
            // ログ出力失敗時はサイレント
        }
    }

    private static void WriteInner(Exception inner, StreamWriter w)
    {
        w.WriteLine("--- InnerException ---");
        w.WriteLine("Type: " + inner.GetType().FullName);
        w.WriteLine($"HResult: {inner.HResult}");
        w.WriteLine("Message: " + inner.Message);
        w.WriteLine("Source: " + inner.Source);
        w.WriteLine($"TargetSite: {inner.TargetSite}");

        // Reflection系なら LoaderExceptions も
        if (inner is System.Reflection.ReflectionTypeLoadException rtl && rtl.LoaderExceptions != null)
        {
            w.WriteLine("LoaderExceptions:");
            foreach (var le in rtl.LoaderExceptions) w.WriteLine(le.ToString());
        }

        var st = new StackTrace(inner, fNeedFileInfo: true);
        w.WriteLine("StackTrace:");
        w.WriteLine(st.ToString());
    }
}
