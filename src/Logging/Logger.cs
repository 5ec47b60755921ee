/*
 * Writes timestamped lines at INFO, WARN, ERROR or DEBUG level to the console and appends them to
 * a text file, which by default sits in the program's base directory. Every public method funnels
 * into Write, which formats the line and performs both outputs under one lock, so lines from
 * concurrent threads never interleave.
 */
namespace Logging
{
    using System;
    using System.IO;

    /// <summary>
    /// Журнал программы: каждое сообщение со временем пишется в файл рядом с программой и в консоль.
    /// </summary>
    public static class Logger
    {
        private static readonly object locker = new object();

        /// <summary>
        /// The file is reopened by this path on every write, so assigning a new path takes effect
        /// with the next message.
        /// </summary>
        public static string FileName { get; set; } =
            Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "BDConfigTepl.log");

        public static void AddMessage(string message)
        {
            Write("INFO", message);
        }

        public static void AddMessage(Exception ex)
        {
            // A null exception is logged as an ERROR line with empty message text.
            Write("ERROR", ex?.ToString());
        }

        public static void Warn(string message)
        {
            Write("WARN", message);
        }

        public static void Warn(Exception ex, string message)
        {
            Write("WARN", message + Environment.NewLine + ex);
        }

        public static void Error(string message)
        {
            Write("ERROR", message);
        }

        public static void Error(Exception ex, string message)
        {
            Write("ERROR", message + Environment.NewLine + ex);
        }

        public static void Debug(string message)
        {
            Write("DEBUG", message);
        }

        private static void Write(string level, string message)
        {
            // Local time to the millisecond, then the level, then the message, separated by single
            // spaces.
            string line = string.Format("{0:yyyy-MM-dd HH:mm:ss.fff} {1} {2}", DateTime.Now, level, message);
            lock (locker)
            {
                Console.WriteLine(line);
                // File I/O and access errors are swallowed after the console line is already
                // written, so a locked or read-only log does not reach the caller.
                try
                {
                    File.AppendAllText(FileName, line + Environment.NewLine);
                }
                catch (IOException)
                {
                }
                catch (UnauthorizedAccessException)
                {
                }
            }
        }
    }
}
