using SolroRix.Class;
using System;
using System.IO;
using System.Reflection;
using System.Text.RegularExpressions;
using Xunit;

namespace Tests
{
    public class HelperTests
    {
        internal const string LogFile = @"C:\Temp\installIG.log";

        [Fact]
        public void Replace_KeepsShortensAndWidensMatches()
        {
            Regex digits = new Regex(@"\d+");
            Assert.Equal("a1b22c", "a1b22c".Replace(digits, m => null));
            Assert.Equal("aXbYc", "a1b22c".Replace(digits, m => new StringExtensions.Replacement(m, m.Length == 1 ? "X" : "Y")));
            // A replacement may reach past its match: here "22c" becomes "#".
            Assert.Equal("a1b#", "a1b22c".Replace(digits, m => m.Length == 2 ? new StringExtensions.Replacement(m.Index, 5, "#") : null));
        }

        [Fact]
        public void FormatWith_LeavesABlankFormatAlone()
        {
            Assert.Equal(" ", " ".FormatWith(1));
            Assert.Null(((string)null).FormatWith(1));
            Assert.Equal("P9 ClientCert (1)", "{0} ({1})".FormatWith("P9 ClientCert", 1));
        }

        [Fact]
        public void Log_DropsDebugAtInfoAndRotatesPast10MB()
        {
            // Mono's FileInfo takes no backslash path, so the log is pointed at a plain path for this test.
            FieldInfo path = typeof(logmanager).GetField("logFilePath", BindingFlags.NonPublic | BindingFlags.Static);
            string logFile = Path.Combine(Path.GetTempPath(), "solrorix-log-test", "installIG.log"), windowsLog = (string)path.GetValue(null);
            if (Directory.Exists(Path.GetDirectoryName(logFile)))
                Directory.Delete(Path.GetDirectoryName(logFile), true);
            Directory.CreateDirectory(Path.GetDirectoryName(logFile));
            File.WriteAllText(logFile, new string('x', 10 * 1024 * 1024 + 1));
            path.SetValue(null, logFile);
            try
            {
                logmanager.Log("hidden debug line", "DEBUG");
                Assert.Equal(10 * 1024 * 1024 + 1, new FileInfo(logFile).Length);

                logmanager.Log("first line after rotation", "INFO");
                Assert.Equal(10 * 1024 * 1024 + 1, new FileInfo(logFile + ".0").Length);
                Assert.EndsWith("[INFO] first line after rotation" + Environment.NewLine, File.ReadAllText(logFile));

                // A folder at .0 makes the move fail: the error is logged once and the backups stay.
                File.Delete(logFile + ".0");
                Directory.CreateDirectory(logFile + ".0");
                File.WriteAllText(logFile + ".1", "backup");
                File.WriteAllText(logFile, new string('x', 10 * 1024 * 1024 + 1));
                logmanager.Log("line after a failed rotation", "INFO");
                Assert.Equal("backup", File.ReadAllText(logFile + ".2"));
                Assert.Single(Regex.Matches(File.ReadAllText(logFile), "Could not rotate error log"));
                Assert.EndsWith("[INFO] line after a failed rotation" + Environment.NewLine, File.ReadAllText(logFile));
            }
            finally
            {
                path.SetValue(null, windowsLog);
            }
        }

        [Fact]
        public void RemoveInvalidChars_GivesADateForDateStringToTimestamp()
        {
            string date = QueryApi.RemoveInvalidChars("01.02-1990 ");
            Assert.Equal("01/02/1990", date);
            Assert.Equal(633830400, QueryApi.DateStringToTimestamp(date));
            // East of UTC the date stays the same day.
            string zone = Environment.GetEnvironmentVariable("TZ");
            Environment.SetEnvironmentVariable("TZ", "Europe/Madrid");
            TimeZoneInfo.ClearCachedData();
            try
            {
                Assert.Equal(633830400, QueryApi.DateStringToTimestamp(date));
            }
            finally
            {
                Environment.SetEnvironmentVariable("TZ", zone);
                TimeZoneInfo.ClearCachedData();
            }
            Assert.Throws<FormatException>(() => QueryApi.DateStringToTimestamp(QueryApi.RemoveInvalidChars("1/2/1990")));
        }

        [Fact]
        public void GenerateRandomString_HasTheLengthAndAlphabet()
        {
            Assert.Matches("^[A-Za-z0-9]{300}$", QueryApi.GenerateRandomString(300));
            Assert.Equal("", QueryApi.GenerateRandomString(0));
        }
    }
}
