/*
 * Appends timestamped, level-filtered lines to a single log file and rotates it into numbered
 * backups once it grows past a size limit. Log first filters by level and makes sure the directory
 * exists. It then takes one static lock and, inside it, runs RotateLogsIfNeeded before appending,
 * so in this process a rotation and a write never overlap. Any exception raised after the level
 * check is swallowed, so callers never see a logging failure.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace SolroRix.Class
{
    public class logmanager
    {
        /// <summary>
        /// Covers both rotation and the append, and is shared by every caller in the process.
        /// </summary>
        private static readonly object logLock = new object();
        /// <summary>
        /// Rotation triggers only when the length strictly exceeds 10,485,760 bytes.
        /// </summary>
        private const long MaxLogSizeBytes = 10 * 1024 * 1024; // 10 MB
        private const int MaxLogBackups = 3; // Keep last 3 log files

        private static string logFilePath = @"C:\Temp\installIG.log";
        private static string LOG_LEVEL = "INFO";
        /// <summary>
        /// List order sets verbosity: a message is written when its level's index is at or below
        /// the configured level's index. With INFO configured, ERROR (0) and INFO (1) pass and
        /// DEBUG (2) is dropped.
        /// </summary>
        private static List<string> LOG_LEVEL_HIERARCHY = new List<string>()
        { 
            "ERROR", "INFO", "DEBUG"
        };

        public static void Log(string message, string level)
        {
            var idxLogLevelToLog = LOG_LEVEL_HIERARCHY.IndexOf(LOG_LEVEL);
            var idxLogLevel = LOG_LEVEL_HIERARCHY.IndexOf(level);

            if (idxLogLevelToLog == -1) // if Specified is invalid - set it to Error level
            {
                idxLogLevelToLog = 0; // Error Level
            }

            // A message level that is not in the list gets index -1, so it always passes this
            // check.
            if (idxLogLevel <= idxLogLevelToLog)
            {
                try
                {
                    string logDir = Path.GetDirectoryName(logFilePath);
                    if (!Directory.Exists(logDir))
                    {
                        Directory.CreateDirectory(logDir);
                    }

                    lock (logLock)
                    {
                        // Rotation runs before the append, so the line that crosses the limit
                        // lands in the fresh file on the next call rather than this one.
                        RotateLogsIfNeeded();
                        string logMessage = $"{DateTime.Now} [{level}] {message}";
                        try
                        {
                            File.AppendAllText(logFilePath, logMessage + Environment.NewLine);
                        }
                        catch
                        {
                            // Ignore file write errors
                        }
                    }
                }
                catch
                {
                    // Ignore all logging errors
                }
            }
        }

        /// <summary>
        /// The check runs before each write, so the live file can exceed the limit by one message
        /// before it rotates. After the backups shift, the live log becomes .0 and an empty file
        /// takes its place.
        /// </summary>
        private static void RotateLogsIfNeeded()
        {
            try
            {
                if (File.Exists(logFilePath))
                {
                    var fileInfo = new FileInfo(logFilePath);
                    if (fileInfo.Length > MaxLogSizeBytes)
                    {
                        // Remove oldest if needed
                        string oldest = $"{logFilePath}.{MaxLogBackups}";
                        if (File.Exists(oldest))
                            File.Delete(oldest);

                        // Shift .2 -> .3, .1 -> .2, .0 -> .1
                        for (int i = MaxLogBackups - 1; i >= 0; i--)
                        {
                            string src = $"{logFilePath}.{i}";
                            string dst = $"{logFilePath}.{i + 1}";
                            if (File.Exists(src))
                                File.Move(src, dst);
                        }

                        // Move current log to .0
                        File.Move(logFilePath, logFilePath + ".0");
                        // Close releases the handle File.Create opens, so the following append can
                        // open the file.
                        File.Create(logFilePath).Close();
                    }
                }
            }
            catch (Exception ex)
            {
                // If rotation fails, just log the error but don't overwrite, and don't rotate again
                File.AppendAllText(logFilePath, $"{DateTime.Now} [ERROR] Could not rotate error log: {ex.Message}" + Environment.NewLine);
            }
        }
    }
}
