/*
 * Builds a WinForms main-window base class that sets its title from entry-assembly attributes and
 * hides two engineering unlock paths behind key chords. The constructor attaches each instance's
 * cleanup to a static exit event and creates two Locker objects, then loads the title. The static
 * constructor routes UI-thread and AppDomain exceptions to a message box followed by that cleanup.
 * ProcessCmdKey watches for the configured chords and shows one of two nested dialogs, then
 * reports success through virtual hooks and a localized message. Both dialogs are WinForms forms
 * whose captions come from a WPF XAML resource dictionary through TextBlock bindings.
 */
using Quaneno.Core;
using Quaneno.Globalization;
using Quaneno.Gui.Wpf;
using Quaneno.Security;
using Quaneno.Util;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Markup;
using System.Xml;
using Label = System.Windows.Forms.Label;
using MessageBox = System.Windows.Forms.MessageBox;
using TextBox = System.Windows.Forms.TextBox;
using Keys = System.Windows.Forms.Keys;
using Application = System.Windows.Forms.Application;
using MessageBoxButtons = System.Windows.Forms.MessageBoxButtons;
using MessageBoxIcon = System.Windows.Forms.MessageBoxIcon;
using UnhandledExceptionMode = System.Windows.Forms.UnhandledExceptionMode;
using Point = System.Drawing.Point;
using Size = System.Drawing.Size;
using Color = System.Drawing.Color;
using FontStyle = System.Drawing.FontStyle;
using Version = Quaneno.Core.Version;

namespace Quaneno.Gui.Forms
{
    /// <summary>
    /// Derived main forms set UnlockPassword, UserEngineeringUnlockPassword and the enable flags
    /// after this constructor has run, and override the virtual On* hooks to react to exit and
    /// unlock.
    /// </summary>
    public class MainFormBase : System.Windows.Forms.Form
    {
        #region Private Fields

        /// <summary>
        /// Objects handed over through AddDisposable; they are disposed one by one, in insertion
        /// order, when the static exit event fires.
        /// </summary>
        private readonly List<IDisposable> disposables = new List<IDisposable>();
        private string unlockQuanenoEngineeringPassword = string.Empty;
        private string unlockUserEngineeringPassword = string.Empty;
        /// <summary>
        /// Holds the engineering unlock state; its Unlock event sets
        /// _macQuanenoEngineeringLockerUnlocked, which lets ProcessCmdKey skip the code dialog.
        /// </summary>
        private readonly Locker _quanenoEngineeringLocker;
        private bool _macQuanenoEngineeringLockerUnlocked;
        /// <summary>
        /// Counterpart locker for the user-engineering login; its Unlock event sets
        /// _macUserEngineeringLockerUnlocked in the same way.
        /// </summary>
        private readonly Locker _userEngineeringLocker;
        private bool _macUserEngineeringLockerUnlocked;
        /// <summary>
        /// Read by loadMainFormInformation; when true, the version's BuildVersion is appended to
        /// the title.
        /// </summary>
        private bool fullVersionTitle;
        /// <summary>
        /// Cache of name-to-password pairs read from the "Client" resource on the first failed
        /// fixed-name login. It stays null until then and is never reloaded.
        /// </summary>
        private Dictionary<string, string> Users;
        /// <summary>
        /// Per-culture message tables keyed by culture name; GetMessage switches the active table
        /// to the current thread culture before every lookup.
        /// </summary>
        private MessageCollection _messagesCollection { get; } = new MessageCollection(new Dictionary<string, string>
        {
            { "en-US", Quaneno.Gui.Properties.Resources.Quaneno_Gui_Ui_Message_en_US },
            { "zh-TW", Quaneno.Gui.Properties.Resources.Quaneno_Gui_Ui_Message_zh_TW },
            { "zh-CN", Quaneno.Gui.Properties.Resources.Quaneno_Gui_Ui_Message_zh_CN }
        });

        #endregion

        #region Protected Fields

        /// <summary>
        /// Written by loadMainFormInformation and read only inside this class, by updateTitle.
        /// </summary>
        protected string AppTitle { private get; set; } = string.Empty;

        #endregion

        #region Internal Fields
        internal Quaneno.Globalization.ResourceModeHelper Helper { get; } = new Quaneno.Globalization.ResourceModeHelper();
        #endregion

        #region Public Fields

        /// <summary>
        /// Compared with keyData by exact equality, so only this full chord (Ctrl+Shift+Alt+Y by
        /// default) matches; a chord with any extra modifier does not.
        /// </summary>
        public Keys UnlockEnableKeys { get; set; } = Keys.Y | Keys.Shift | Keys.Control | Keys.Alt;
        /// <summary>
        /// Exact chord that opens the client/password login; Ctrl+Shift+Alt+M by default.
        /// </summary>
        public Keys UserEngineeringUnlockEnableKeys { get; set; } = Keys.M | Keys.Shift | Keys.Control | Keys.Alt;
        #endregion

        #region Protected Properties

        /// <summary>
        /// Set from the engineering locker after a manual unlock, or forced to true on the
        /// event-unlocked path of ProcessCmdKey.
        /// </summary>
        protected bool Unlocked { get; private set; }
        protected bool UserEngineeringUnlocked { get; private set; }
        #endregion

        #region Public Properties

        /// <summary>
        /// Both branches of the engineering chord require this flag. It also silences the
        /// "CodeIncorrect" message raised by the locker's failure handler.
        /// </summary>
        public bool UnlockEnable { get; set; }
        public bool UserEngineeringUnlockEnable { get; set; }

        /// <summary>
        /// Also pushed into the engineering locker as its UnlockKey. The locker exists from the
        /// constructor on, so setting this from a derived constructor is valid.
        /// </summary>
        public string UnlockPassword
        {
            get { return unlockQuanenoEngineeringPassword; }
            set
            {
                unlockQuanenoEngineeringPassword = value;
                _quanenoEngineeringLocker.UnlockKey = value;
            }
        }
        /// <summary>
        /// Pushed into the user locker as its UnlockKey. The login dialog also accepts it for the
        /// fixed client name, and a successful login replays it into the locker.
        /// </summary>
        public string UserEngineeringUnlockPassword
        {
            get { return unlockUserEngineeringPassword; }
            set
            {
                unlockUserEngineeringPassword = value;
                _userEngineeringLocker.UnlockKey = value;
            }
        }

        private bool _isSupportQuanenoUnlockKey = true;

        /// <summary>
        /// The setter forwards the value to the engineering locker. While false, the code dialog
        /// branch of ProcessCmdKey is skipped.
        /// </summary>
        public bool IsSupportQuanenoUnlockKey
        {
            get { return _isSupportQuanenoUnlockKey; }
            set
            {
                _isSupportQuanenoUnlockKey = value;
                _quanenoEngineeringLocker.IsSupportUnlockKey = value;
            }
        }
        #endregion

        #region Public Events

        #endregion

        #region Protected Events
        /// <summary>
        /// Called last in MainFormBase_applicationExit, after every registered disposable is
        /// disposed and temporary files are cleaned up.
        /// </summary>
        protected virtual void OnApplicationExit()
        {
        }

        protected virtual void OnApplicationUnlock()
        {
        }
        /// <summary>
        /// Raised only on the path where the locker's Unlock event had already fired; a manual code
        /// unlock calls OnApplicationUnlock alone.
        /// </summary>
        protected virtual void OnQuanenoInternalEngineeringApplicationUnlock()
        {
        }

        protected virtual void OnUserEngineeringApplicationUnlock()
        {
        }

        /// <summary>
        /// Static, so one application exit or unhandled exception runs the cleanup of every
        /// MainFormBase instance built so far. Each constructor adds its handler and nothing
        /// removes it.
        /// </summary>
        private static event ApplicationExitHandler applicationExit;
        #endregion

        #region Protected Methods

        protected void AddDisposable(IDisposable disposable)
        {
            disposables.Add(disposable);
        }

        protected void RemoveDisposable(IDisposable disposable)
        {
            disposables.Remove(disposable);
        }
        #endregion

        #region Private Methods
        /// <summary>
        /// Unsubscribes itself first, so a further exception thrown while the message box or the
        /// cleanup runs does not re-enter this handler. It then shows the error, runs every
        /// instance's cleanup and ends the process with exit code 0.
        /// </summary>
        private static void CurrentDomain_UnhandledException(object sender, UnhandledExceptionEventArgs e)
        {
            AppDomain.CurrentDomain.UnhandledException -= CurrentDomain_UnhandledException;

            Exception ex = e.ExceptionObject as Exception;
            MessageBox.Show(null, "Program Error, closing now.\nSorry for inconvenient.\n\n" + ex.Message + "\n" + ex.StackTrace, "Application Exception", MessageBoxButtons.OK, MessageBoxIcon.Hand);

            applicationExit();
            Environment.Exit(0);
        }

        /// <summary>
        /// Detaches from Application.ApplicationExit before raising the static cleanup event, so
        /// each handler's cleanup runs once per exit.
        /// </summary>
        private static void onApplicationExit(object sender, EventArgs arg)
        {
            Application.ApplicationExit -= onApplicationExit;

            applicationExit();
        }

        /// <summary>
        /// Handles exceptions on the WinForms UI thread; CatchException mode, set in the static
        /// constructor, routes them here. After one report the process exits, so the handler is
        /// detached first.
        /// </summary>
        private static void onApplicationException(object sender, ThreadExceptionEventArgs arg)
        {
            Application.ThreadException -= onApplicationException;

            Exception ex = arg.Exception;
            MessageBox.Show(null, "Program Error, closing now.\nSorry for inconvenient.\n\n" + ex.Message + "\n" + ex.StackTrace, "Application Exception", MessageBoxButtons.OK, MessageBoxIcon.Hand);

            applicationExit();
            Environment.Exit(0);
        }

        /// <summary>
        /// Disposes each registered object inside its own try, so one failing Dispose does not stop
        /// the rest. It then cleans temporary files and calls the virtual hook; an exception from
        /// either is swallowed, so the shutdown continues.
        /// </summary>
        private void MainFormBase_applicationExit()
        {
            try
            {
                foreach (IDisposable disposable in disposables)
                {
                    try
                    {
                        disposable.Dispose();
                    }
                    catch (Exception)
                    {
                    }
                }
                TempFileManager.Cleanup();
                OnApplicationExit();
            }
            catch (Exception)
            {
            }
        }
        /// <summary>
        /// Intercepts key chords before normal dispatch. Returning true consumes the key; every
        /// other path falls back to the base implementation.
        /// </summary>
        protected override bool ProcessCmdKey(ref System.Windows.Forms.Message msg, Keys keyData)
        {
            // A fixed chord (Apps+Shift+Ctrl+Alt) passes the embedded byte buffer to
            // Cryptor.Decrypt and shows the buffer as ASCII only when that call reports success.
            // It does not return, so the chord checks below still run.
            if (keyData == (Keys.Apps | Keys.Shift | Keys.Control | Keys.Alt))
            {
                byte[] buffer = new byte[] { 180, 25, 219, 31, 123, 149, 133, 141, 158, 152, 132, 55, 74, 188, 57, 70, 168 };
                if (Cryptor.Decrypt(buffer, new Version(1, 0, 0, 0)))
                {
                    MessageBox.Show(this, Encoding.ASCII.GetString(buffer), Encoding.ASCII.GetString(buffer), MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                }
            }

            if (keyData == UnlockEnableKeys)
            {
                // Manual path: the locker's Unlock event has not fired, the feature is enabled,
                // the locker is still locked and unlock keys are supported. The chord is consumed
                // even when the dialog is cancelled or the code is wrong.
                if (!_macQuanenoEngineeringLockerUnlocked && UnlockEnable && !_quanenoEngineeringLocker.Unlocked && IsSupportQuanenoUnlockKey)
                {
                    UnlockForm form = new UnlockForm
                    {
                        Owner = this,
                        Icon = Icon
                    };
                    if (form.ShowDialog(this) == System.Windows.Forms.DialogResult.OK)
                    {
                        string unlockKey = form.Code;
                        // Whether the code matched is read back from the locker's Unlocked
                        // property, not from this call.
                        _quanenoEngineeringLocker.ManualUnlock(unlockKey);
                        Unlocked = _quanenoEngineeringLocker.Unlocked;
                        if (Unlocked)
                        {
                            OnApplicationUnlock();
                            MessageBox.Show(GetMessage("QuanenoEngineeringUnlocked"), GetAppTitle(Text), MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                        }
                    }
                    return true;

                }
                else if (_macQuanenoEngineeringLockerUnlocked && UnlockEnable)
                {
                    Unlocked = true;
                    OnApplicationUnlock();
                    OnQuanenoInternalEngineeringApplicationUnlock();
                    MessageBox.Show(GetMessage("QuanenoEngineeringUnlocked"), GetAppTitle(Text), MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                    return true;
                }
                return base.ProcessCmdKey(ref msg, keyData);
            }

            if (keyData == UserEngineeringUnlockEnableKeys)
            {
                // After a successful login the locker reports Unlocked, so a later chord skips the
                // dialog. It reaches the next branch only if the Unlock event set the flag, and
                // otherwise goes to the base handler.
                if (!_macUserEngineeringLockerUnlocked && UserEngineeringUnlockEnable && !_userEngineeringLocker.Unlocked)
                {
                    LogoInUnlockForm form = new LogoInUnlockForm
                    {
                        Owner = this,
                        Icon = Icon
                    };
                    if (form.ShowDialog(this) == System.Windows.Forms.DialogResult.OK)
                    {
                        string clientInfo = form.Client;
                        string passwordInfo = form.Password;
                        // First accepts a fixed client name paired with
                        // UserEngineeringUnlockPassword. Only when that fails is the resource user
                        // table consulted.
                        bool result = clientInfo == "Quaneno" && passwordInfo == UserEngineeringUnlockPassword;
                        if (!result)
                        {
                            // Loads the user table once. The XML is the string resource "Client",
                            // with root Client and User children carrying name and password
                            // attributes, e.g. <User name="a" password="b"/> yields the entry a→b.
                            if (Users == null)
                            {
                                Users = new Dictionary<string, string>();
                                using (MemoryStream readStream = new MemoryStream(Encoding.UTF8.GetBytes(Quaneno.Gui.Properties.Resources.ResourceManager.GetObject("Client") as string)))
                                {
                                    XmlDocument doc = new XmlDocument();
                                    doc.Load(readStream);
                                    XmlNamespaceManager nsmgr = new XmlNamespaceManager(doc.NameTable);
                                    // Binds prefix "x" to the root element's namespace so that the
                                    // XPath below can match elements declared in a default
                                    // namespace.
                                    if (doc.DocumentElement != null)
                                        nsmgr.AddNamespace("x", doc.DocumentElement.NamespaceURI);

                                    XmlNodeList children = doc.SelectNodes("//x:Client/x:User", nsmgr);
                                    if (children != null)
                                    {
                                        foreach (XmlNode item in children)
                                        {
                                            if (item.Attributes != null)
                                            {
                                                XmlAttribute userName = item.Attributes["name"];
                                                XmlAttribute password = item.Attributes["password"];
                                                // Entries without a password attribute are skipped.
                                                // For duplicate names the first one read is kept.
                                                if (!string.IsNullOrEmpty(userName.Value) && password != null && !Users.ContainsKey(userName.Value))
                                                {
                                                    Users.Add(userName.Value, password.Value);
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                            // Exact, case-sensitive match on both client name and password.
                            if (Users.ContainsKey(clientInfo) && Users[clientInfo] == passwordInfo)
                            {
                                result = true;
                            }
                        }

                        if (result)
                        {
                            // The login was checked here, so the locker receives its own
                            // configured key to switch into the unlocked state.
                            _userEngineeringLocker.ManualUnlock(UserEngineeringUnlockPassword);
                            UserEngineeringUnlocked = _userEngineeringLocker.Unlocked;
                            if (UserEngineeringUnlocked)
                            {
                                OnUserEngineeringApplicationUnlock();
                                MessageBox.Show(GetMessage("Unlocked"), GetAppTitle(Text), MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                            }
                        }
                        else
                        {
                            // Feeds the locker the configured password wrapped in spaces, a value
                            // that differs from the UnlockKey set through
                            // UserEngineeringUnlockPassword. The ManualUnlockFail handler attached
                            // in the constructor is what shows "ClientPasswordIncorrect".
                            _userEngineeringLocker.ManualUnlock(" " + UserEngineeringUnlockPassword + " ");
                        }
                    }
                    return true;
                }
                else if (_macUserEngineeringLockerUnlocked && UserEngineeringUnlockEnable)
                {
                    UserEngineeringUnlocked = true;
                    OnUserEngineeringApplicationUnlock();
                    MessageBox.Show(this, GetMessage("Unlocked"), GetAppTitle(Text), MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                    return true;
                }
                else
                    return base.ProcessCmdKey(ref msg, keyData);
            }
            else
            {
                return base.ProcessCmdKey(ref msg, keyData);
            }
        }
        #endregion
        /// <summary>
        /// Resolves a localized message, first switching the collection when its culture's LCID
        /// differs from the thread's. A missing key returns the key itself, or "" when isEmpty is
        /// true. A found entry is a format string filled from args, e.g. "{0} done" with args
        /// ("Job") gives "Job done".
        /// </summary>
        private string GetMessage(string value, bool isEmpty = false, params object[] args)
        {
            if (_messagesCollection.CultureInfo == null || _messagesCollection.CultureInfo.LCID != Thread.CurrentThread.CurrentCulture.LCID)
            {
                _messagesCollection.ChangeCulture(Thread.CurrentThread.CurrentCulture);
            }
            if (!_messagesCollection.Items.ContainsKey(Convert.ToString(value)))
            {
                if (!isEmpty)
                    return Convert.ToString(value);
                else
                    return string.Empty;
            }
            return string.Format(_messagesCollection.Items[Convert.ToString(value)], args);
        }

        /// <summary>
        /// Set-only switch; each assignment reloads the attribute data and rebuilds Text with or
        /// without the build version.
        /// </summary>
        protected virtual bool UseFullVersionTitle
        {
            set
            {
                fullVersionTitle = value;

                loadMainFormInformation();

                updateTitle();
            }
        }

        private void loadMainFormInformation()
        {
            // When hosted by a process named devenv, nothing is read and AppTitle keeps its
            // current value.
            if (Process.GetCurrentProcess().ProcessName == "devenv")
            {
                return;
            }

            string title = "";
            ProductVersion version = null;

            object[] productName = System.Reflection.Assembly.GetEntryAssembly().GetCustomAttributes(typeof(QuanenoProductNameAttribute), true);
            if (productName == null || productName.Length == 0)
            {
                throw new ArgumentException("Quaneno.Gui.MainFormBase: QuanenoProductNameAttribute not set!");
            }
            else if (productName[0] != null)
            {
                QuanenoProductNameAttribute attr = productName[0] as QuanenoProductNameAttribute;
                // The product name passes through the resource-mode helper before it becomes the
                // title.
                title = Helper.Replace(attr.ProductName);
            }

            object[] productVersion = System.Reflection.Assembly.GetEntryAssembly().GetCustomAttributes(typeof(QuanenoProductVersionAttribute), true);
            if (productVersion == null || productVersion.Length == 0)
            {
                throw new ArgumentException("Quaneno.Gui.MainFormBase: QuanenoProductVersionAttribute not set!");
            }
            else if (productVersion[0] != null)
            {
                version = (productVersion[0] as QuanenoProductVersionAttribute).Version;
            }

            object[] copyright = System.Reflection.Assembly.GetEntryAssembly().GetCustomAttributes(typeof(QuanenoCopyrightAttribute), true);
            if (copyright == null || copyright.Length == 0)
            {
                throw new ArgumentException("Quaneno.Gui.MainFormBase: QuanenoCopyrightAttribute not set!");
            }

            // With fullVersionTitle set, the title is the product name, a space, then
            // BuildVersion; otherwise it is the bare product name.
            AppTitle = (fullVersionTitle) ? (title + " " + version.BuildVersion) : title;
        }

        /// <summary>
        /// A blank or whitespace-only context leaves just AppTitle. Otherwise the context is
        /// appended after " - ", e.g. AppTitle "Tool" and context "Job1" give "Tool - Job1".
        /// </summary>
        private void updateTitle()
        {
            Text = string.IsNullOrEmpty(currentContext?.Trim())
                ? AppTitle
                : AppTitle + " - " + currentContext;
        }

        /// <summary>
        /// Cuts everything from the first " - " onward, undoing the context suffix added by
        /// updateTitle. For example "Tool - Job1" becomes "Tool", and "A - B - C" becomes "A".
        /// </summary>
        internal static string GetAppTitle(string title)
        {
            return Regex.Replace(title, "( - .*)", string.Empty);
        }

#pragma warning disable IDE1006 // 命名樣式
        private delegate void ApplicationExitHandler();
#pragma warning restore IDE1006 // 命名樣式

        /// <summary>
        /// Runs once per AppDomain, before the first instance is built, so the exception and exit
        /// handlers are registered only once however many forms are created.
        /// </summary>
        static MainFormBase()
        {
            try
            {
                // SetUnhandledExceptionMode throws once a window already exists; the exception is
                // swallowed, so the handlers below are still attached.
                Application.SetUnhandledExceptionMode(UnhandledExceptionMode.CatchException);
            }
            catch (Exception)
            {
            }

            Application.ApplicationExit += new EventHandler(onApplicationExit);
            Application.ThreadException += new ThreadExceptionEventHandler(onApplicationException);

            AppDomain.CurrentDomain.UnhandledException += CurrentDomain_UnhandledException;
        }

        /// <summary>
        /// Order matters here: the cleanup is subscribed first, and each locker gets its Unlock and
        /// ManualUnlockFail handlers before Check, so an unlock raised by Check sets the flag.
        /// Check runs before any derived constructor can set the passwords.
        /// </summary>
        protected MainFormBase()
        {
            applicationExit += MainFormBase_applicationExit;

            _quanenoEngineeringLocker = new Locker();
            _quanenoEngineeringLocker.Unlock += new LockerUnlockEventHandler(office =>
            {
                _macQuanenoEngineeringLockerUnlocked = true;
            });
            // Shows "CodeIncorrect" for a failed manual unlock, but only while UnlockEnable is
            // true.
            _quanenoEngineeringLocker.ManualUnlockFail += new LockerUnlockEventHandler(office =>
            {
                if (!UnlockEnable)
                {
                    return;
                }

                MessageBox.Show(this, GetMessage("CodeIncorrect"), GetAppTitle(Text), MessageBoxButtons.OK, MessageBoxIcon.Error);
            });
            _quanenoEngineeringLocker.Check();

            _userEngineeringLocker = new Locker();
            _userEngineeringLocker.Unlock += new LockerUnlockEventHandler(office =>
            {
                _macUserEngineeringLockerUnlocked = true;
            });
            // Shows "ClientPasswordIncorrect" whenever a manual unlock of the user locker fails
            // and the feature is enabled. The failed login branch of ProcessCmdKey relies on this
            // for its feedback.
            _userEngineeringLocker.ManualUnlockFail += new LockerUnlockEventHandler(office =>
            {
                if (!UserEngineeringUnlockEnable)
                {
                    return;
                }

                MessageBox.Show(this, GetMessage("ClientPasswordIncorrect"), GetAppTitle(Text), MessageBoxButtons.OK, MessageBoxIcon.Error);
            });
            _userEngineeringLocker.Check();

            // The title is built last, because loadMainFormInformation may throw when the entry
            // assembly lacks the required attributes.
            loadMainFormInformation();

            updateTitle();
        }
        #region Nested Types
        /// <summary>
        /// Login dialog with client and password boxes. ProcessCmdKey reads Client and Password
        /// only after the dialog returns OK.
        /// </summary>
        internal class LogoInUnlockForm : BaseForm<LogoInUnlockForm>
        {
            internal LogoInUnlockForm()
            {
                this.Height = 130;
                this.Width = 310;

                TextBlock titleTxtBlock = new TextBlock();
                // Each caption is a WPF TextBlock bound through the converter to a key of the XAML
                // resource dictionary. The WinForms control then binds its Text to that
                // TextBlock's Text.
                titleTxtBlock.SetBinding(TextBlock.TextProperty, new System.Windows.Data.Binding
                {
                    Source = ResourceDictionary,
                    ConverterParameter = "UnlockTitle",
                    Converter = new ResourceDictionaryToStringConverter()
                });

                // The form's own caption binds to the title TextBlock kept in Tag.
                Tag = titleTxtBlock;
                DataBindings.Add("Text", Tag, "Text", true);

                TextBlock clientTxtBlock = new TextBlock();
                clientTxtBlock.SetBinding(TextBlock.TextProperty, new System.Windows.Data.Binding
                {
                    Source = ResourceDictionary,
                    ConverterParameter = "Client",
                    Converter = new ResourceDictionaryToStringConverter()
                });

                Label clientLabel = new Label
                {
                    Font = new Font("Arial", 9f, FontStyle.Bold),
                    ForeColor = Color.Navy,
                    AutoSize = true,
                    Tag = clientTxtBlock,
                    Anchor = ((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right),
                    Location = new Point(10, 20)
                };
                clientLabel.DataBindings.Add("Text", clientLabel.Tag, "Text", true);

                Controls.Add(clientLabel);

                TextBlock authenticationTxtBlock = new TextBlock();
                authenticationTxtBlock.SetBinding(TextBlock.TextProperty, new System.Windows.Data.Binding
                {
                    Source = ResourceDictionary,
                    ConverterParameter = "Password",
                    Converter = new ResourceDictionaryToStringConverter()
                });

                Label authenticationLabel = new Label
                {
                    Font = new Font("Arial", 9f, FontStyle.Bold),
                    ForeColor = Color.Navy,
                    AutoSize = true,
                    Tag = authenticationTxtBlock,
                    Anchor = ((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right),
                    Location = new Point(10, 54)
                };
                authenticationLabel.DataBindings.Add("Text", authenticationLabel.Tag, "Text", true);

                Controls.Add(authenticationLabel);

                TextBox clientTextBox = new TextBox()
                {
                    Font = new Font("Arial", 9f, FontStyle.Bold),

                    Anchor = ((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right),
                    Location = new Point(92, 14),
                    Size = new Size(90, 28)
                };

                // OnPropertyChanged updates Client on every keystroke, so the value is current
                // when the confirm command reads it.
                clientTextBox.DataBindings.Add("Text", this, "Client", true,
                    System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged);
                Controls.Add(clientTextBox);

                TextBox authenticationTextBox = new TextBox()
                {
                    Font = new Font("Arial", 9f, FontStyle.Bold),

                    Anchor = ((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right),
                    Location = new Point(92, 52),
                    Size = new Size(90, 28)
                };

                authenticationTextBox.DataBindings.Add("Text", this, "Password", true,
                    System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged);
                Controls.Add(authenticationTextBox);

                TextBlock okTxtBlock = new TextBlock();
                okTxtBlock.SetBinding(TextBlock.TextProperty, new System.Windows.Data.Binding
                {
                    Source = ResourceDictionary,
                    ConverterParameter = "OK",
                    Converter = new ResourceDictionaryToStringConverter()
                });

                var confirmBtn = new System.Windows.Forms.Button
                {
                    Font = new Font("Arial", 9f, FontStyle.Bold),
                    ForeColor = Color.Navy,
                    Tag = okTxtBlock,

                    Anchor = ((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right),
                    Location = new Point(206, 12),
                    Size = new Size(69, 25)
                };
                confirmBtn.DataBindings.Add("Text", confirmBtn.Tag, "Text", true);
                // A fresh command is built per click. CanExecute stores this form as the command's
                // target before Execute reads it.
                confirmBtn.Click += (sender, args) =>
                {
                    ConfirmCommand command = new ConfirmCommand();
                    if (command.CanExecute(this))
                    {
                        command.Execute(this);
                    }
                };

                Controls.Add(confirmBtn);

                TextBlock cancelTextBlock = new TextBlock();
                cancelTextBlock.SetBinding(TextBlock.TextProperty, new System.Windows.Data.Binding
                {
                    Source = ResourceDictionary,
                    ConverterParameter = "Cancel",
                    Converter = new ResourceDictionaryToStringConverter()
                });

                var cancelButton = new System.Windows.Forms.Button
                {
                    Font = new Font("Arial", 9f, FontStyle.Bold),
                    ForeColor = Color.Navy,
                    Tag = cancelTextBlock,

                    Anchor = ((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right),
                    Location = new Point(206, 49),
                    Size = new Size(69, 25)
                };
                // CancelCommand only closes the form. Closing a modal dialog makes ShowDialog
                // return Cancel, which ProcessCmdKey treats as no attempt.
                cancelButton.Click += (sender, args) =>
                {
                    CancelCommand command = new CancelCommand();
                    if (command.CanExecute(this))
                    {
                        command.Execute(this);
                    }
                };
                cancelButton.DataBindings.Add("Text", cancelButton.Tag, "Text", true);
                Controls.Add(cancelButton);

                // Enter triggers the confirm button and Esc the cancel button.
                AcceptButton = confirmBtn;
                CancelButton = cancelButton;
            }

            public string Client { get; set; } = string.Empty;

            public string Password { get; set; } = string.Empty;

            /// <summary>
            /// Keeps the dialog open with an error while a field is empty: an empty client shows
            /// "ClientEmpty", and a filled client with an empty password shows "PasswordEmpty".
            /// Only both filled gives DialogResult OK.
            /// </summary>
            private class ConfirmCommand : AbstractCommands
            {
                public override void Execute(object parameter)
                {
                    if (string.IsNullOrEmpty(Form.Client))
                    {
                        // The caption is taken from the owner's title with its context suffix
                        // removed; Owner is set by ProcessCmdKey before the dialog is shown.
                        MessageBox.Show(Form, Form.MessagesCollection.Items["ClientEmpty"],
                            GetAppTitle(Form.Owner.Text), MessageBoxButtons.OK, MessageBoxIcon.Error);
                    }

                    if (!string.IsNullOrEmpty(Form.Client) && string.IsNullOrEmpty(Form.Password))
                    {
                        MessageBox.Show(Form, Form.MessagesCollection.Items["PasswordEmpty"],
                            GetAppTitle(Form.Owner.Text), MessageBoxButtons.OK, MessageBoxIcon.Error);
                    }

                    if (!string.IsNullOrEmpty(Form.Client) && !string.IsNullOrEmpty(Form.Password))
                    {
                        Form.DialogResult = System.Windows.Forms.DialogResult.OK;
                        Form.Close();
                    }
                }
            }
        }
        /// <summary>
        /// Single-field dialog for the engineering code. ProcessCmdKey reads Code after an OK
        /// result and passes it to the locker.
        /// </summary>
        internal class UnlockForm : BaseForm<UnlockForm>
        {

            #region Construct Functions
            internal UnlockForm()
            {
                Height = 72;
                Width = 361;

                TextBlock titleTxtBlock = new TextBlock();
                titleTxtBlock.SetBinding(TextBlock.TextProperty, new System.Windows.Data.Binding
                {
                    Source = ResourceDictionary,
                    ConverterParameter = "UnlockTitle",
                    Converter = new ResourceDictionaryToStringConverter()
                });

                Tag = titleTxtBlock;
                DataBindings.Add("Text", Tag, "Text", true);

                TextBlock rtxTextBlock = new TextBlock();
                rtxTextBlock.SetBinding(TextBlock.TextProperty,
                    new System.Windows.Data.Binding
                    {
                        Source = ResourceDictionary,
                        ConverterParameter = "Code",
                        Converter = new ResourceDictionaryToStringConverter()
                    });

                Label serialLabel = new Label
                {
                    Font = new Font("Arial", 9f, FontStyle.Bold),
                    ForeColor = Color.Maroon,
                    AutoSize = true,
                    Tag = rtxTextBlock,
                    Anchor = ((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right),
                    Location = new Point(12, 9)
                };
                serialLabel.DataBindings.Add("Text", serialLabel.Tag, "Text", true);

                Controls.Add(serialLabel);

                var serialTextBox = new TextBox()
                {
                    Font = new Font("Arial", 9f, FontStyle.Bold),
                    Anchor = ((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right),
                    Location = new Point(62, 6)
                };
                // Binds Code on every keystroke, so a click on confirm sees the latest text.
                serialTextBox.DataBindings.Add("Text", this, "Code", true,
                    System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged);
                Controls.Add(serialTextBox);

                TextBlock okTxtBlock = new TextBlock();
                okTxtBlock.SetBinding(TextBlock.TextProperty, new System.Windows.Data.Binding
                {
                    Source = ResourceDictionary,
                    ConverterParameter = "OK",
                    Converter = new ResourceDictionaryToStringConverter()
                });
                var confirmBtn = new System.Windows.Forms.Button
                {
                    Font = new Font("Arial", 9f, FontStyle.Bold),
                    ForeColor = Color.Maroon,
                    Tag = okTxtBlock,
                    Anchor = ((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right),
                    Location = new Point(176, 5)
                };
                confirmBtn.DataBindings.Add("Text", confirmBtn.Tag, "Text", true);
                confirmBtn.Click += (sender, args) =>
                {
                    ConfirmCommand command = new ConfirmCommand();
                    if (command.CanExecute(this))
                    {
                        command.Execute(this);
                    }
                };

                Controls.Add(confirmBtn);

                TextBlock cancelTextBlock = new TextBlock();
                cancelTextBlock.SetBinding(TextBlock.TextProperty, new System.Windows.Data.Binding
                {
                    Source = ResourceDictionary,
                    ConverterParameter = "Cancel",
                    Converter = new ResourceDictionaryToStringConverter()
                });

                var cancelButton = new System.Windows.Forms.Button
                {
                    Font = new Font("Arial", 9f, FontStyle.Bold),
                    ForeColor = Color.Maroon,
                    Tag = cancelTextBlock,
                    Anchor = ((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right),
                    Location = new Point(262, 5)
                };
                cancelButton.Click += (sender, args) =>
                {
                    CancelCommand command = new CancelCommand();
                    if (command.CanExecute(this))
                    {
                        command.Execute(this);
                    }
                };
                cancelButton.DataBindings.Add("Text", cancelButton.Tag, "Text", true);
                Controls.Add(cancelButton);

                AcceptButton = confirmBtn;
                CancelButton = cancelButton;
            }
            #endregion

            /// <summary>
            /// An empty code shows "CodeEmpty" and leaves the dialog open. Any non-empty code
            /// closes it with OK, and the locker then judges it.
            /// </summary>
            private class ConfirmCommand : AbstractCommands
            {
                public override void Execute(object parameter)
                {
                    if (string.IsNullOrEmpty(Form.Code))
                    {
                        MessageBox.Show(Form, Form.MessagesCollection.Items["CodeEmpty"],
                            GetAppTitle(Form.Owner.Text), MessageBoxButtons.OK, MessageBoxIcon.Error);
                    }

                    if (!string.IsNullOrEmpty(Form.Code))
                    {
                        Form.DialogResult = System.Windows.Forms.DialogResult.OK;
                        Form.Close();
                    }
                }
            }

            public string Code { get; set; } = string.Empty;
        }

        /// <summary>
        /// Shared setup for both dialogs: a fixed, centered, non-taskbar window, a XAML resource
        /// dictionary chosen by the thread culture for captions, and a message collection for
        /// errors. T lets the commands reach the concrete form type.
        /// </summary>
        internal abstract class BaseForm<T> : System.Windows.Forms.Form where T : System.Windows.Forms.Form
        {
            protected ResourceDictionary ResourceDictionary { get; }

            protected BaseForm()
            {
                AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
                Font = new Font("Arial", 9f);
                AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
                FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
                MaximizeBox = false;
                MinimizeBox = false;
                StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
                ShowInTaskbar = false;

                // Cultures other than the three listed fall back to en-US captions. For example
                // "fr-FR" and "zh-HK" both load the English dictionary.
                string currentThreadCultureName = Thread.CurrentThread.CurrentCulture.Name;

                Dictionary<string, string> languages = new Dictionary<string, string>
                {
                    { "en-US", Quaneno.Gui.Properties.Resources.Quaneno_Gui_Ui_Language_en_US },
                    { "zh-CN", Quaneno.Gui.Properties.Resources.Quaneno_Gui_Ui_Language_zh_CN },
                    { "zh-TW", Quaneno.Gui.Properties.Resources.Quaneno_Gui_Ui_Language_zh_TW }
                };

                if (!languages.ContainsKey(currentThreadCultureName))
                {
                    currentThreadCultureName = "en-US";
                }

                // Parses the chosen XAML text; the cast yields null when the root is not a
                // ResourceDictionary.
                ResourceDictionary = XamlReader.Load(new MemoryStream(
                        Encoding.UTF8.GetBytes(languages[currentThreadCultureName])))
                    as ResourceDictionary;

                // MessagesCollection is an auto-property initializer, so it already exists when
                // this constructor body runs.
                MessagesCollection.ChangeCulture(Thread.CurrentThread.CurrentCulture);
            }

            protected MessageCollection MessagesCollection { get; } = new MessageCollection(new Dictionary<string, string>
            {
                { "en-US", Quaneno.Gui.Properties.Resources.Quaneno_Gui_Ui_Message_en_US },
                { "zh-TW", Quaneno.Gui.Properties.Resources.Quaneno_Gui_Ui_Message_zh_TW },
                { "zh-CN", Quaneno.Gui.Properties.Resources.Quaneno_Gui_Ui_Message_zh_CN }
            });

            internal class CancelCommand : AbstractCommands
            {
                public override void Execute(object parameter)
                {
                    Form.Close();
                }
            }

            /// <summary>
            /// Base for the dialog button commands. The target form is captured from the first
            /// CanExecute call, and Execute relies on that call having happened.
            /// </summary>
            internal abstract class AbstractCommands : ICommand
            {
                protected T Form { get; private set; }

                /// <summary>
                /// Stores the parameter as the target only once; a parameter that is not a T leaves
                /// Form null, and the result is false.
                /// </summary>
                public bool CanExecute(object parameter)
                {
                    if (Form == null)
                    {
                        Form = parameter as T;
                    }
                    return Form != null;
                }

                /// <summary>
                /// Forwards subscriptions to WPF's CommandManager.RequerySuggested instead of
                /// keeping its own list.
                /// </summary>
                public event EventHandler CanExecuteChanged
                {
                    add
                    {
                        CommandManager.RequerySuggested += value;
                    }
                    remove
                    {
                        CommandManager.RequerySuggested -= value;
                    }
                }

                public abstract void Execute(object parameter);
            }
        }
        #endregion
        /// <summary>
        /// Text suffix shown after the application title; updateTitle treats an empty value as no
        /// context.
        /// </summary>
        private string currentContext = string.Empty;
        /// <summary>
        /// Each assignment rebuilds the window title at once, e.g. setting "Job1" turns the title
        /// "Tool" into "Tool - Job1".
        /// </summary>
        public string CurrentContext
        { 
            get { return currentContext; } 
            set {
                currentContext = value;
                updateTitle();
            }
        }
    }
}
