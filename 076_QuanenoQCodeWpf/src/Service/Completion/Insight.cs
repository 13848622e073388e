using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using ICSharpCode.AvalonEdit.CodeCompletion;
using ICSharpCode.AvalonEdit.Editing;

namespace Quaneno.QCode.Wpf.Service.Completion
{
    /// <summary>
    /// Parameter hint of one command syntax.
    /// </summary>
    class InsightItem
    {
        public string Syntax { get; set; }

        public string Description { get; set; }

        public List<InsightParameterItem> Parameters { get; } = new List<InsightParameterItem>();

        public override string ToString()
        {
            var text = new StringBuilder(Syntax);
            if (!string.IsNullOrEmpty(Description)) text.AppendLine().Append(Description);
            foreach (var parameter in Parameters) text.AppendLine().Append(parameter);
            return text.ToString();
        }
    }

    class InsightParameterItem
    {
        public string Name { get; set; }

        public string Description { get; set; }

        /// <summary>
        /// Descriptions of the values the parameter accepts.
        /// </summary>
        public List<string> Accepts { get; } = new List<string>();

        public override string ToString()
        {
            var text = Name + ": " + Description;
            return Accepts.Count > 0 ? text + " (" + string.Join(", ", Accepts) + ")" : text;
        }
    }

    /// <summary>
    /// Gives no hints; used while completion is switched off.
    /// </summary>
    class NullInsightInfoProvider : IInsightInfoProvider
    {
        public string Body { get; set; }

        public IEnumerable<InsightItem> LookupContents(string text, string lang) => new InsightItem[0];
    }

    static class InsightHandler
    {
        /// <summary>
        /// An unstarted task that looks up the hints of the command name just left of position (the
        /// typed '(') and hands them to the callback.
        /// </summary>
        public static Task CreateTask(string text, int position, IInsightInfoProvider provider, string language, Action<IEnumerable<InsightItem>> callback)
        {
            return new Task(() =>
            {
                int end = Math.Min(position, text.Length);
                while (end > 0 && char.IsWhiteSpace(text[end - 1])) end--;
                int start = end;
                while (start > 0 && (char.IsLetterOrDigit(text[start - 1]) || text[start - 1] == '_')) start--;
                string name = text.Substring(start, end - start);
                callback(name.Length > 0 ? provider.LookupContents(name, language).ToList() : new List<InsightItem>());
            });
        }
    }

    static class InsightWindowFactory
    {
        /// <summary>
        /// A window listing the hints; false when there is none.
        /// </summary>
        public static bool TryCreate(IEnumerable<InsightItem> items, TextArea area, string language, out InsightWindow window)
        {
            window = null;
            var list = items?.ToList();
            if (list == null || list.Count == 0)
                return false;

            window = new InsightWindow(area)
            {
                Content = string.Join(Environment.NewLine + Environment.NewLine, list),
            };
            return true;
        }
    }
}
