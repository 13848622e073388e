/*
 * Provides one process-wide logger that is built on first use from a log.ini file in the directory
 * of the executing assembly's first module. The static Error, Warning and Debug methods each fetch
 * that shared instance, filter by its OutputLevel, stamp the message through Format and pass it to
 * the subclass's Output. Dispose lets the subclass release resources through Close.
 */
using System;
using System.Reflection;
using System.IO;
using System.Text;

namespace Quaneno.Logger {
    /// <summary>Class that implements Initialize-On-Demand for Logger</summary>
    public abstract class Logger : IDisposable {
        /// <summary>
        /// Cached shared instance; once it is set, every later call returns it and log.ini is not
        /// read again.
        /// </summary>
        private static Logger logger;

        protected static Logger GetLogger() {
            if (logger != null) return logger;

            string path = Path.GetDirectoryName( System.Reflection.Assembly.GetExecutingAssembly().GetModules()[0].FullyQualifiedName ) +
                Path.DirectorySeparatorChar + "log.ini";

            // Without a config file the fallback is console output at ERROR level.
            if (!File.Exists(path)) {
                logger = new ConsoleLogger() { OutputLevel = LogLevel.ERROR };
                return logger;
            }

            using (StreamReader reader = new StreamReader(new FileStream(path, FileMode.Open, FileAccess.Read))) {
                string line;

                string outputFile = "";
                LogLevel logLevel = LogLevel.ERROR;

                while ((line = reader.ReadLine()) != null) {
                    // The whole line is lowercased, so the file path is lowercased too, e.g. "File
                    // = Out.LOG" yields "out.log".
                    line = line.ToLower().Trim();
                    if("".Equals(line)) continue;

                    string[] config = line.Split( new char[] { '=' });
                    // Lines without exactly one '=' are skipped, e.g. "file=a=b" splits into three
                    // parts and is ignored.
                    if (config.Length != 2) continue;

                    string key = config[0].Trim();
                    string value = config[1].Trim();

                    if ("file".Equals(key)) {
                        outputFile = value;
                    } else if ("level".Equals(key)) {
                        // Unknown level values leave the previous setting, which starts at ERROR;
                        // a later valid "level" line overrides an earlier one.
                        switch (value) {
                        case "error": logLevel = LogLevel.ERROR; break;
                        case "warning": logLevel = LogLevel.WARNING; break;
                        case "debug": logLevel = LogLevel.DEBUG; break;
                        }
                    }
                   
                }

                // A missing or empty "file" entry selects console output.
                if("".Equals(outputFile)){
                    logger = new ConsoleLogger();
                } else {
                    logger = new FileLogger(outputFile);
                }
                logger.OutputLevel = logLevel;
            }

            return logger;
        }
        public LogLevel OutputLevel { get; set; }

        /// <summary>
        /// Errors are written at every output level.
        /// </summary>
        public static void Error( string message ) {
            GetLogger().Output( Format( LogLevel.ERROR, message ) );
        }

        public static void Warning( string message ) {
            // Warnings appear at WARNING or DEBUG level and are suppressed at ERROR.
            if ( GetLogger().OutputLevel == LogLevel.DEBUG || GetLogger().OutputLevel == LogLevel.WARNING ) {
                GetLogger().Output( Format( LogLevel.WARNING, message ) );
            }
        }
        public static void Debug( string message ) {
            if ( GetLogger().OutputLevel == LogLevel.DEBUG ) {
                GetLogger().Output( Format( LogLevel.DEBUG, message ) );
            }
        }
        protected abstract void Output( string message );

        protected virtual void Close() {
        }

        /// <summary>
        /// Builds "HH:mm:ss.fff LEVEL: message" from local time, e.g. 9:05:03 and 7 ms at WARNING
        /// gives "09:05:03.007 WARNING: message".
        /// </summary>
        protected static string Format( LogLevel level, string message ) {
            StringBuilder sb = new StringBuilder();
            DateTime now = DateTime.Now;
            sb.Append( now.Hour.ToString( "00" ) );
            sb.Append( ":" );
            sb.Append( now.Minute.ToString( "00" ) );
            sb.Append( ":" );
            sb.Append( now.Second.ToString( "00" ) );
            sb.Append( "." );
            sb.Append( now.Millisecond.ToString( "000" ) );
            sb.Append( " " );
            sb.Append( level.ToString() );
            sb.Append( ": " );
            sb.Append( message );
            return sb.ToString();
        }

        #region IDisposable members

        /// <summary>Dispose object's resources</summary>
        ~Logger() {
            Dispose( false );
        }

        /// <summary>Second phase of Dispose pattern using explicit termination</summary>
        public void Dispose() {
            Dispose( true );
            // Skips the finalizer, since the resources have already been released.
            GC.SuppressFinalize( this );
        }

        /// <summary>Second phase of Dispose pattern using deterministic termination</summary>
        /// <param name="isDisposing">Describes the type of termination that is taking place</param>
        public void Dispose( bool isDisposing ) {
            // The flag makes Close run at most once across Dispose calls and finalization.
            if ( _alreadyDisposed )
                return;

            Close();
            _alreadyDisposed = true;
        }
        bool _alreadyDisposed = false;

        #endregion
    }
}
