/*
 * Defines the event-argument types a build worker raises to report messages, errors, warnings,
 * progress, status and its start and finish. Every type keeps the shared text, help keyword and
 * sender name in the abstract base. Each subtype adds only its own fields. All values are set once
 * in the constructor and cannot change afterwards, so one instance can be passed to several
 * handlers.
 */
using System;

namespace Miviria.ValneBex.BuildWorker
{
    /// <summary>
    /// 訊息的重要性
    /// </summary>
    public enum MessageImportance
    {
        /// <summary>
        /// High is declared first, so it has the value 0.
        /// </summary>
        High,
        Normal,
        Low
    }

    /// <summary>
    /// Base of the events a build raises: the text, its help keyword and who sent it.
    /// </summary>
    public abstract class BuildEventArgs : EventArgs
    {
        /// <summary>
        /// Stores the values exactly as given, with no checks, so any of them may be null.
        /// </summary>
        protected BuildEventArgs(string message, string helpKeyword, string senderName)
        {
            Message = message;
            HelpKeyword = helpKeyword;
            SenderName = senderName;
        }

        public string Message { get; private set; }

        public string HelpKeyword { get; private set; }

        public string SenderName { get; private set; }
    }

    public class BuildMessageEventArgs : BuildEventArgs
    {
        public BuildMessageEventArgs(string message, string helpKeyword, string senderName, MessageImportance importance)
            : base(message, helpKeyword, senderName)
        {
            Importance = importance;
        }

        public MessageImportance Importance { get; private set; }
    }

    /// <summary>
    /// An error of the build at a place of a file (line and column -1 or 0 when not known).
    /// </summary>
    public class BuildErrorEventArgs : BuildEventArgs
    {
        /// <summary>
        /// The location parameters sit between two runs of string parameters. Swapped strings, such
        /// as code and file, still compile and are stored in the wrong property.
        /// </summary>
        public BuildErrorEventArgs(string subcategory, string code, string file, int lineNumber, int columnNumber,
            int endLineNumber, int endColumnNumber, string message, string helpKeyword, string senderName)
            : base(message, helpKeyword, senderName)
        {
            Subcategory = subcategory;
            Code = code;
            File = file;
            LineNumber = lineNumber;
            ColumnNumber = columnNumber;
            EndLineNumber = endLineNumber;
            EndColumnNumber = endColumnNumber;
        }

        public string Subcategory { get; private set; }
        public string Code { get; private set; }
        public string File { get; private set; }
        public int LineNumber { get; private set; }
        public int ColumnNumber { get; private set; }
        public int EndLineNumber { get; private set; }
        public int EndColumnNumber { get; private set; }
    }

    /// <summary>
    /// A warning of the build at a place of a file.
    /// </summary>
    public class BuildWarningEventArgs : BuildEventArgs
    {
        /// <summary>
        /// Has the same shape as BuildErrorEventArgs but no common base except BuildEventArgs, so
        /// code that handles errors does not see warnings.
        /// </summary>
        public BuildWarningEventArgs(string subcategory, string code, string file, int lineNumber, int columnNumber,
            int endLineNumber, int endColumnNumber, string message, string helpKeyword, string senderName)
            : base(message, helpKeyword, senderName)
        {
            Subcategory = subcategory;
            Code = code;
            File = file;
            LineNumber = lineNumber;
            ColumnNumber = columnNumber;
            EndLineNumber = endLineNumber;
            EndColumnNumber = endColumnNumber;
        }

        public string Subcategory { get; private set; }
        public string Code { get; private set; }
        public string File { get; private set; }
        public int LineNumber { get; private set; }
        public int ColumnNumber { get; private set; }
        public int EndLineNumber { get; private set; }
        public int EndColumnNumber { get; private set; }
    }

    /// <summary>
    /// How far the build has come, in percent.
    /// </summary>
    public class BuildProgressEventArgs : BuildEventArgs
    {
        /// <summary>
        /// Message, HelpKeyword and SenderName are always null here. The percentage is stored
        /// without a range check.
        /// </summary>
        public BuildProgressEventArgs(int progress)
            : base(null, null, null)
        {
            Progress = progress;
        }

        public int Progress { get; private set; }
    }

    public class BuildStartedEventArgs : BuildEventArgs
    {
        /// <summary>
        /// SenderName is always null for the start of a build.
        /// </summary>
        public BuildStartedEventArgs(string message, string helpKeyword)
            : base(message, helpKeyword, null)
        {
        }
    }

    public class BuildFinishedEventArgs : BuildEventArgs
    {
        /// <summary>
        /// SenderName is always null for the end of a build.
        /// </summary>
        public BuildFinishedEventArgs(string message, string helpKeyword)
            : base(message, helpKeyword, null)
        {
        }
    }

    public class BuildStatusEventArgs : BuildEventArgs
    {
        /// <summary>
        /// Unlike the start and finish events, this one carries a sender name.
        /// </summary>
        public BuildStatusEventArgs(string message, string helpKeyword, string senderName)
            : base(message, helpKeyword, senderName)
        {
        }
    }

    public class CustomBuildEventArgs : BuildEventArgs
    {
        public CustomBuildEventArgs(string message, string helpKeyword, string senderName)
            : base(message, helpKeyword, senderName)
        {
        }
    }
}
