/*
 * Checks that Logger.Log appends the exception to error.log under Logger.LogDir, with the context
 * line, the OS line and the type name.
 */
using System;
using System.IO;
using Xunit;

namespace Launcher.Tests
{
    public class LoggerTests
    {
        [Fact]
        public void LogAppendsTheExceptionWithItsContext()
        {
            // The GUID makes the context unique, so the match finds this run's entry in a log kept
            // from earlier runs.
            string context = "JobLoadConfig " + Guid.NewGuid();

            Logger.Log(new InvalidOperationException("broken config"), context);

            string log = File.ReadAllText(Path.Combine(Logger.LogDir, "error.log"));
            Assert.Contains("Context: " + context + Environment.NewLine + "OS: ", log);
            Assert.Contains("Type: System.InvalidOperationException", log);
        }
    }
}
