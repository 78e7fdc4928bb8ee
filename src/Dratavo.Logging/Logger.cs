/*
 * Every level method forwards to Write, which starts the line with the level name and appends the
 * exception's message and the context only when they are non-null. It then writes the line to
 * Console.Error. Since the level always comes first, captured output can be classified by its
 * prefix. Only Warn has an overload that takes a context.
 */
using System;

namespace Dratavo.Logging {
    /// <summary>Writes one line a call to standard error: the level, the message, the exception's message and the context.</summary>
    public static class Logger {
        public static void Debug(string message) {
            Write("DEBUG", message, null, null);
        }

        public static void Debug(Exception exception, string message) {
            Write("DEBUG", message, exception, null);
        }

        public static void Info(string message) {
            Write("INFO", message, null, null);
        }

        public static void Warn(string message) {
            Write("WARN", message, null, null);
        }

        public static void Warn(Exception exception, string message) {
            Write("WARN", message, exception, null);
        }

        public static void Warn(Exception exception, string message, object context) {
            Write("WARN", message, exception, context);
        }

        public static void Error(Exception exception, string message) {
            Write("ERROR", message, exception, null);
        }

        static void Write(string level, string message, Exception exception, object context) {
            var line = level + " " + message;
            if (exception != null)
                line += " " + exception.Message;
            if (context != null)
                line += " " + context;
            // Console.Error is read on each call, so a writer set with Console.SetError receives
            // the line.
            Console.Error.WriteLine(line);
        }
    }
}
