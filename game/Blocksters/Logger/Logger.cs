using System;

namespace Blocksters.Logger
{
    /// <summary>Receives every message logged through LogManager.</summary>
    public interface IAppender
    {
        void Log(Type type, Level level, object message, Exception ex);
    }

    /// <summary>A severity; a higher value is more severe.</summary>
    public class Level
    {
        public static readonly Level Error = new Level(70000, "ERROR", "ERROR");
        public static readonly Level Warn = new Level(60000, "WARN", "WARN");

        public readonly int Value;
        public readonly string Name;
        public readonly string DisplayName;

        public Level(int value, string name, string displayName)
        {
            Value = value;
            Name = name;
            DisplayName = displayName;
        }

        public static bool operator >=(Level a, Level b)
        {
            return a.Value >= b.Value;
        }

        public static bool operator <=(Level a, Level b)
        {
            return a.Value <= b.Value;
        }

        public override string ToString()
        {
            return Name;
        }
    }

    /// <summary>
    /// Hands log messages to the appender set by Configure. It may be called from any thread, as
    /// the terrain's load thread does; before Configure, messages go to the standard error.
    /// </summary>
    public static class LogManager
    {
        private static volatile IAppender appender;

        public static void Configure(IAppender newAppender)
        {
            appender = newAppender;
        }

        public static void Log(Type type, Level level, object message, Exception ex)
        {
            IAppender target = appender;
            if (target != null)
                target.Log(type, level, message, ex);
            else
                Console.Error.WriteLine(level + " " + type.Name + ": " + message + (ex != null ? "\n" + ex : ""));
        }
    }
}
