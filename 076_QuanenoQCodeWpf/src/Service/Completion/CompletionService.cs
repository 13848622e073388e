/*
 * Drives code completion and parameter insight for an AvalonEdit text area. The editor forwards
 * its key and text events here. A typed identifier character or Backspace starts a background task
 * that computes completion data, and an opening parenthesis starts one that looks up call syntax.
 * Each task's callback goes back through the area's dispatcher to open a completion or insight
 * window, and only one task of each kind runs at a time. The providers follow the AutoComplete
 * setting, and they track the current chip type and culture through static change events.
 * CompletionData is one entry in the completion list, and its description follows the culture.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;
using Quaneno.QCode.Core;
using Quaneno.Completion;
using Quaneno.Completion.Description;
using Quaneno.Core;
using Quaneno.QCode.Compiler.IntelliSense;
using ICSharpCode.AvalonEdit.Editing;
using ICSharpCode.AvalonEdit.CodeCompletion;
using ICSharpCode.AvalonEdit.Document;
using System.Windows;

namespace Quaneno.QCode.Wpf.Service.Completion
{
    class CompletionService
    {
        /// <summary>
        /// A new completion task starts only when this one is null, completed or canceled, so
        /// keystrokes that arrive during a running lookup are dropped, not queued.
        /// </summary>
        Task autoCompleteInputHandler;
        Task insightInputHandler;

        ICSharpCode.AvalonEdit.CodeCompletion.CompletionWindow completionWindowImpl;
        ICSharpCode.AvalonEdit.CodeCompletion.InsightWindow insightWindow;

        public CompletionService()
        {
            // The providers must exist before Body is assigned below, because the Body setter
            // calls into both of them.
            this.checkOrChangeDataProvider();
            
            if (CodeBodySpecTree.CurrentChip != null)
                this.Body = CodeBodySpecTree.CurrentChip.ChipType;

            // These handlers on static events keep a reference to this instance for as long as the
            // event sources live.
            CodeBodySpecTree.CurrentChipChanged += e => Body = e.ChipType;
            CultureService.CurrentCultureChanged += (string value) => currentCulture = value;
        }
        /// <summary>
        /// Starts from the service's value and is then kept in step by the handler above. It is
        /// passed on in underscore form as the language.
        /// </summary>
        private string currentCulture = CultureService.CurrentCulture;

        /// <summary>
        /// For completion, an identifier character is anything char.IsLetterOrDigit accepts, plus
        /// the underscore.
        /// </summary>
        private bool isIdChar(char c)
        {
            if (char.IsLetterOrDigit(c))
                return true;
            if (c == '_')
                return true;
            
            return false;
        }

        internal Quaneno.Completion.ICompletionDataProvider completionProvider { get; private set; }
        internal IInsightInfoProvider insightProvider { get; private set; }

        /// <summary>
        /// Starts at -1 cast to the enum, so that a real chip type differs from it and the setter
        /// updates the providers.
        /// </summary>
        private MaskRomId body = (MaskRomId)(-1);
        private MaskRomId Body
        {
            set
            {
                // Providers are told only about an actual change, so assigning the same chip type
                // again does nothing.
                if (body != value)
                {
                    body = value;
                    completionProvider.ChangeBody(body);
                    insightProvider.Body = body.ToString();
                }
            }
        }

        ICSharpCode.AvalonEdit.CodeCompletion.CompletionWindow completionWindow
        {
            get => completionWindowImpl;
            set
            {
                completionWindowImpl = value;
            }
        }

        private void checkOrChangeDataProvider()
        {
            // This is called on every text entry, so a change to the setting takes effect on the
            // next keystroke. When enabled, it builds fresh providers each time and reapplies the
            // stored body to them. The null providers get no body.
            if (ApplicationSetting.AutoComplete)
            {
                completionProvider = new ParserCompletionDataProvider();
                insightProvider = new SQLiteInsightInfoProvider();
                completionProvider.ChangeBody(body);
                insightProvider.Body = body.ToString();
            }
            else
            {
                completionProvider = new NullCompletionDataProvider();
                insightProvider = new NullInsightInfoProvider();
            }
        }

        public void OnKeyUp(KeyEventArgs e, TextArea area)
        {
            // Backspace runs completion again so the list follows the shorter word, and the key is
            // marked handled.
            if (e.Key == Key.Back)
            {
                this.tryShowAutoCompletionWindow(area);
                e.Handled = true;
            }
        }

        public void OnTextEntering(TextCompositionEventArgs e)
        {
            // This runs before the text is inserted. A non-identifier character ends the word and
            // closes the completion window, and text ending in ')' closes the insight window.
            if (e.Text.Length > 0)
            {
                char c = e.Text[0];
                if (completionWindow != null)
                {
                    if (!isIdChar(c))
                        completionWindow.Close();
                }

                if (insightWindow != null)
                {
                    if (e.Text.Last() == ')')
                    {
                        insightWindow.Close();
                        insightWindow = null;
                    }
                }
            }
        }

        public void OnTextEntered(TextCompositionEventArgs e, TextArea area)
        {
            // The providers are refreshed before the empty-text check, so this runs even for empty
            // input.
            this.checkOrChangeDataProvider();

            if (string.IsNullOrEmpty(e.Text))
                return;

            char c = e.Text[0];
            // Only the first character decides. An identifier character asks for completion, '('
            // asks for insight, and anything else does nothing.
            if (isIdChar(c))
            {
                this.tryShowAutoCompletionWindow(area);
            }
            else if (e.Text[0] == '(')
            {
                this.tryShowInsightWindow(area);
            }
        }

        private void tryShowAutoCompletionWindow(TextArea area)
        {
            if (autoCompleteInputHandler == null ||
                autoCompleteInputHandler.IsCompleted ||
                autoCompleteInputHandler.IsCanceled)
            {
                // The caret line goes in as caretPos and the column as position. The task runs on
                // its scheduler, not necessarily the UI thread, so the window is opened through
                // Dispatcher.Invoke.
                this.autoCompleteInputHandler = AutoCompleteTextInputHandler.CreateTask(
                    area.Document.Text,
                    caretPos: area.Caret.Line,
                    position: area.Caret.Column,
                    provider: this.completionProvider,
                    language: convertToCompilerLang(currentCulture),
                    new Action<AutoCompleteTextInputHandler>((AutoCompleteTextInputHandler h) =>
                    {
                        area.Dispatcher.Invoke(() => this.showAutoCompletionWindow(area, h));
                    }));
                this.autoCompleteInputHandler.Start();
            }
        }
        private void tryShowInsightWindow(TextArea area)
        {
            if (insightInputHandler == null ||
                insightInputHandler.IsCompleted ||
                insightInputHandler.IsCanceled)
            {
                // Only the caret's line is sent. Position is the caret's zero-based offset in that
                // line, so for "foo(" with the caret at column 5 the position is 4 and the '('
                // just typed is at index 3.
                var lineText = area.Document.GetLineByNumber(area.Caret.Line).Text;
                // A column below 1 leaves no valid offset, so no task is started.
                if (area.Caret.Column < 1)
                    return;

                this.insightInputHandler = InsightHandler.CreateTask(
                text: lineText,
                position: area.Caret.Column - 1,
                provider: this.insightProvider,
                language: convertToCompilerLang(currentCulture),
                new Action<IEnumerable<InsightItem>>((IEnumerable<InsightItem> h) =>
                {
                    area.Dispatcher.Invoke(() => this.showInsight(h, area));
                }));
                this.insightInputHandler.Start();
            }
        }

        private void showAutoCompletionWindow(TextArea area, AutoCompleteTextInputHandler handler)
        {
            string text;
            int startLength, resultLength;
            // The window filters by the word around the caret. With no identifier text on either
            // side, there is nothing to complete.
            this.getLongestText(area, out text, out startLength, out resultLength);
            if (string.IsNullOrEmpty(text))
                return;

            var dataCollection = handler.Result;

            // A window opens only when no insight window is showing, the result has entries, and
            // the word's first character is one of the result's keys, ignoring case. The close
            // callback clears the field, so the next request finds no open window.
            if (this.canShowWindow(text, area, dataCollection) &&
                CompletionWindowFactory.TryCreateCompletionWindow(
                    text,
                    startLength,
                    resultLength,
                    dataCollection,
                    area,
                    (s, e) => this.completionWindow = null,
                    out ICSharpCode.AvalonEdit.CodeCompletion.CompletionWindow comp)
                    )
            {
                // Any older window is closed before the new one takes its place.
                if (this.completionWindow != null)
                    this.completionWindow.Close();
                this.completionWindow = comp;
                this.completionWindow.Show();
            }
        }

        private void showInsight(IEnumerable<InsightItem> items, TextArea area)
        {
            ICSharpCode.AvalonEdit.CodeCompletion.InsightWindow insight = null;
            if (InsightWindowFactory.TryCreate(items, area, convertToCompilerLang(currentCulture), out insight))
            {
                // Clearing the field on close lets canShowWindow allow completion windows again.
                insight.Closed += new EventHandler((sender, e) => this.insightWindow = null);
                this.insightWindow = insight;
                this.insightWindow.Show();
            }
        }

        private bool canShowWindow(string text, TextArea area, ICompletionDataCollection dataCollection)
        {
            if (this.insightWindow != null)
                return false;

            if (!dataCollection.Datas.Any())
                return false;

            return dataCollection.Keys.Contains(
                text[0].ToString(),
                StringComparer.InvariantCultureIgnoreCase);
        }

        /// <summary>
        /// Collects the identifier run touching the caret: first the characters to its left, back
        /// to a non-identifier, then those to its right. For example, in "ab cdef" with the caret
        /// at column 6, the left part is "cd" (startLength 2), the right part is "ef", and the
        /// result is "cdef" (resultLength 4).
        /// </summary>
        private void getLongestText(TextArea area, out string resultText, out int startLength, out int resultLength)
        {
            var caret = area.Caret;
            // Document.Lines is zero-based while Caret.Line is one-based.
            var line = area.Document.Lines[caret.Line - 1];
            string text = line.Text;
            List<char> resultChars = new List<char>();
            for (int i = caret.Column - 2; i >= 0; i--)
            {
                var c = text[i];
                if (!isIdChar(c))
                    break;

                resultChars.Insert(0, c);
            }
            startLength = resultChars.Count;
            for (int i = caret.Column - 1; i < text.Length; i++)
            {
                var c = text[i];
                if (!isIdChar(c))
                    break;

                resultChars.Add(c);
            }

            resultText = new string(resultChars.ToArray());
            resultLength = resultChars.Count;
        }


        /// <summary>
        /// Turns a culture name such as "zh-TW" into "zh_TW". The insight provider puts this form
        /// into column names like desc_zh_TW.
        /// </summary>
        private string convertToCompilerLang(string culture)
        {
            return culture.Replace("-", "_");
        }
    }

    /// <summary>
    /// One entry in an AvalonEdit completion list. Text is what gets inserted and Content is what
    /// is shown.
    /// </summary>
    class CompletionData : ICSharpCode.AvalonEdit.CodeCompletion.ICompletionData, IQuanenoCompletionData
    {
        public CompletionData()
        {
            // Each instance subscribes to the static culture event, so its description is read
            // again from Descriptions whenever the culture changes.
            CultureService.CurrentCultureChanged += (e) => SetDescription(e);
        }
        object content;

        public ImageSource Image
        {
            get => null;
        }

        public string Text { get; set; }

        public object Content
        {
            // Text is shown until content is set. The setter ignores null and empty strings.
            get { return content != null ? content : Text; }
            set
            {
                if (value == null) return;
                if (value is string && string.IsNullOrEmpty((string)value))
                    return;

                content = value;
            }
        }

        public object Description { get; private set; }

        public IMultiLanguageDesciption Descriptions { get; set; }


        public void SetDescription(string culture)
        {
            // Without Descriptions nothing changes. Whitespace-only text becomes null, so no
            // description is offered.
            if (Descriptions != null)
            {
                var tmp = Descriptions.GetTextByCulture(culture);
                Description = string.IsNullOrWhiteSpace(tmp) ? null : tmp;
            }
        }

        public double Priority { get; set; }
        public void Complete(TextArea textArea, ISegment completionSegment, EventArgs insertionRequestEventArgs)
        {
            // Replaces the segment supplied by the completion window with Text.
            textArea.Document.Replace(completionSegment, this.Text);
        }
    }
}
