using System;
using System.Threading;
using Quaneno.QCode.Parser;
using Quaneno.QCode.Wpf.Editor;

namespace Quaneno.QCode
{
    /// <summary>
    /// The parse of one text: the parser with its errors and what the sections say.
    /// </summary>
    public class ParserEventArgs : EventArgs
    {
        public ParserEventArgs(QCodeParser parser, ParseInformation parseInfo)
        {
            Parser = parser;
            ParseInfo = parseInfo;
        }

        public QCodeParser Parser { get; }

        public ParseInformation ParseInfo { get; }
    }

    /// <summary>
    /// Parses the text of the open editor: at once on Reparse, and on a background thread, while it
    /// runs, each time the text has changed. Every parse is reported through OnParsed.
    /// </summary>
    public static class ParserService
    {
        static readonly object parseLock = new object();
        static Thread parserThread;
        static volatile bool running;
        static string lastText;

        /// <summary>
        /// Time between two looks at the editor text.
        /// </summary>
        const int Interval = 500;

        public static event EventHandler<ParserEventArgs> OnParsed;

        public static ParserState ParserState { get; private set; } = ParserState.Idle;

        /// <summary>
        /// The last parse; null before the first one and after ClearParseInformation.
        /// </summary>
        public static ParserEventArgs ParseInformation { get; private set; }

        /// <summary>
        /// Language of the parser's messages.
        /// </summary>
        public static string CurrentCulture
        {
            get => Quaneno.QCode.Parser.Service.MessageService.CurrentCulture;
            set => Quaneno.QCode.Parser.Service.MessageService.CurrentCulture = value;
        }

        /// <summary>
        /// Parses a text on its own; the file name gives the folder its file names start from.
        /// </summary>
        public static ParserEventArgs Parse(string fileName, string text)
        {
            var parser = new QCodeParser(text, fileName);
            var info = parser.Parse();
            return new ParserEventArgs(parser, info);
        }

        /// <summary>
        /// Parses the editor text now, changed or not.
        /// </summary>
        public static void Reparse()
        {
            ParseContent(LayoutManager.Content as IParseableContent, force: true);
        }

        public static void ClearParseInformation()
        {
            lock (parseLock)
            {
                ParseInformation = null;
                lastText = null;
            }
        }

        public static void StartParserThread()
        {
            if (running)
                return;
            running = true;
            parserThread = new Thread(() =>
            {
                while (running)
                {
                    try
                    {
                        ParseContent(LayoutManager.Content as IParseableContent, force: false);
                    }
                    catch (Exception ex)
                    {
                        Console.WriteLine(ex.Message + Environment.NewLine + ex.StackTrace);
                    }
                    Thread.Sleep(Interval);
                }
            })
            {
                IsBackground = true,
                Name = "Q-Code parser",
            };
            parserThread.Start();
        }

        public static void StopParserThread()
        {
            running = false;
            if (parserThread != null && parserThread != Thread.CurrentThread)
            {
                parserThread.Join();
            }
            parserThread = null;
        }

        static void ParseContent(IParseableContent content, bool force)
        {
            if (content == null)
                return;
            ParserEventArgs result;
            lock (parseLock)
            {
                string text = content.ParseableText ?? string.Empty;
                if (!force && string.Equals(text, lastText, StringComparison.Ordinal))
                    return;
                ParserState = ParserState.Busy;
                try
                {
                    result = Parse(content.ParseableContentName, text);
                    ParseInformation = result;
                    lastText = text;
                }
                finally
                {
                    ParserState = ParserState.Idle;
                }
            }
            OnParsed?.Invoke(null, result);
        }
    }
}
