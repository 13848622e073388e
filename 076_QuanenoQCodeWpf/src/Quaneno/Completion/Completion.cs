using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using ICSharpCode.AvalonEdit.Editing;
using Quaneno.Completion.Description;
using Quaneno.Core;

namespace Quaneno.Completion
{
    /// <summary>
    /// One entry of the completion list, with its description in several languages.
    /// </summary>
    public interface IQuanenoCompletionData
    {
        string Text { get; set; }

        IMultiLanguageDesciption Descriptions { get; set; }

        void SetDescription(string culture);
    }

    /// <summary>
    /// The entries offered for the word being typed; Keys are their first letters.
    /// </summary>
    public interface ICompletionDataCollection
    {
        IEnumerable<IQuanenoCompletionData> Datas { get; }

        IEnumerable<string> Keys { get; }
    }

    /// <summary>
    /// Gives the completion entries for the word at a line and column of a Q-Code text, for the chip
    /// set with ChangeBody.
    /// </summary>
    public interface ICompletionDataProvider
    {
        void ChangeBody(MaskRomId body);

        ICompletionDataCollection GetCompletionData(string text, int line, int column, string language);
    }

    class CompletionDataCollection : ICompletionDataCollection
    {
        public CompletionDataCollection(IEnumerable<IQuanenoCompletionData> datas)
        {
            Datas = datas.ToList();
        }

        public IEnumerable<IQuanenoCompletionData> Datas { get; }

        public IEnumerable<string> Keys => Datas.Where(d => !string.IsNullOrEmpty(d.Text))
                                                .Select(d => d.Text.Substring(0, 1))
                                                .Distinct(StringComparer.InvariantCultureIgnoreCase);
    }

    /// <summary>
    /// Offers nothing; used while completion is switched off.
    /// </summary>
    public class NullCompletionDataProvider : ICompletionDataProvider
    {
        public void ChangeBody(MaskRomId body)
        {
        }

        public ICompletionDataCollection GetCompletionData(string text, int line, int column, string language)
        {
            return new CompletionDataCollection(new IQuanenoCompletionData[0]);
        }
    }

    /// <summary>
    /// Offers the commands of the current chip, read from the Q-Code.insight database beside the
    /// executable, whose names start with the word left of the caret (case ignored).
    /// </summary>
    public class ParserCompletionDataProvider : ICompletionDataProvider
    {
        MaskRomId body = (MaskRomId)(-1);
        List<QCode.Compiler.IntelliSense.AutoCompleteItem> items = new List<QCode.Compiler.IntelliSense.AutoCompleteItem>();

        public void ChangeBody(MaskRomId body)
        {
            if (this.body != body)
            {
                this.body = body;
                items = new QCode.Wpf.Service.Completion.SQLiteAutoCompletePathSectionInfoProvider(body.ToString()).GetAvailableItem().ToList();
            }
        }

        public ICompletionDataCollection GetCompletionData(string text, int line, int column, string language)
        {
            string word = WordLeftOf(text, line, column);
            var datas = new List<IQuanenoCompletionData>();
            if (word.Length > 0)
            {
                foreach (var item in items.Where(i => i.Text != null && i.Text.StartsWith(word, StringComparison.InvariantCultureIgnoreCase)))
                {
                    var descriptions = new MultiLanguageDesciption();
                    foreach (var lang in item.GetDescriptionLangs())
                    {
                        descriptions.AddLanguage(lang, item.GetDescription(System.Globalization.CultureInfo.GetCultureInfo(lang)));
                    }
                    var data = new QCode.Wpf.Service.Completion.CompletionData { Text = item.Text, Descriptions = descriptions };
                    data.SetDescription(language);
                    datas.Add(data);
                }
            }
            return new CompletionDataCollection(datas);
        }

        /// <summary>
        /// Letters, digits and '_' left of the 1-based column on the 1-based line.
        /// </summary>
        static string WordLeftOf(string text, int line, int column)
        {
            var lines = (text ?? string.Empty).Split('\n');
            if (line < 1 || line > lines.Length) return string.Empty;
            string lineText = lines[line - 1].TrimEnd('\r');
            int end = Math.Min(column - 1, lineText.Length);
            int start = end;
            while (start > 0 && (char.IsLetterOrDigit(lineText[start - 1]) || lineText[start - 1] == '_')) start--;
            return lineText.Substring(start, end - start);
        }
    }

    /// <summary>
    /// Looks the completion entries up off the UI thread and hands itself to the callback.
    /// </summary>
    public class AutoCompleteTextInputHandler
    {
        public ICompletionDataCollection Result { get; private set; }

        /// <summary>
        /// The task is returned unstarted.
        /// </summary>
        public static Task CreateTask(string text, int caretPos, int position, ICompletionDataProvider provider, string language, Action<AutoCompleteTextInputHandler> callback)
        {
            var handler = new AutoCompleteTextInputHandler();
            return new Task(() =>
            {
                handler.Result = provider.GetCompletionData(text, caretPos, position, language);
                callback(handler);
            });
        }
    }

    public static class CompletionWindowFactory
    {
        /// <summary>
        /// A window over the word around the caret (startLength characters left of it, resultLength
        /// in all) listing the entries, the first one starting with the word selected; false when
        /// there is no entry.
        /// </summary>
        public static bool TryCreateCompletionWindow(string text, int startLength, int resultLength, ICompletionDataCollection dataCollection, TextArea area, EventHandler closed, out ICSharpCode.AvalonEdit.CodeCompletion.CompletionWindow window)
        {
            window = null;
            var datas = dataCollection.Datas.OfType<ICSharpCode.AvalonEdit.CodeCompletion.ICompletionData>().ToList();
            if (datas.Count == 0)
                return false;

            window = new ICSharpCode.AvalonEdit.CodeCompletion.CompletionWindow(area);
            window.StartOffset = area.Caret.Offset - startLength;
            window.EndOffset = window.StartOffset + resultLength;
            foreach (var data in datas)
                window.CompletionList.CompletionData.Add(data);
            window.CompletionList.SelectedItem = datas.FirstOrDefault(d => d.Text.StartsWith(text, StringComparison.InvariantCultureIgnoreCase)) ?? datas[0];
            window.Closed += closed;
            return true;
        }
    }
}
