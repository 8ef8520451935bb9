/*
 * Flattens an exception and its chain of inner exceptions into one text.
 */
using System;
using System.Diagnostics;

namespace com.belrabex.system
{
    /// <summary>
    /// Stack Trace of an exception
    /// </summary>
    public class StackTrace
    {
        static public string getStackTrace(Exception ex)
        {
            string Stacktrace = "";
            // Appends message then stack trace, each ending in CRLF, from the outer exception
            // inward; a null argument throws on the first pass.
            do
            {
                Stacktrace += (ex.Message + "\r\n" + ex.StackTrace + "\r\n");
                ex = ex.InnerException;
            } while (ex != null);
            return Stacktrace;

        }
    }
}
