/*
 * Base window that turns two key gestures into unlocks backed by two Locker instances, and keeps
 * the title in step with the product attributes. The constructor attaches each locker's Unlock and
 * ManualUnlockFail handlers before calling Check, so an unlock raised by Check is recorded in the
 * matching _mac flag. OnPreviewKeyDown sends the gestures to QuanenoEngineeringUnlock and
 * UserEngineeringUnlock. Each of these either shows a Windows Forms dialog and calls ManualUnlock,
 * or, when the locker had already unlocked itself, only reports the unlock and calls the virtual
 * hooks. The title is GetTitle plus CurrentContext. While ShowErrorMessages is true, an unhandled
 * dispatcher error ends the process.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;
using System.Xml;
using Quaneno.Core;
using Quaneno.Globalization;
using Quaneno.Gui.Forms;
using Quaneno.Security;

namespace Quaneno.Gui.Wpf
{
    /// <summary>
    /// Base of the WPF main windows, the counterpart of the Windows Forms MainFormBase: the title
    /// from the product attributes, the engineering unlock (UnlockEnableKeys asks for the code the
    /// Quaneno engineering locker checks) and the user engineering unlock
    /// (UserEngineeringUnlockEnableKeys asks for a client and password), and, while
    /// ShowErrorMessages is set, a message for an unhandled error before the program closes.
    /// </summary>
    public class MainWindowBase : Window
    {
        private readonly Locker _quanenoEngineeringLocker;
        private readonly Locker _userEngineeringLocker;
        /// <summary>
        /// Set only by the locker's Unlock event. When set, the gesture reports the unlock without
        /// asking for a code.
        /// </summary>
        private bool _macQuanenoEngineeringLockerUnlocked;
        private bool _macUserEngineeringLockerUnlocked;
        /// <summary>
        /// The property setters copy these passwords into the lockers, so change them through the
        /// properties, not these fields.
        /// </summary>
        private string _unlockPassword = string.Empty;
        private string _userEngineeringUnlockPassword = string.Empty;
        private bool _isSupportQuanenoUnlockKey = true;
        private bool _fullVersionTitle;
        private string _currentContext = string.Empty;
        /// <summary>
        /// Stays null until the first accepted login dialog, when ReadClients fills it. It is then
        /// kept for the window's lifetime.
        /// </summary>
        private Dictionary<string, string> _users;

        /// <summary>
        /// Holds the message tables for each culture. GetMessage switches the collection to the
        /// current thread culture before each lookup.
        /// </summary>
        private readonly MessageCollection _messagesCollection = new MessageCollection(new Dictionary<string, string>
        {
            { "en-US", Quaneno.Gui.Properties.Resources.Quaneno_Gui_Ui_Message_en_US },
            { "zh-TW", Quaneno.Gui.Properties.Resources.Quaneno_Gui_Ui_Message_zh_TW },
            { "zh-CN", Quaneno.Gui.Properties.Resources.Quaneno_Gui_Ui_Message_zh_CN }
        });

        internal ResourceModeHelper Helper { get; } = new ResourceModeHelper();

        protected MainWindowBase()
        {
            _quanenoEngineeringLocker = new Locker();
            _quanenoEngineeringLocker.Unlock += office => _macQuanenoEngineeringLockerUnlocked = true;
            // The failure message appears only while the matching gesture is enabled.
            _quanenoEngineeringLocker.ManualUnlockFail += office =>
            {
                if (UnlockEnable)
                {
                    MessageBox.Show(this, GetMessage("CodeIncorrect"), AppTitle, MessageBoxButton.OK, MessageBoxImage.Error);
                }
            };
            // Runs after the handlers are attached, so an unlock raised here already sets the
            // flag.
            _quanenoEngineeringLocker.Check();

            _userEngineeringLocker = new Locker();
            _userEngineeringLocker.Unlock += office => _macUserEngineeringLockerUnlocked = true;
            _userEngineeringLocker.ManualUnlockFail += office =>
            {
                if (UserEngineeringUnlockEnable)
                {
                    MessageBox.Show(this, GetMessage("ClientPasswordIncorrect"), AppTitle, MessageBoxButton.OK, MessageBoxImage.Error);
                }
            };
            _userEngineeringLocker.Check();

            // Attached in the base constructor, so every derived window gets this handler.
            // OnDispatcherUnhandledException detaches it before it exits.
            Dispatcher.UnhandledException += OnDispatcherUnhandledException;

            // GetTitle is virtual. An override is called here before the derived constructor body
            // has run.
            UpdateTitle();
        }

        /// <summary>
        /// The default gesture is Ctrl+Shift+Alt+Y. Setting it to null turns the gesture off,
        /// because OnPreviewKeyDown checks for null.
        /// </summary>
        public KeyGesture UnlockEnableKeys { get; set; } = new KeyGesture(Key.Y, ModifierKeys.Shift | ModifierKeys.Control | ModifierKeys.Alt);

        /// <summary>
        /// The default gesture is Ctrl+Shift+Alt+M, and it can also be set to null.
        /// </summary>
        public KeyGesture UserEngineeringUnlockEnableKeys { get; set; } = new KeyGesture(Key.M, ModifierKeys.Shift | ModifierKeys.Control | ModifierKeys.Alt);

        /// <summary>
        /// Enables the engineering gesture and its failure message.
        /// </summary>
        public bool UnlockEnable { get; set; }

        public bool UserEngineeringUnlockEnable { get; set; }

        /// <summary>
        /// Shows a message for an unhandled error and closes the program; a window that handles
        /// its own errors turns this off.
        /// </summary>
        public bool ShowErrorMessages { get; set; } = true;

        /// <summary>
        /// After a manual unlock this is read back from the locker. When the locker had unlocked
        /// itself, it is forced to true.
        /// </summary>
        protected bool Unlocked { get; private set; }

        protected bool UserEngineeringUnlocked { get; private set; }

        public string UnlockPassword
        {
            get => _unlockPassword;
            set
            {
                _unlockPassword = value;
                // The locker keeps its own copy of the key, and this setter is the only place that
                // keeps the two in step.
                _quanenoEngineeringLocker.UnlockKey = value;
            }
        }

        public string UserEngineeringUnlockPassword
        {
            get => _userEngineeringUnlockPassword;
            set
            {
                _userEngineeringUnlockPassword = value;
                _userEngineeringLocker.UnlockKey = value;
            }
        }

        public bool IsSupportQuanenoUnlockKey
        {
            get => _isSupportQuanenoUnlockKey;
            set
            {
                _isSupportQuanenoUnlockKey = value;
                _quanenoEngineeringLocker.IsSupportUnlockKey = value;
            }
        }

        /// <summary>
        /// Adds the product version to the title.
        /// </summary>
        public bool UseFullVersionTitle
        {
            get => _fullVersionTitle;
            set
            {
                _fullVersionTitle = value;
                UpdateTitle();
            }
        }

        /// <summary>
        /// Shown after the product name in the title, as "Product - context".
        /// </summary>
        public string CurrentContext
        {
            get => _currentContext;
            set
            {
                _currentContext = value;
                UpdateTitle();
            }
        }

        /// <summary>
        /// The product name of the entry assembly (QuanenoProductNameAttribute), with the build
        /// version when UseFullVersionTitle is set.
        /// </summary>
        protected virtual string GetTitle
        {
            get
            {
                var entry = System.Reflection.Assembly.GetEntryAssembly();
                var names = entry?.GetCustomAttributes(typeof(QuanenoProductNameAttribute), true);
                // A missing entry assembly, a missing attribute or an attribute of another type
                // all give an empty title.
                if (names == null || names.Length == 0 || !(names[0] is QuanenoProductNameAttribute name))
                {
                    return string.Empty;
                }
                var title = Helper.Replace(name.ProductName);
                var versions = entry.GetCustomAttributes(typeof(QuanenoProductVersionAttribute), true);
                // Only the first version attribute is used, and only its BuildVersion is appended,
                // after a space.
                if (_fullVersionTitle && versions.Length != 0 && versions[0] is QuanenoProductVersionAttribute version)
                {
                    title += " " + version.Version.BuildVersion;
                }
                return title;
            }
        }

        protected virtual void OnApplicationUnlock()
        {
        }

        protected virtual void OnQuanenoInternalEngineeringApplicationUnlock()
        {
        }

        protected virtual void OnUserEngineeringApplicationUnlock()
        {
        }

        /// <summary>
        /// Removes everything from the first " - " to the end, so message box captions show the
        /// title without the context. For example, "Tool - file.bin" becomes "Tool".
        /// </summary>
        private string AppTitle => Regex.Replace(Title ?? string.Empty, "( - .*)", string.Empty);

        private void UpdateTitle()
        {
            var title = GetTitle;
            // A context that is only whitespace counts as empty, but a non-empty context is
            // appended without trimming.
            Title = string.IsNullOrEmpty(_currentContext?.Trim()) ? title : title + " - " + _currentContext;
        }

        protected override void OnPreviewKeyDown(KeyEventArgs e)
        {
            // The engineering gesture is tried first. When an unlock method returns false, the key
            // goes on to the next check and then to the base handler.
            if (UnlockEnableKeys != null && UnlockEnableKeys.Matches(null, e) && QuanenoEngineeringUnlock())
            {
                e.Handled = true;
                return;
            }
            if (UserEngineeringUnlockEnableKeys != null && UserEngineeringUnlockEnableKeys.Matches(null, e) && UserEngineeringUnlock())
            {
                e.Handled = true;
                return;
            }
            base.OnPreviewKeyDown(e);
        }

        /// <summary>
        /// As MainFormBase: asks for the code unless the locker unlocked itself; true when the key
        /// press was used.
        /// </summary>
        private bool QuanenoEngineeringUnlock()
        {
            // The dialog appears only when the locker did not unlock itself, the gesture is
            // enabled, the locker is still locked and unlock keys are supported. Once the locker
            // reports Unlocked, this branch is skipped.
            if (!_macQuanenoEngineeringLockerUnlocked && UnlockEnable && !_quanenoEngineeringLocker.Unlocked && IsSupportQuanenoUnlockKey)
            {
                // A hidden Windows Forms form passes the caption to the dialog as its Owner. Both
                // forms are disposed when the dialog closes.
                using (var owner = new System.Windows.Forms.Form { Text = AppTitle })
                using (var form = new MainFormBase.UnlockForm { Owner = owner })
                {
                    if (form.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                    {
                        // A wrong code is shown through the ManualUnlockFail handler attached in
                        // the constructor. In every case the method returns true, so the key press
                        // is used up.
                        _quanenoEngineeringLocker.ManualUnlock(form.Code);
                        Unlocked = _quanenoEngineeringLocker.Unlocked;
                        if (Unlocked)
                        {
                            OnApplicationUnlock();
                            MessageBox.Show(this, GetMessage("QuanenoEngineeringUnlocked"), AppTitle, MessageBoxButton.OK, MessageBoxImage.Asterisk);
                        }
                    }
                }
                return true;
            }
            // In the self-unlocked case no dialog is shown, and
            // OnQuanenoInternalEngineeringApplicationUnlock is also called. This branch runs on
            // every press while the gesture is enabled, so the message repeats each time.
            if (_macQuanenoEngineeringLockerUnlocked && UnlockEnable)
            {
                Unlocked = true;
                OnApplicationUnlock();
                OnQuanenoInternalEngineeringApplicationUnlock();
                MessageBox.Show(this, GetMessage("QuanenoEngineeringUnlocked"), AppTitle, MessageBoxButton.OK, MessageBoxImage.Asterisk);
                return true;
            }
            return false;
        }

        /// <summary>
        /// As MainFormBase: the client "Quaneno" with the user engineering password, or a client of
        /// the embedded client list with its password, unlocks the user engineering locker.
        /// </summary>
        private bool UserEngineeringUnlock()
        {
            if (!_macUserEngineeringLockerUnlocked && UserEngineeringUnlockEnable && !_userEngineeringLocker.Unlocked)
            {
                using (var owner = new System.Windows.Forms.Form { Text = AppTitle })
                using (var form = new MainFormBase.LogoInUnlockForm { Owner = owner })
                {
                    if (form.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                    {
                        // ReadClients runs only on the first accepted dialog. The result is
                        // cached.
                        var users = _users ?? (_users = ReadClients());
                        // The comparison is an exact, case-sensitive string comparison for both
                        // the client name and the password.
                        var result = (form.Client == "Quaneno" && form.Password == UserEngineeringUnlockPassword)
                                     || (users.TryGetValue(form.Client, out var password) && password == form.Password);
                        if (result)
                        {
                            // Whichever client matched, the locker is unlocked with
                            // UserEngineeringUnlockPassword.
                            _userEngineeringLocker.ManualUnlock(UserEngineeringUnlockPassword);
                            UserEngineeringUnlocked = _userEngineeringLocker.Unlocked;
                            if (UserEngineeringUnlocked)
                            {
                                OnUserEngineeringApplicationUnlock();
                                MessageBox.Show(this, GetMessage("Unlocked"), AppTitle, MessageBoxButton.OK, MessageBoxImage.Asterisk);
                            }
                        }
                        else
                        {
                            // A key that never matches takes the locker's failure path, which
                            // shows the wrong client/password message.
                            _userEngineeringLocker.ManualUnlock(" " + UserEngineeringUnlockPassword + " ");
                        }
                    }
                }
                return true;
            }
            // As in the engineering unlock, this repeats the hook and the message on every press
            // once the locker has unlocked itself.
            if (_macUserEngineeringLockerUnlocked && UserEngineeringUnlockEnable)
            {
                UserEngineeringUnlocked = true;
                OnUserEngineeringApplicationUnlock();
                MessageBox.Show(this, GetMessage("Unlocked"), AppTitle, MessageBoxButton.OK, MessageBoxImage.Asterisk);
                return true;
            }
            return false;
        }

        /// <summary>
        /// The embedded client list (Client resource): User elements with name and password
        /// attributes under Client; the first entry of a name wins.
        /// </summary>
        private static Dictionary<string, string> ReadClients()
        {
            var users = new Dictionary<string, string>();
            // Without a "Client" string resource this is null, and an empty list is returned.
            var text = Quaneno.Gui.Properties.Resources.ResourceManager.GetObject("Client") as string;
            if (string.IsNullOrEmpty(text))
            {
                return users;
            }
            var doc = new XmlDocument();
            doc.Load(new MemoryStream(Encoding.UTF8.GetBytes(text)));
            // Binds the prefix x to the root element's namespace, because an XPath name without a
            // prefix matches only elements in no namespace.
            var nsmgr = new XmlNamespaceManager(doc.NameTable);
            if (doc.DocumentElement != null)
                nsmgr.AddNamespace("x", doc.DocumentElement.NamespaceURI);
            // Finds User elements that are children of a Client element at any depth.
            foreach (XmlNode item in doc.SelectNodes("//x:Client/x:User", nsmgr))
            {
                var name = item.Attributes?["name"]?.Value;
                var password = item.Attributes?["password"];
                // Skips entries without a name or a password attribute, and any later entry whose
                // name is already listed. An empty password value is kept.
                if (!string.IsNullOrEmpty(name) && password != null && !users.ContainsKey(name))
                {
                    users.Add(name, password.Value);
                }
            }
            return users;
        }

        private string GetMessage(string key)
        {
            // The messages are reloaded only when the LCID of the thread culture differs from the
            // one already loaded.
            if (_messagesCollection.CultureInfo == null || _messagesCollection.CultureInfo.LCID != Thread.CurrentThread.CurrentCulture.LCID)
            {
                _messagesCollection.ChangeCulture(Thread.CurrentThread.CurrentCulture);
            }
            // An unknown key is returned as the message text itself.
            return _messagesCollection.Items.TryGetValue(key, out var message) ? message : key;
        }

        private void OnDispatcherUnhandledException(object sender, DispatcherUnhandledExceptionEventArgs e)
        {
            // When this is off, the handler leaves the event unhandled and WPF's own handling
            // follows.
            if (!ShowErrorMessages)
            {
                return;
            }
            // Detached first, so a further error while the message box is open does not run this
            // handler again.
            Dispatcher.UnhandledException -= OnDispatcherUnhandledException;
            MessageBox.Show("Program Error, closing now.\nSorry for inconvenient.\n\n" + e.Exception.Message + "\n" + e.Exception.StackTrace,
                "Application Exception", MessageBoxButton.OK, MessageBoxImage.Hand);
            // Temporary files are cleaned up before Environment.Exit ends the process with exit
            // code 0.
            Quaneno.Util.TempFileManager.Cleanup();
            Environment.Exit(0);
        }
    }
}
