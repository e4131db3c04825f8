/*
 * Log verbosity levels for the attribution SDK, numbered from 1 (Verbose) to 6 (Assert).
 */
namespace com.adjust.sdk
{
    public enum AdjustLogLevel
    {
        Verbose = 1,
        Debug,
        Info,
        Warn,
        Error,
        Assert
    }
}
