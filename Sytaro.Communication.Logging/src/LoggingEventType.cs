namespace Sytaro.Communication.Logging
{
    //for more information: http://msdn.microsoft.com/de-de/library/oodzt4e1.aspx

    //
    //  Summary:
    //      Specifies the event type of the trace data emitted.
    public enum LoggingEventType
    {
        //
        //  Summary:
        //    Trace data that is verbose.
        Verbose = 0, 
        //
        // Summary:
        //     Trace data that is used by the developers.
        Debug=1,
        //
        // Summary:
        //     Information.
        Information = 2,
        //
        // Summary:
        //     Warnings.
        Warning = 3,
        //
        // Summary:
        //     Errors.
        Error = 4,
        //
        // Summary:
        //     Fatal conditions.
        Fatal = 5,

        // Other names callers use for the same levels.
        Trace = Verbose,
        Info = Information,
        INFORMATION = Information,
        Audit = Information,
        Configuration = Information,
        Success = Information,
        Advise = Information,
        Important = Information,
        NewValue = Information,
        Warn = Warning,
        WARNING = Warning,
        ERROR = Error,
        Failure = Error,
        Exception = Error,
        Critical = Fatal
    }
}
