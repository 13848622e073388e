using System;
using System.Linq;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using System.IO;
using System.Xml;
using System.Xml.XPath;
using System.Text;
using System.Xml.Xsl;
using Quaneno.Globalization;
using Quaneno.Core;

namespace Quaneno.Gui.Forms
{
    /// <summary>
    /// 系統-修訂歷程對話視窗
    /// </summary>
    public class RevisionHistoryForm : Form
    {
        internal ResourceModeHelper Helper { get; }

        /// <summary>
        /// 顯示修訂歷程對話視窗
        /// </summary>
        public RevisionHistoryForm() : this(null)
        {
        }

        /// <summary>
        /// 顯示修訂歷程對話視窗
        /// </summary>
        /// <param name="xmlDocument">Resource檔</param>
        public RevisionHistoryForm(XmlDocument xmlDocument)
        {
            Helper = new ResourceModeHelper();
            Helper.AddResource(xmlDocument);
            historyContentValidationFail = false;
            InitializeComponent();
        }

        public void LoadHistory(Stream content)
        {
            var copyrightText = string.Empty;
            try
            {
                var type = typeof(QuanenoCopyrightAttribute);
                var attributes = System.Reflection.Assembly.GetEntryAssembly().GetCustomAttributes(type, true);
                if (attributes[0] is QuanenoCopyrightAttribute copyrightAttribute)
                    copyrightText = Helper.Replace(copyrightAttribute.YearString);
            }
            catch (Exception) { } // Nothing
            // The XSLT is kept as a resource string; its placeholders are replaced before it is
            // parsed from a UTF-8 memory stream.
            var transformFunction = Properties.Resources.ResourceManager.GetObject("history_transform") as string;
            var transformReader = new XmlTextReader(new MemoryStream(System.Text.Encoding.UTF8.GetBytes(Helper.Replace(transformFunction))));

            using (var memoryStream = new MemoryStream())
            {
                var historyXmlDocument = new XmlDocument();
                historyXmlDocument.Load(content);
                var navigator = historyXmlDocument.CreateNavigator();
                navigator.MoveToRoot();
                navigator.MoveToFirstChild(); // to history_list
                navigator.MoveToFirstChild(); // to first history_item
                navigator.InsertElementAfter(string.Empty, "copyright", string.Empty, copyrightText);
                do
                {
                    if (!navigator.IsNode || string.Compare("history_item", navigator.Name, StringComparison.OrdinalIgnoreCase) != 0) continue;

                    navigator.MoveToFirstChild(); // to first item of history_item
                    do
                    {
                        if (!navigator.IsNode) continue;
                        if (string.Compare("date", navigator.Name, StringComparison.OrdinalIgnoreCase) == 0) // it's a date
                        {
                            var months = new[] { "January", "February", "March", "April", "May", "June", "July", "August", "September", "October", "November", "December" };
                            // DateTime.Parse uses the current culture and throws on unreadable
                            // text; the fixed month array gives English output, so month 3, day 7
                            // of year Y becomes "March 7, Y".
                            var dateTime = DateTime.Parse(navigator.Value);
                            var buildDate = $"{months[dateTime.Month - 1]} {dateTime.Day}, {dateTime.Year}";
                            // The new build_date sits right after date, so the inner loop visits
                            // it next; it holds no weekday name and passes through unchanged.
                            navigator.InsertElementAfter("", "build_date", string.Empty, buildDate);
                        }
                        else if (string.Compare("build_date", navigator.Name, StringComparison.OrdinalIgnoreCase) == 0) // it's a build_date
                        {
                            var weekDays = new[] { "Sunday", "Monday", "Tuesday", "Wednesday", "Thursday", "Friday", "Saturday" };
                            var value = new[] { navigator.Value };
                            // Removes each weekday name that is followed by a comma and space,
                            // matched case-sensitively, so "Monday, March 7" becomes "March 7".
                            foreach (var weekday in weekDays.Where(weekday => value[0].IndexOf(weekday, StringComparison.Ordinal) != -1))
                            {
                                value[0] = value[0].Replace(weekday + ", ", "");
                            }

                            navigator.SetValue(value[0]);
                        }
                    } while (navigator.MoveToNext());
                    navigator.MoveToParent();
                } while (navigator.MoveToNext());

                var streamWriter = XmlWriter.Create(memoryStream);
                var transformer = new XslCompiledTransform();
                transformer.Load(transformReader);
                transformer.Transform(historyXmlDocument, streamWriter);

                if (historyContentValidationFail)
                {
                    browser.Document?.Write($"<html>Error Loading history: Line {historyContentValidationFailLine}</html>");
                    return;
                }
                // Placeholders are replaced again in the generated HTML; if the browser has no
                // document yet, nothing is written.
                browser.Document?.Write(Helper.Replace(Encoding.UTF8.GetString(memoryStream.ToArray())));
            }
        }

        #region 此區為元件設計工具產生的程式碼

        private WebBrowser browser;
        private Button okButton;
        private readonly bool historyContentValidationFail;
        private const int historyContentValidationFailLine = -1;

        /// <summary>
        /// okButton is created before ClientSize is set because OnResize repositions it; OK is both
        /// AcceptButton and CancelButton, so Enter and Esc both close the form.
        /// </summary>
        private void InitializeComponent()
        {
            // browser
            SuspendLayout();
            browser = new WebBrowser();
            browser.SuspendLayout();
            browser.Anchor = (AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right);
            browser.Size = new Size(650, 470);
            browser.ScrollBarsEnabled = true;
            browser.DocumentText = "<html><body></body></html>";
            browser.ResumeLayout();
            Controls.Add(browser);

            //okButton
            okButton = new Button();
            okButton.SuspendLayout();
            okButton.Text = "OK";
            okButton.AutoSize = false;
            okButton.Size = new Size(80, 25);
            okButton.Location = new Point((650 - okButton.Size.Width) / 2, 472);
            okButton.Click += okButton_Click;
            okButton.ResumeLayout();
            Controls.Add(okButton);

            //Self
            AcceptButton = okButton;
            CancelButton = okButton;
            ClientSize = new Size(650, 500);
            Name = "RevisionHistoryForm";
            Text = "Revision History";
            AutoScaleDimensions = new SizeF(7F, 15F);
            AutoScaleMode = AutoScaleMode.Font;
            Font = new Font("Arial", 9, FontStyle.Regular, GraphicsUnit.Point, 0);
            FormBorderStyle = FormBorderStyle.Sizable;
            MaximizeBox = true;
            MinimizeBox = false;
            ShowIcon = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            ResumeLayout(false);
        }

        private void okButton_Click(object sender, EventArgs e)
        {
            Close();
        }
        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);
            okButton.SuspendLayout();
            // Keeps the button centred and 28 pixels above the bottom edge; a 650x500 client area
            // gives (285, 472), the position InitializeComponent sets.
            okButton.Location = new Point((ClientSize.Width - okButton.Size.Width) / 2, ClientSize.Height - 28);
            okButton.ResumeLayout();
        }
        #endregion //此區為元件設計工具產生的程式碼
    }
}
