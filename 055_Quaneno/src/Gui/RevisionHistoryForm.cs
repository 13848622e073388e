using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Windows.Forms;
using System.Xml;
using System.Xml.XPath;
using System.Xml.Xsl;
using Quaneno.Core;
using Quaneno.Globalization;
using Quaneno.Properties;

namespace Quaneno.Gui {
    public class RevisionHistoryForm : Form {
        private WebBrowser browser;
        private Button okButton;
        /// <summary>
        /// At the end of LoadHistory this flag picks the error page over the transformed history,
        /// and the constructor sets it to false.
        /// </summary>
        private readonly bool historyContentValidationFail;
        private const int historyContentValidationFailLine = -1;

        internal ResourceModeHelper Helper {
            get;
        }

        public RevisionHistoryForm() : this(null) { // call constructor with parameter
        }

        /// <summary>
        ///     Initializes a new instance of <see cref="T:System.Windows.Forms.Form" />.
        /// </summary>
        public RevisionHistoryForm(XmlDocument xmlDocument) {
            Helper = new ResourceModeHelper();
            Helper.AddResource(xmlDocument);
            historyContentValidationFail = false;
            InitializeComponent();
        }

        public void LoadHistory(Stream content) {
            string copyrightYear = string.Empty;
            // Any failure while reading the attribute is swallowed and the year stays empty. This
            // covers a missing entry assembly, or no QuanenoCopyrightAttribute so that index 0
            // throws.
            try {
                QuanenoCopyrightAttribute attribute = System.Reflection.Assembly.GetEntryAssembly()
                    .GetCustomAttributes(typeof (QuanenoCopyrightAttribute), true)[0] as QuanenoCopyrightAttribute;
                if (attribute != null) {
                    copyrightYear = this.Helper.Replace(attribute.YearString);
                }
            } catch (Exception) {
            }
            // get history transform file text
            string transformString = Quaneno.Properties.Resources.ResourceManager.GetObject("history_transform") as string;
            // put the text into a stream
            XmlTextReader txReader =
                new XmlTextReader(
                    new MemoryStream(Encoding.UTF8.GetBytes(this.Helper.Replace(transformString)))) {
                        // The transform text goes through Helper.Replace before it is parsed, and
                        // any DTD in it is skipped rather than processed.
                        DtdProcessing = DtdProcessing.Ignore
                    };
            using (var target = new MemoryStream()) {
                // load document
                XmlDocument doc = new XmlDocument();
                // With no resolver set, external references in the history stream are not fetched.
                doc.XmlResolver = null;
                doc.Load(content);
                XPathNavigator nav = doc.CreateNavigator();
                nav.MoveToRoot();
                nav.MoveToFirstChild();
                nav.MoveToFirstChild();
                // move along to create a copyright year element
                nav.InsertElementAfter(string.Empty, "copyright", string.Empty, copyrightYear);
                // reformat the build information for later presentation
                do {
                    // Walks the siblings at this level and descends only into history_item
                    // elements, compared case-insensitively.
                    if (nav.IsNode && string.Compare(
                                        "history_item",
                                        nav.Name,
                                        StringComparison.OrdinalIgnoreCase) == 0) {
                        nav.MoveToFirstChild();
                        do {
                            if (nav.IsNode) {
                                // DateTime.Parse uses the current culture and throws out of
                                // LoadHistory on text it cannot parse. The inserted build_date is
                                // visited next and the weekday branch leaves it unchanged.
                                if (string.Compare("date", nav.Name, StringComparison.OrdinalIgnoreCase) == 0) {
                                    // generate the build date
                                    string[] months = new[] {
                                                                "January",
                                                                "February",
                                                                "March",
                                                                "April",
                                                                "May",
                                                                "June",
                                                                "July",
                                                                "August",
                                                                "September",
                                                                "October",
                                                                "November",
                                                                "December"
                                                            };
                                    DateTime buildDate = DateTime.Parse(nav.Value);
                                    string buildDateString = string.Format(
                                        "{0} {1}, {2}",
                                        months[buildDate.Month - 1],
                                        buildDate.Day,
                                        buildDate.Year);
                                    nav.InsertElementAfter("", "build_date", string.Empty, buildDateString);
                                } else if (string.Compare("build_date", nav.Name,
                                    StringComparison.OrdinalIgnoreCase) == 0) {
                                    // remove the week day name
                                    string[] weekDays = new[] {
                                                                  "Sunday",
                                                                  "Monday",
                                                                  "Tuesday",
                                                                  "Wednesday",
                                                                  "Thursday",
                                                                  "Friday",
                                                                  "Saturday"
                                                              };
                                    // The one-element array lets the lazy Where lambda see each
                                    // edit. For example, "Friday, build 12" becomes "build 12",
                                    // while a weekday without a following ", " stays.
                                    string[] weekDayReplaced = new[] { nav.Value };
                                    foreach (var weekDay in weekDays.Where(weekday =>
                                        weekDayReplaced[0].IndexOf(weekday, StringComparison.Ordinal) != -1)) {
                                        weekDayReplaced[0] = weekDayReplaced[0].Replace(weekDay + ", ", "");
                                    }
                                    nav.SetValue(weekDayReplaced[0]);
                                }
                            }
                            //moved to the next checking (or moving to parent if no remaining nodes)
                        } while (nav.MoveToNext());
                        // The inner loop ends on the item's last child. Moving back to the item
                        // lets the outer MoveToNext continue with the item's siblings.
                        nav.MoveToParent();
                    }
                } while (nav.MoveToNext());
                // change the stream target setting
                XmlWriter writer = XmlWriter.Create(target);
                XslCompiledTransform translator = new XslCompiledTransform();
                translator.Load(txReader);
                translator.Transform(doc, writer);
                // Flushing pushes buffered output into target before its buffer is read below.
                writer.Flush();
                // Either branch writes only if the browser already has a Document. The HTML is
                // decoded from the first Length bytes because GetBuffer can return a longer array.
                if (this.historyContentValidationFail) {
                    // show the invalid history alert message
                    this.browser.Document?.Write(
                        string.Format("<html>Error Loading history: Line {0}</html>", 
                        historyContentValidationFailLine));
                } else {
                    // write the body of the history
                    this.browser.Document?.Write(
                        this.Helper.Replace(Encoding.UTF8.GetString(target.GetBuffer(), 0, (int) target.Length)));
                }
            }
        }

        /// <summary>
        /// Centres the 80-pixel OK button under the 650 by 470 browser at x = (650 - 80) / 2 = 285.
        /// As both accept and cancel button, it closes the form on Enter or Esc.
        /// </summary>
        private void InitializeComponent() {
            SuspendLayout();

            this.browser = new WebBrowser();
            this.browser.SuspendLayout();
            this.browser.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.browser.Size = new Size(650, 470);
            this.browser.ScrollBarsEnabled = true;
            this.browser.DocumentText = "<html><body></body></html>";
            this.browser.ResumeLayout();
            Controls.Add(this.browser);

            this.okButton = new Button();
            this.okButton.SuspendLayout();
            this.okButton.Text = "OK";
            this.okButton.AutoSize = false;
            this.okButton.Size = new Size(80, 25);
            this.okButton.Location = new Point((650 - okButton.Size.Width) / 2, 472);
            this.okButton.Click += okButton_Click;
            this.okButton.ResumeLayout();
            Controls.Add(this.okButton);

            AcceptButton = this.okButton;
            CancelButton = this.okButton;
            ClientSize = new Size(650, 500);
            Name = "RevisionHistoryForm";
            Text = "Revision History";
            AutoScaleDimensions = new SizeF(7f, 15f);
            AutoScaleMode = AutoScaleMode.Font;
            Font = new Font("Arial", 9f, FontStyle.Regular, GraphicsUnit.Point, (byte) 0);
            FormBorderStyle = FormBorderStyle.Sizable;
            MaximizeBox = true;
            MinimizeBox = false;
            ShowIcon = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            ResumeLayout(false);
        }

        private void okButton_Click(object sender, EventArgs e) {
            Close();
        }

        /// <summary>
        /// Keeps the button centred and 28 pixels above the bottom edge. For a 650 by 500 client
        /// area this gives (285, 472), which matches the initial layout.
        /// </summary>
        protected override void OnResize(EventArgs e) {
            base.OnResize(e);
            this.okButton.SuspendLayout();
            this.okButton.Location = new Point(
                (ClientSize.Width - okButton.Size.Width) / 2,
                ClientSize.Height - 28);
            this.okButton.ResumeLayout();
        }
    }
}
