using System;
using System.Collections.Specialized;
using global::Serilog;
using global::Serilog.Events;

namespace IXVEVO.Logging.Serilog
{
    /// <summary>
    /// Configures the process-wide Serilog logger from settings: "logging:filePath" (the log
    /// file), "logging:destination" ("Files" writes to that file) and "logging:level" (a Serilog
    /// level name such as "Debug" or "Information").
    /// </summary>
    public static class LogInit
    {
        public static void CreateLogger(NameValueCollection settings)
        {
            LogEventLevel level;
            if (!Enum.TryParse(settings["logging:level"], true, out level))
            {
                level = LogEventLevel.Information;
            }
            var config = new LoggerConfiguration().MinimumLevel.Is(level);
            if (string.Equals(settings["logging:destination"], "Files", StringComparison.OrdinalIgnoreCase) && !string.IsNullOrEmpty(settings["logging:filePath"]))
            {
                config = config.WriteTo.File(settings["logging:filePath"], shared: true);
            }
            Log.Logger = config.CreateLogger();
        }
    }
}
