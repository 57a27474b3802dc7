using System;
namespace IXVEVO.Client.Common
{
    /// <summary>
    /// Provides consistently formatted data for logging output.
    /// </summary>
    public class FormatLogString
    {
        #region static log line format methods

        /// <summary>
        /// Gets a standardized log line with an associated location string.
        /// </summary>
        /// <param name="location">The code location for the log message.</param>
        /// <param name="message">Message data.</param>
        /// <returns>Standardized log message data.</returns>
        public static string FormatLine(string location, string message)
        {
            // The output always ends with "\n", e.g. FormatLine("Init", "ok") returns
            // "Init::ok\n".
            return String.Format("{0}::{1}\n", location, message);
        }

        /// <summary>
        /// Gets a standardized log line with an associated location string.
        /// </summary>
        /// <param name="location">The code location for the log message.</param>
        /// <param name="valueName">Name of the logged value/variable.</param>
        /// <param name="value">Message data.</param>
        /// <returns>Standardized log message data.</returns>
        public static string FormatLine(string location, string valueName, string value)
        {
            return String.Format("{0}::{1}={2}\n", location, valueName, value);
        }

        /// <summary>
        /// Gets a standardized log line with an associated location string.
        /// </summary>
        /// <param name="location">The code location for the log message.</param>
        /// <param name="format">String format for message data.</param>
        /// <param name="args">String formatting arguments.</param>
        /// <returns>Standardized log message data.</returns>
        public static string FormatLine(string location, string format, params object[] args)
        {
            // Braces in the message must be doubled, and too few arguments throw FormatException.
            // A call with exactly three string arguments picks the (location, valueName, value)
            // overload instead of this one.
            string text = String.Format(format, args);

            return FormatLine(location, text);
        }

        /// <summary>
        /// Gets a standardized error line.
        /// </summary>
        /// <param name="message">Message data.</param>
        /// <returns>Standardized log message data.</returns>
        public static string FormatErrorLine(string message)
        {
            // No newline is added here; the wrapping overloads supply one, because they pass in a
            // line from FormatLine.
            return String.Format("ERROR={0}", message);
        }

        /// <summary>
        /// Gets a standardized error with an associated location string.
        /// </summary>
        /// <param name="location">The code location for the log message.</param>
        /// <param name="valueName">Name of the logged value/variable.</param>
        /// <param name="value">Message data.</param>
        /// <returns>Standardized log message data.</returns>
        public static string FormatErrorLine(string location, string valueName, string value)
        {
            // For example FormatErrorLine("Init", "code", "5") returns "ERROR=Init::code=5\n".
            return FormatErrorLine(FormatLine(location, valueName, value));
        }

        /// <summary>
        /// Gets a standardized error with an associated location string.
        /// </summary>
        /// <param name="location">The code location for the log message.</param>
        /// <param name="error">Error value to log.</param>
        /// <returns>Standardized log message data.</returns>
        public static string FormatErrorLine(string location, string error)
        {
            // For example FormatErrorLine("Init", "boom") returns "ERROR=Init::error=boom\n".
            return FormatErrorLine(FormatLine(location, "error", error));
        }

        /// <summary>
        /// Gets a standardized error with an associated location string.
        /// </summary>
        /// <param name="location">The code location for the log message.</param>
        /// <param name="format">String format for message data.</param>
        /// <param name="args">String formatting arguments.</param>
        /// <returns>Standardized log message data.</returns>
        public static string FormatErrorLine(string location, string format, params object[] args)
        {
            // A call with exactly three string arguments picks the (location, valueName, value)
            // overload instead of this one.
            string text = String.Format(format, args);

            return FormatErrorLine(location, text);
        }

        /// <summary>
        /// Format log data for method start.
        /// </summary>
        /// <param name="methodName">Method name.</param>
        /// <returns>Standardized method-start data.</returns>
        public static string FormatMethodStart(string methodName)
        {
            // Unlike FormatLine, the method and module helpers below add no trailing newline.
            return string.Format("{0}::Start", methodName);
        }

        /// <summary>
        /// Format log data for method end.
        /// </summary>
        /// <param name="methodName">Method name.</param>
        /// <returns>Standardized method-end data.</returns>
        public static string FormatMethodEnd(string methodName)
        {
            return string.Format("{0}::End", methodName);
        }

        /// <summary>
        /// Format method return log data.
        /// </summary>
        /// <param name="methodName">Method name.</param>
        /// <param name="returnValue">Returned value.</param>
        /// <returns>Standardized method return data.</returns>
        public static string FormatMethodReturn(string methodName, bool returnValue)
        {
            return string.Format("{0}::Return value={1}", methodName, returnValue);
        }

        /// <summary>
        /// Format method return log data.
        /// </summary>
        /// <param name="methodName">Method name.</param>
        /// <param name="returnValue">Returned value.</param>
        /// <returns>Standardized method return data.</returns>
        public static string FormatMethodReturn(string methodName, string returnValue)
        {
            return string.Format("{0}::Return value={1}", methodName, returnValue);
        }

        /// <summary>
        /// Format module-load log data.
        /// </summary>
        /// <param name="moduleName">Name of the module.</param>
        /// <returns>Standardized module-load log data.</returns>
        public static string FormatModuleLoad(string moduleName)
        {
            return string.Format("Load {0}", moduleName);
        }

        /// <summary>
        /// Format module-end log data.
        /// </summary>
        /// <param name="moduleName">Name of the module.</param>
        /// <returns>Standardized module-end log data.</returns>
        public static string FormatModuleEnd(string moduleName)
        {
            return string.Format("End module {0}", moduleName);
        }

        #endregion
    }
}
