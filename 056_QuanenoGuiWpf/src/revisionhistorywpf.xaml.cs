using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows;
using System.Windows.Interop;
using System.Xml;
using System.Xml.Xsl;
using Quaneno.Core;
using Quaneno.Globalization;
using Quaneno.Gui.Properties;

namespace Quaneno.Gui.Wpf
{
    /// <summary>
    ///     RevisionHistoryWpf.xaml 的互動邏輯
    /// </summary>
    public partial class RevisionHistoryWpf : Window
    {
        /// <summary>
        /// These read and write a window's style bits through user32; the index picks normal
        /// (GWL_STYLE) or extended (GWL_EXSTYLE) styles.
        /// </summary>
        [DllImport("user32.dll")]
        private static extern int GetWindowLong(IntPtr hwnd, int index);

        [DllImport("user32.dll")]
        private static extern int SetWindowLong(IntPtr hwnd, int index, int newStyle);

        private readonly bool HistoryContentValidationFail;
        private const int HistoryContentValidationFailLine = -1;

        private const int WS_MINIMIZEBOX = 0x00020000;
        private const int WS_MAXIMIZEBOX = 0x00010000;
        private const int WS_SYSMENU = 0x00080000;
        private const int WS_EX_DLGMODALFRAME = 0x00000001;
        private const int GWL_EXSTYLE = -20;
        private const int GWL_STYLE = -16;

        /// <summary>
        ///     Initialize a instance.
        /// </summary>
        public RevisionHistoryWpf() : this(null)
        {
        }

        /// <summary>
        ///     Company
        /// </summary>
        public string Company { get; set; } = "Sample Devices Limited";

        /// <summary>
        ///     E Mail
        /// </summary>
        public string EMail { get; set; } = "support@vendor.example";

        /// <summary>
        ///     Web
        /// </summary>
        public string Web { get; set; } = "http://www.vendor.example";

        /// <summary>
        ///     Telephone
        /// </summary>
        public string Telephone { get; set; } = "+000.0.000.0001";

        /// <summary>
        ///     Fax
        /// </summary>
        public string Fax { get; set; } = "+000.0.000.0002";

        /// <summary>
        ///     Initialize a instance.
        /// </summary>
        /// <param name="xmlDocument">XmlDocument</param>
        public RevisionHistoryWpf(XmlDocument xmlDocument)
        {
            Helper = new ResourceModeHelper();
            Helper.AddResource(xmlDocument);
            InitializeComponent();
        }

        internal ResourceModeHelper Helper { get; }

        public string ToolName { get; set; }

        /// <summary>
        ///     Load History
        /// </summary>
        /// <param name="content">History Document Source</param>
        public void LoadHistory(Stream content)
        {
            var toolName = ToolName;
            var company = Company;
            var email = EMail;
            var web = Web;
            var telephone = Telephone;
            var fax = Fax;
            var copyright = string.Empty;

            try
            {
                if (
                    System.Reflection.Assembly.GetEntryAssembly()
                        .GetCustomAttributes(typeof(QuanenoCopyrightAttribute), true)[0] is QuanenoCopyrightAttribute
                        copyrightAttribute) copyright = Helper.Replace(copyrightAttribute.YearString);
            }
            catch (Exception)
            {
            }

            // The XSLT is stored as a string resource and passed through Helper.Replace before
            // parsing, so the replacements apply inside the stylesheet itself.
            var transformString = Properties.Resources.ResourceManager.GetObject("history_transform") as string;
            var xslstr = new XmlTextReader(
                new MemoryStream(Encoding.UTF8.GetBytes(Helper.Replace(transformString))));
            using (var stream = new MemoryStream())
            {
                var doc = new XmlDocument();
                doc.Load(content);
                var navigator = doc.CreateNavigator();
                // The navigator moves to the root, then the document element, then its first
                // child. Each InsertElementAfter below adds a sibling after that child while the
                // navigator stays in place, so the seven elements end up in reverse order, with
                // fax first and toolname last.
                navigator.MoveToRoot();
                navigator.MoveToFirstChild();
                navigator.MoveToFirstChild();
                navigator.InsertElementAfter(string.Empty, "toolname", string.Empty,
                    toolName);
                navigator.InsertElementAfter(string.Empty, "company", string.Empty,
                    company);
                navigator.InsertElementAfter(string.Empty, "copyright", string.Empty,
                    copyright);
                navigator.InsertElementAfter(string.Empty, "email", string.Empty,
                    email);
                navigator.InsertElementAfter(string.Empty, "web", string.Empty,
                    web);
                navigator.InsertElementAfter(string.Empty, "telephone", string.Empty,
                    telephone);
                navigator.InsertElementAfter(string.Empty, "fax", string.Empty,
                    fax);
                // Walks the siblings from that first child onward, including the inserted
                // elements, and descends only into history_item elements.
                do
                {
                    if (navigator.IsNode && string.Compare("history_item", navigator.Name, StringComparison.OrdinalIgnoreCase) == 0)
                    {
                        navigator.MoveToFirstChild();
                        do
                        {
                            if (navigator.IsNode)
                                if (string.Compare("date", navigator.Name, StringComparison.OrdinalIgnoreCase) == 0)
                                {
                                    var monthName = new[]
                                    {
                                        "January", "February", "March", "April", "May", "June", "July", "August",
                                        "September", "October", "November", "December"
                                    };
                                    // DateTime.Parse uses the current culture, while the month
                                    // name comes from a fixed English array indexed by Month - 1;
                                    // a value with Month 3 and Day 7 displays as "March 7, "
                                    // followed by the year.
                                    var date = DateTime.Parse(navigator.Value);
                                    var displayDate = $"{monthName[date.Month - 1]} {date.Day}, {date.Year}";
                                    // The new build_date sibling is visited next by MoveToNext and
                                    // goes through the branch below, where it holds no weekday and
                                    // stays unchanged.
                                    navigator.InsertElementAfter("", "build_date", string.Empty,
                                        displayDate);
                                }
                                else if (string.Compare("build_date", navigator.Name, StringComparison.OrdinalIgnoreCase) ==
                                         0)
                                {
                                    var weekdays = new[]
                                    {
                                        "Sunday", "Monday", "Tuesday", "Wednesday", "Thursday", "Friday", "Saturday"
                                    };
                                    var value = navigator.Value;
                                    // A weekday is removed only when ", " follows it: a value
                                    // starting "Friday, " loses that prefix, while a bare "Friday"
                                    // passes the filter but Replace leaves it as it is.
                                    foreach (var weekday in weekdays.Where(weekday =>
                                                 value.IndexOf(weekday, StringComparison.Ordinal) != -1))
                                    {
                                        value = value.Replace(weekday + ", ", "");
                                    }

                                    navigator.SetValue(value);
                                }

                        } while (navigator.MoveToNext());

                        // Returns to the history_item so the outer MoveToNext goes on with the
                        // next sibling.
                        navigator.MoveToParent();
                    }
                } while (navigator.MoveToNext());

                var writer = XmlWriter.Create(stream);
                var transform = new XslCompiledTransform();
                transform.Load(xslstr);
                transform.Transform(doc, writer);

                if (HistoryContentValidationFail)
                {
                    HistoryBrowser.NavigateToString($"<html>Error Loading history: " +
                                                    $"Line {HistoryContentValidationFailLine}</html>");
                    return;
                }

                // The transformed HTML read from the stream also goes through Helper.Replace
                // before it is shown.
                HistoryBrowser.NavigateToString(Helper.Replace(Encoding.UTF8.GetString(stream.GetBuffer())));
            }
        }

        private void OkButton_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        /// <inheritdoc />
        protected override void OnSourceInitialized(EventArgs e)
        {
            // The window handle exists only from this point, so the style edits are made here and
            // not in the constructor.
            base.OnSourceInitialized(e);

            var handle = new WindowInteropHelper(this).Handle;

            // Adds the dialog-modal frame extended style only when the window has no Icon.
            if (Icon == null)
                SetWindowLong(handle,
                    GWL_EXSTYLE,
                    GetWindowLong(handle, GWL_EXSTYLE) | WS_EX_DLGMODALFRAME);

            var style = GetWindowLong(handle, GWL_STYLE);

            // Clears just the minimize box bit and keeps every other style bit read above.
            SetWindowLong(handle, GWL_STYLE, style & ~WS_MINIMIZEBOX);
        }
    }
}
