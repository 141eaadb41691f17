/*
 * Serilog sink that appends each event's rendered message as one line to the file at
 * ServerLogPath, opening and closing the file for every event. The path comes from the constructor
 * or from the named composition import. When it is null or whitespace, events are discarded, and
 * any failure opening or writing the file is swallowed.
 */
using System.ComponentModel.Composition;
using System.IO;
using Sytaro.Core.Common;
using Serilog.Core;
using Serilog.Events;

namespace Sytaro.ServiceHost.Logging
{
    public class FileSink : ILogEventSink
    {
        [Import("SytaroConfigurationLoader.ServerLogPath")]
        public string ServerLogPath { get; private set; }

        public FileSink(string serverLogPath = null)
        {
            ServerLogPath = serverLogPath;
        }

        public void Emit(LogEvent logEvent)
        {
            if (!string.IsNullOrWhiteSpace(ServerLogPath))
            {
                try
                {
                    using (StreamWriter w = File.AppendText(ServerLogPath))
                    {
                        string renderString = logEvent.RenderMessage();
                        w.WriteLine(renderString);
                    }
                }
                catch
                {
                    // If we are unable to open the log file, we cannot log.
                }
            }
        }
    }
}
