/*
 * Provides a base main window that installs process-wide exit and exception handlers, keeps the
 * window title in step with product attributes and a context string, and offers two hidden
 * key-chord unlock paths. The static constructor routes application exit, UI-thread exceptions and
 * domain exceptions into one static exit event. Each constructed form subscribes to that event, so
 * on exit its registered disposables are disposed, temp files are cleaned up and the subclass hook
 * runs. Each instance owns two Locker objects that are checked at construction. ProcessCmdKey
 * opens UnlockForm or LogoInUnlockForm when the matching chord is pressed and passes the result to
 * the locker. Both dialogs share BaseForm, which loads localized labels and messages.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows.Forms;
using System.Windows.Input;
using System.Xml;
using Quaneno.Core;
using Quaneno.Globalization;
using Quaneno.Properties;
using Quaneno.Security;
using Quaneno.Util;

using Binding = System.Windows.Data.Binding;
using Button = System.Windows.Forms.Button;
using CommandManager = System.Windows.Input.CommandManager;
using Label = System.Windows.Forms.Label;
using TextBlock = System.Windows.Controls.TextBlock;
using TextBox = System.Windows.Forms.TextBox;
using XmlDataProvider = System.Windows.Data.XmlDataProvider;
using XmlDocument = System.Xml.XmlDocument;
using XmlNamespaceManager = System.Xml.XmlNamespaceManager;
using XmlNode = System.Xml.XmlNode;
using XmlNodeList = System.Xml.XmlNodeList;

namespace Quaneno.Gui {
	public class MainFormBase : Form {
		/// <summary>
		/// Runs once, before the class is first used. SetUnhandledExceptionMode throws if a window
		/// has already been created, so its exception is swallowed. The three handlers are attached
		/// in either case.
		/// </summary>
		static MainFormBase() {
			try {
				Application.SetUnhandledExceptionMode(UnhandledExceptionMode.CatchException);
			}
			catch(Exception ex) {
				// ignored
			}
			Application.ApplicationExit += onApplicationExit;
			Application.ThreadException += onApplicationException;
			AppDomain.CurrentDomain.UnhandledException += CurrentDomain_UnhandledException;
		}

		/// <summary>
		/// Static multicast event that every instance joins in its constructor. It is raised by the
		/// static exit and exception handlers, so a single exit reaches every subscribed form.
		/// </summary>
		private static event ApplicationExitHandler applicationExit;

		/// <summary>
		/// Objects disposed on application exit, in the order they were registered. Subclasses fill
		/// this through AddDisposable and RemoveDisposable.
		/// </summary>
		private readonly List<IDisposable> disposables = new List<IDisposable>();

		private readonly Locker _ralneTroLocker;

		/// <summary>
		/// Set from the locker's Unlock event handler. Once true, the chord skips the code dialog
		/// and takes the direct unlock branch in ProcessCmdKey.
		/// </summary>
		private bool _macRalneTroLockerUnlocked = false;

		private string unlockRalneTroPassword = string.Empty;

		private readonly Locker _userEngineeringLocker;

		private bool _macUserEngineeringLockerUnlocked = false;

		private string unlockUserEngineeringPassword = string.Empty;

		/// <summary>
		/// Map from client name to password. It is built lazily from the XML in the Client resource
		/// on the first failed fixed-client check, then reused for the life of the form.
		/// </summary>
		private Dictionary<string, string> Users;

		/// <summary>
		/// Message table per culture name, reloaded by GetMessage whenever the thread culture
		/// changes.
		/// </summary>
		private readonly MessageCollection _messagesCollection = new MessageCollection(new Dictionary<string, string> {
																															  {"en-US", Quaneno.Properties.Resources.Quaneno_Core_Ui_Message_en_US},
																															  {"zh-TW", Quaneno.Properties.Resources.Quaneno_Core_Ui_Message_zh_TW},
																															  {"zh-CN", Quaneno.Properties.Resources.Quaneno_Core_Ui_Message_zh_CN}
																														  });

		/// <summary>
		/// The getter is private, so only this class reads the title. Subclasses may set it, but
		/// loadMainFormInformation overwrites it every time it runs.
		/// </summary>
		protected string AppTitle {
			private get;
			set;
		} = string.Empty;

		internal ResourceModeHelper Helper { get; } = new ResourceModeHelper();

		/// <summary>
		/// Compared with the whole keyData value in ProcessCmdKey, so the modifiers must match
		/// exactly: Ctrl+Shift+Alt+Y and no other keys.
		/// </summary>
		public Keys UnlockEnableKeys { get; set; } = Keys.Y | Keys.Shift | Keys.Control | Keys.Alt;

		public Keys UserEngineeringUnlockEnableKeys { get; set; } = Keys.M | Keys.Shift | Keys.Control | Keys.Alt;

		protected virtual void OnApplicationExit() { }

		protected virtual void OnApplicationUnlock() { }

		protected virtual void OnQuanenoInternalEngineeringApplicationUnlock() { }

		protected virtual void OnUserEngineeringApplicationUnlock() { }

		protected bool Unlocked { get; private set; }

		protected bool UserEngineeringUnlocked { get; private set; }

		public bool UnlockEnable { get; set; }

		public bool UserEngineeringUnlockEnable { get; set; }

		/// <summary>
		/// The setter also pushes the value into the locker as its UnlockKey, which keeps the
		/// property and the locker in step.
		/// </summary>
		public string UnlockPassword {
			get => unlockRalneTroPassword;
			set {
				unlockRalneTroPassword = value;
				_ralneTroLocker.UnlockKey = value;
			}
		}

		public string UserEngineeringUnlockPassword {
			get => unlockUserEngineeringPassword;
			set {
				unlockUserEngineeringPassword = value;
				_userEngineeringLocker.UnlockKey = value;
			}
		}

		private bool _isSupportQuanenoUnlockKey = true;

		/// <summary>
		/// The setter also copies the flag into the locker, and ProcessCmdKey checks it before
		/// showing the code dialog.
		/// </summary>
		public bool IsSupportQuanenoUnlockKey {
			get => _isSupportQuanenoUnlockKey;
			set {
				_isSupportQuanenoUnlockKey = value;
				_ralneTroLocker.IsSupportUnlockKey = value;
			}
		}

		/// <summary>
		/// Handlers are attached before Check is called, so any Unlock or ManualUnlockFail event
		/// raised during Check is observed. The title is computed last because it needs the product
		/// attributes of the entry assembly.
		/// </summary>
		protected MainFormBase() {
			applicationExit += MainFormBase_applicationExit;

			_ralneTroLocker = new Locker();
			_ralneTroLocker.Unlock += office => {
				_macRalneTroLockerUnlocked = true;
			};
			_ralneTroLocker.ManualUnlockFail += office => {
				// Suppresses the error box while the code-dialog path is disabled.
				if(!UnlockEnable) {
					return;
				}
				MessageBox.Show(this, GetMessage("CodeIncorrect"), GetAppTitle(Text), MessageBoxButtons.OK, MessageBoxIcon.Error);
			};
			_ralneTroLocker.Check();

			_userEngineeringLocker = new Locker();
			_userEngineeringLocker.Unlock += office => {
				_macUserEngineeringLockerUnlocked = true;
			};
			_userEngineeringLocker.ManualUnlockFail += office => {
				if(!UserEngineeringUnlockEnable) {
					return;
				}
				MessageBox.Show(this, GetMessage("ClientPasswordIncorrect"), GetAppTitle(Text), MessageBoxButtons.OK, MessageBoxIcon.Error);
			};
			_userEngineeringLocker.Check();

			loadMainFormInformation();
			updateTitle();
		}

		/// <summary>
		/// Handles exceptions on any thread. It unsubscribes first so that a second exception does
		/// not show another box. It then shows the message and stack trace, raises the shared exit
		/// event for cleanup, and ends the process with exit code 0.
		/// </summary>
		private static void CurrentDomain_UnhandledException(object sender, UnhandledExceptionEventArgs e) {
			AppDomain.CurrentDomain.UnhandledException -= CurrentDomain_UnhandledException;
			var ex = e.ExceptionObject as Exception;
			MessageBox.Show(null, $"{"Program Error, closing now.\nSorry for inconvenient."}\n\n{ex.Message}\n{ex.StackTrace}", "Application Exception", MessageBoxButtons.OK, MessageBoxIcon.Error);
			applicationExit();
			Environment.Exit(0);
		}

		/// <summary>
		/// Unsubscribes before raising the shared event, so cleanup runs only once per exit.
		/// </summary>
		private static void onApplicationExit(object sender, EventArgs arg) {
			Application.ApplicationExit -= onApplicationExit;
			applicationExit();
		}

		/// <summary>
		/// UI-thread exceptions reach this handler because of CatchException mode. It follows the
		/// same sequence as the domain handler: unsubscribe, report, clean up, exit.
		/// </summary>
		private static void onApplicationException(object sender, ThreadExceptionEventArgs arg) {
			Application.ThreadException -= onApplicationException;
			var ex = arg.Exception;
			MessageBox.Show(null, $"{"Program Error, closing now.\nSorry for inconvenient."}\n\n{ex.Message}\n{ex.StackTrace}", "Application Exception", MessageBoxButtons.OK, MessageBoxIcon.Error);
			applicationExit();
			Environment.Exit(0);
		}

		/// <summary>
		/// Runs once for each subscribed instance. A failed Dispose is swallowed per item so the
		/// remaining items still run. The outer catch keeps a failure in Cleanup or the subclass
		/// hook from escaping into the exit path.
		/// </summary>
		private void MainFormBase_applicationExit() {
			try {
				foreach(var disposable in disposables) {
					try {
						disposable.Dispose();
					}
					catch(Exception ex) {
						// ignored
					}
				}
				TempFileManager.Cleanup();
				OnApplicationExit();
			}
			catch(Exception ex) {
				// ignored
			}
		}

		/// <summary>
		/// List.Add accepts duplicates, so an object registered twice is disposed twice.
		/// </summary>
		protected void AddDisposable(IDisposable disposable) {
			disposables.Add(disposable);
		}

		/// <summary>
		/// Removes only the first matching entry and does nothing if the object is not in the list.
		/// </summary>
		protected void RemoveDisposable(IDisposable disposable) {
			disposables.Remove(disposable);
		}

		/// <summary>
		/// Intercepts the two unlock chords before normal key handling. For each chord there are
		/// three outcomes. If it is not yet unlocked and is enabled, a dialog is shown. If the
		/// locker has already flagged it and it is enabled, it unlocks directly. Otherwise the key
		/// goes to the base. Returning true marks the key as consumed.
		/// </summary>
		protected override bool ProcessCmdKey(ref Message msg, Keys keyData) {
			if(keyData == UnlockEnableKeys) {
				// The dialog appears only when four things hold: no Unlock event has set the flag,
				// the locker is not unlocked, the feature is enabled, and the key is supported.
				if(!_macRalneTroLockerUnlocked && UnlockEnable && !_ralneTroLocker.Unlocked && IsSupportQuanenoUnlockKey) {
					var unlockForm = new UnlockForm {
														Owner = this,
														Icon = Icon
													};

					if(unlockForm.ShowDialog(this) == DialogResult.OK) {
						var manualUnlockCode = unlockForm.Code;
						// The locker decides whether the code is accepted. Unlocked is read back
						// from the locker rather than assumed, and the callback and message follow
						// only on success.
						_ralneTroLocker.ManualUnlock(manualUnlockCode);

						Unlocked = _ralneTroLocker.Unlocked;
						if(Unlocked) {
							OnApplicationUnlock();
							MessageBox.Show(GetMessage("RalneTroUnlocked"), GetAppTitle(Text), MessageBoxButtons.OK, MessageBoxIcon.Information);
						}
					}

					// The chord is consumed even when the dialog is cancelled or the code is
					// rejected.
					return true;
				}
				// Only this pre-unlocked path also calls
				// OnQuanenoInternalEngineeringApplicationUnlock. Each press repeats the callbacks
				// and the message.
				if(_macRalneTroLockerUnlocked && UnlockEnable) {
					Unlocked = true;
					OnApplicationUnlock();
					OnQuanenoInternalEngineeringApplicationUnlock();
					MessageBox.Show(GetMessage("RalneTroUnlocked"), GetAppTitle(Text), MessageBoxButtons.OK, MessageBoxIcon.Information);

					return true;
				}
				// When unlocking is disabled, or was already done through the dialog, the chord
				// passes on as an ordinary key.
				return base.ProcessCmdKey(ref msg, keyData);
			}
			if(keyData == UserEngineeringUnlockEnableKeys) {
				// Mirrors the first chord, except that it has no IsSupport switch.
				if(!_macUserEngineeringLockerUnlocked && UserEngineeringUnlockEnable && !_userEngineeringLocker.Unlocked) {
					var logoInUnlockForm = new LogoInUnlockForm {
																	Owner = this,
																	Icon = Icon
																};
					if(logoInUnlockForm.ShowDialog(this) == DialogResult.OK) {
						var client = logoInUnlockForm.Client;
						var password = logoInUnlockForm.Password;
						// The check first accepts a fixed client name paired with
						// UserEngineeringUnlockPassword. The resource user list is consulted only
						// if that pair does not match.
						var b = client == "Quaneno" && password == UserEngineeringUnlockPassword;
						if(!b) {
							if(Users == null) {
								Users = new Dictionary<string, string>();
								// The resource string is encoded as UTF-8 so XmlDocument can load
								// it from a stream. A null XmlResolver stops external resources
								// from being resolved.
								using(var ms = new MemoryStream(Encoding.UTF8.GetBytes(Quaneno.Properties.Resources.ResourceManager.GetObject("Client") as string))) {
									var doc = new XmlDocument { XmlResolver = null };
									doc.Load(ms);
									var nmgr = new XmlNamespaceManager(doc.NameTable);
									if(doc.DocumentElement != null) {
										// Binds the x prefix to the root element's namespace URI
										// so the XPath matches Client/User elements in that
										// namespace.
										nmgr.AddNamespace("x", doc.DocumentElement.NamespaceURI);
									}
									var nodes = doc.SelectNodes("//x:Client/x:User", nmgr);
									if(nodes != null) {
										foreach(XmlNode node in nodes) {
											if(node.Attributes != null) {
												var nameAttr = node.Attributes["name"];
												var passwordAttr = node.Attributes["password"];
												// Users with a missing or empty name, or with no
												// password attribute, are skipped. For a duplicate
												// name the first entry wins. An empty password value
												// is stored, but the dialog never returns OK with an
												// empty password.
												if(nameAttr != null && !string.IsNullOrEmpty(nameAttr.Value) && passwordAttr != null && !Users.ContainsKey(nameAttr.Value)) {
													Users.Add(nameAttr.Value, passwordAttr.Value);
												}
											}
										}
									}
								}
							}

							// For example, a User element with name a and password b accepts
							// client a with password b, and nothing else.
							if(Users.ContainsKey(client) && Users[client] == password) {
								b = true;
							}
						}
						if(b) {
							// On a match, the locker receives its own configured key, not the
							// typed password. The locker still decides the final state, which is
							// read back into UserEngineeringUnlocked.
							_userEngineeringLocker.ManualUnlock(UserEngineeringUnlockPassword);

							UserEngineeringUnlocked = _userEngineeringLocker.Unlocked;
							if(UserEngineeringUnlocked) {
								OnUserEngineeringApplicationUnlock();
								MessageBox.Show(GetMessage("Unlocked"), GetAppTitle(Text), MessageBoxButtons.OK, MessageBoxIcon.Information);
							}
						}
						else {
							_userEngineeringLocker.ManualUnlock($" {UserEngineeringUnlockPassword} "); // padded so the unlock fails and the failure message is shown
						}
					}

					return true;
				}
				// Works like the first chord's pre-unlocked branch but without the
				// internal-engineering callback. It repeats the callback and message on every
				// press.
				if(_macUserEngineeringLockerUnlocked && UserEngineeringUnlockEnable) {
					UserEngineeringUnlocked = true;
					OnUserEngineeringApplicationUnlock();
					MessageBox.Show(this, GetMessage("Unlocked"), GetAppTitle(Text), MessageBoxButtons.OK, MessageBoxIcon.Information);

					return true;
				}
				return base.ProcessCmdKey(ref msg, keyData);
			}
			return base.ProcessCmdKey(ref msg, keyData);
		}

		/// <summary>
		/// Reloads the table whenever the thread culture's LCID differs from the loaded one, so a
		/// culture switch at runtime takes effect on the next lookup. An unknown key returns the
		/// key itself, or an empty string when isEmpty is true. A known entry is used as a format
		/// string with args. For example, GetMessage("CodeIncorrect") with no such entry returns
		/// "CodeIncorrect".
		/// </summary>
		private string GetMessage(string value, bool isEmpty = false, params object[] args) {
			if(_messagesCollection.CultureInfo == null || _messagesCollection.CultureInfo.LCID != Thread.CurrentThread.CurrentCulture.LCID) {
				_messagesCollection.ChangeCulture(Thread.CurrentThread.CurrentCulture);
			}
			if(!_messagesCollection.Items.ContainsKey(Convert.ToString(value))) {
				return isEmpty ? string.Empty : Convert.ToString(value);
			}
			return string.Format(_messagesCollection.Items[Convert.ToString(value)], args);
		}

		/// <summary>
		/// Write-only switch. Setting it recomputes AppTitle and the window Text at once.
		/// </summary>
		protected virtual bool UseFullVersionTitle {
			set {
				fullVersionTitle = value;
				loadMainFormInformation();
				updateTitle();
			}
		}

		private bool fullVersionTitle;

		private void loadMainFormInformation() {
			if(Process.GetCurrentProcess().ProcessName == "devenv") {
				return;
			}
			string productName = "";
			ProductVersion version = null;
			var atts = System.Reflection.Assembly.GetEntryAssembly().GetCustomAttributes(typeof(QuanenoProductNameAttribute), true);
			if(atts == null || atts.Length == 0) {
				throw new ArgumentException("Quaneno.Gui.MainFormBase: QuanenoProductNameAttribute not set!");
			}
			if(atts[0] != null) {
				var att = atts[0] as QuanenoProductNameAttribute;
				productName = Helper.Replace(att.ProductName);
			}

			atts = System.Reflection.Assembly.GetEntryAssembly().GetCustomAttributes(typeof(QuanenoProductVersionAttribute), true);
			if(atts == null || atts.Length == 0) {
				throw new ArgumentException("Quaneno.Gui.MainFormBase: QuanenoProductVersionAttribute not set!");
			}
			if(atts[0] != null) {
				var att = atts[0] as QuanenoProductVersionAttribute;
				version = att.Version;
			}

			atts = System.Reflection.Assembly.GetEntryAssembly().GetCustomAttributes(typeof(QuanenoCopyrightAttribute), true);
			if(atts == null || atts.Length == 0) {
				throw new ArgumentException("Quaneno.Gui.MainFormBase: QuanenoCopyrightAttribute not set!");
			}

			// For example, with product name App and fullVersionTitle true, the title is "App"
			// followed by a space and version.BuildVersion. With fullVersionTitle false it is just
			// "App".
			AppTitle = fullVersionTitle ? $"{productName} {version.BuildVersion}" : productName;
		}

		/// <summary>
		/// A context that is null, empty or only whitespace leaves the bare title. Otherwise the
		/// context is appended after " - ", so AppTitle App with context Job1 gives "App - Job1".
		/// </summary>
		private void updateTitle() {
			Text = string.IsNullOrEmpty(currentContext?.Trim())
					   ? AppTitle
					   : $"{AppTitle} - {currentContext}";
		}

		/// <summary>
		/// Removes everything from the first " - " onward, undoing updateTitle's suffix so dialogs
		/// show only the product title: "App - Job1" becomes "App". A product name that itself
		/// contains " - " is also cut at that point.
		/// </summary>
		internal static string GetAppTitle(string title) {
			return Regex.Replace(title, @"( - .*)", string.Empty);
		}

		private string currentContext = string.Empty;

		public string CurrentContext {
			get => currentContext;
			set {
				currentContext = value;
				updateTitle();
			}
		}

		/// <summary>
		/// Modal dialog that collects a client name and a password. The text boxes write Client and
		/// Password on every keystroke. Labels, buttons and the caption take their localized text
		/// from hidden WPF TextBlocks stored in Tag and bound to LangProvider.
		/// </summary>
		internal class LogoInUnlockForm : BaseForm<LogoInUnlockForm> {
			public string Client { get; set; } = string.Empty;

			public string Password { get; set; } = string.Empty;

			private class ConfirmCommand : AbstractCommands {
				/// <summary>
				/// Each click shows at most one message: client missing first, then password
				/// missing. DialogResult is set to OK only when both fields are non-empty, so the
				/// caller never receives an empty client or password.
				/// </summary>
				public override void Execute(object parameter) {
					if(string.IsNullOrEmpty(Form.Client)) {
						MessageBox.Show(Form, Form.MessagesCollection.Items["ClientEmpty"], MainFormBase.GetAppTitle(Form.Owner.Text), MessageBoxButtons.OK, MessageBoxIcon.Error);
					}
					if(!string.IsNullOrEmpty(Form.Client) && string.IsNullOrEmpty(Form.Password)) {
						MessageBox.Show(Form, Form.MessagesCollection.Items["PasswordEmpty"], MainFormBase.GetAppTitle(Form.Owner.Text), MessageBoxButtons.OK, MessageBoxIcon.Error);
					}
					if(!string.IsNullOrEmpty(Form.Client) && !string.IsNullOrEmpty(Form.Password)) {
						Form.DialogResult = DialogResult.OK;
						Form.Close();
					}
				}
			}

			internal LogoInUnlockForm() {
				this.Height = 130;
				this.Width = 310;
				var header = new TextBlock();
				header.SetBinding(TextBlock.TextProperty, new Binding {
																		  Source = LangProvider, XPath = "UnlockTitle"
																	  });
				// The header TextBlock is stored in Tag so the form's Text binding can read its
				// localized Text property.
				Tag = header;
				DataBindings.Add("Text", Tag, "Text", true);

				var tb = new TextBlock();
				tb.SetBinding(TextBlock.TextProperty, new Binding {
																	  Source = LangProvider, XPath = "Client"
																  });
				var lbl = new Label {
										Font = new Font("Arial", 9F, FontStyle.Bold),
										ForeColor = Color.Navy,
										AutoSize = true,
										Tag = tb,
										Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right))),
										Location = new Point(10, 20),
									};
				lbl.DataBindings.Add("Text", lbl.Tag, "Text", true);
				Controls.Add(lbl);

				tb = new TextBlock();
				tb.SetBinding(TextBlock.TextProperty, new Binding {
																	  Source = LangProvider, XPath = "Password"
																  });
				var lbl2 = new Label {
										 Font = new Font("Arial", 9F, FontStyle.Bold),
										 ForeColor = Color.Navy,
										 AutoSize = true,
										 Tag = tb,
										 Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right))),
										 Location = new Point(10, 54)
									 };
				lbl2.DataBindings.Add("Text", lbl2.Tag, "Text", true);
				Controls.Add(lbl2);

				var txt1 = new TextBox {
										   Font = new Font("Arial", 9F, FontStyle.Bold),
										   Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right))),
										   Location = new Point(92, 14),
										   Size = new Size(90, 28)
									   };
				txt1.DataBindings.Add("Text", this, "Client", true, DataSourceUpdateMode.OnPropertyChanged);
				Controls.Add(txt1);

				var txt2 = new TextBox {
										   Font = new Font("Arial", 9F, FontStyle.Bold),
										   Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right))),
										   Location = new Point(92, 52),
										   Size = new Size(90, 28)
									   };
				txt2.DataBindings.Add("Text", this, "Password", true, DataSourceUpdateMode.OnPropertyChanged);
				Controls.Add(txt2);

				tb = new TextBlock();
				tb.SetBinding(TextBlock.TextProperty, new Binding {
																	  Source = LangProvider, XPath = "OK"
																  });
				var btnOk = new Button {
										   Font = new Font("Arial", 9F, FontStyle.Bold),
										   ForeColor = Color.Navy,
										   Tag = tb,
										   Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right))),
										   Location = new Point(206, 12),
										   Size = new Size(69, 25)
									   };
				btnOk.DataBindings.Add("Text", btnOk.Tag, "Text", true);
				// A new command is created for each click. CanExecute captures this form as the
				// command's Form before Execute uses it.
				btnOk.Click += delegate (object sender, EventArgs args) {
								   var okCommands = new ConfirmCommand();
								   if(okCommands.CanExecute(this)) {
									   okCommands.Execute(this);
								   }
							   };
				Controls.Add(btnOk);

				tb = new TextBlock();
				tb.SetBinding(TextBlock.TextProperty, new Binding {
																	  Source = LangProvider, XPath = "Cancel"
																  });
				var btnCancel = new Button {
											   Font = new Font("Arial", 9F, FontStyle.Bold),
											   ForeColor = Color.Navy,
											   Tag = tb,
											   Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right))),
											   Location = new Point(206, 49),
											   Size = new Size(69, 25)
										   };
				btnCancel.Click += delegate (object sender, EventArgs args) {
									   var cancelCommands = new CancelCommand();
									   if(cancelCommands.CanExecute(this)) {
										   cancelCommands.Execute(this);
									   }
								   };
				btnCancel.DataBindings.Add("Text", btnCancel.Tag, "Text", true);
				Controls.Add(btnCancel);

				// Enter clicks OK and Escape clicks Cancel, so the keyboard follows the same
				// command path as the mouse.
				AcceptButton = btnOk;
				CancelButton = btnCancel;
			}
		}

		/// <summary>
		/// Single-field version of the same dialog, used to enter the unlock code that
		/// ProcessCmdKey hands to the locker.
		/// </summary>
		internal class UnlockForm : BaseForm<UnlockForm> {
			public string Code { get; set; } = string.Empty;

			private class ConfirmCommand : AbstractCommands {
				public override void Execute(object parameter) {
					// An empty code shows the CodeEmpty message and keeps the dialog open.
					if(string.IsNullOrEmpty(Form.Code)) {
						MessageBox.Show(Form, Form.MessagesCollection.Items["CodeEmpty"], MainFormBase.GetAppTitle(Form.Owner.Text), MessageBoxButtons.OK, MessageBoxIcon.Error);
					}
					if(!string.IsNullOrEmpty(Form.Code)) {
						Form.DialogResult = DialogResult.OK;
						Form.Close();
					}
				}
			}

			internal UnlockForm() {
				this.Height = 72;
				this.Width = 361;
				var header = new TextBlock();
				header.SetBinding(TextBlock.TextProperty, new Binding {
																		  Source = LangProvider, XPath = "UnlockTitle"
																	  });
				Tag = header;
				DataBindings.Add("Text", Tag, "Text", true);

				var tb = new TextBlock();
				tb.SetBinding(TextBlock.TextProperty, new Binding {
																	  Source = LangProvider, XPath = "Code"
																  });
				var lbl = new Label {
										Font = new Font("Arial", 9F, FontStyle.Bold),
										ForeColor = Color.Maroon,
										AutoSize = true,
										Tag = tb,
										Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right))),
										Location = new Point(12, 9),
									};
				lbl.DataBindings.Add("Text", lbl.Tag, "Text", true);
				Controls.Add(lbl);

				var txt = new TextBox {
										  Font = new Font("Arial", 9F, FontStyle.Bold),
										  Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right))),
										  Location = new Point(62, 6),
									  };
				txt.DataBindings.Add("Text", this, "Code", true, DataSourceUpdateMode.OnPropertyChanged);
				Controls.Add(txt);

				tb = new TextBlock();
				tb.SetBinding(TextBlock.TextProperty, new Binding {
																	  Source = LangProvider, XPath = "OK"
																  });
				var btnOk = new Button {
										   Font = new Font("Arial", 9F, FontStyle.Bold),
										   ForeColor = Color.Maroon,
										   Tag = tb,
										   Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right))),
										   Location = new Point(176, 5),
									   };
				btnOk.DataBindings.Add("Text", btnOk.Tag, "Text", true);
				btnOk.Click += delegate (object sender, EventArgs args) {
								   var okCommands = new ConfirmCommand();
								   if(okCommands.CanExecute(this)) {
									   okCommands.Execute(this);
								   }
							   };
				Controls.Add(btnOk);

				tb = new TextBlock();
				tb.SetBinding(TextBlock.TextProperty, new Binding {
																	  Source = LangProvider, XPath = "Cancel"
																  });
				var btnCancel = new Button {
											   Font = new Font("Arial", 9F, FontStyle.Bold),
											   ForeColor = Color.Maroon,
											   Tag = tb,
											   Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right))),
											   Location = new Point(262, 5),
										   };
				btnCancel.Click += delegate (object sender, EventArgs args) {
									   var cancelCommands = new CancelCommand();
									   if(cancelCommands.CanExecute(this)) {
										   cancelCommands.Execute(this);
									   }
								   };
				btnCancel.DataBindings.Add("Text", btnCancel.Tag, "Text", true);
				Controls.Add(btnCancel);

				AcceptButton = btnOk;
				CancelButton = btnCancel;
			}
		}

		/// <summary>
		/// Shared setup for the unlock dialogs. Each dialog is fixed-size, centered on its parent
		/// and hidden from the taskbar. Its LangProvider is rooted at LangSettings and filled by
		/// CulturesHelper. Its message table is loaded once for the thread culture at construction,
		/// unlike GetMessage, which rechecks the culture on every call.
		/// </summary>
		internal abstract class BaseForm<T> : Form where T : Form {
			protected XmlDataProvider LangProvider {
				get;
			}

			protected MessageCollection MessagesCollection { get; } = new MessageCollection(new Dictionary<string, string> {
																															   {"en-US", Quaneno.Properties.Resources.Quaneno_Core_Ui_Message_en_US},
																															   {"zh-TW", Quaneno.Properties.Resources.Quaneno_Core_Ui_Message_zh_TW},
																															   {"zh-CN", Quaneno.Properties.Resources.Quaneno_Core_Ui_Message_zh_CN}
																														   });
			protected BaseForm() {
				AutoScaleMode = AutoScaleMode.Dpi;
				Font = new Font("Arial", 9F);
				AutoScaleMode = AutoScaleMode.Font;
				FormBorderStyle = FormBorderStyle.FixedSingle;
				MaximizeBox = false;
				MinimizeBox = false;
				StartPosition = FormStartPosition.CenterParent;
				ShowInTaskbar = false;

				// Derived constructors run after this one, so the provider already exists when
				// their bindings use it as Source.
				LangProvider = new XmlDataProvider {
													   XPath = "LangSettings"
												   };

				var cultures = new CulturesHelper(new Dictionary<string, string> {
																					 {"en-US", Quaneno.Properties.Resources.Quaneno_Core_Ui_Language_en_US},
																					 {"zh-CN", Quaneno.Properties.Resources.Quaneno_Core_Ui_Language_zh_CN},
																					 {"zh-TW", Quaneno.Properties.Resources.Quaneno_Core_Ui_Language_zh_TW},
																				 }, LangProvider);
				cultures.ChangeCulture(null);
				MessagesCollection.ChangeCulture(Thread.CurrentThread.CurrentCulture);
			}

			/// <summary>
			/// Adapts the WPF ICommand interface for use from WinForms click handlers. The form is
			/// captured on the first CanExecute call and kept, so later calls ignore their
			/// parameter. CanExecuteChanged is forwarded to CommandManager.RequerySuggested.
			/// </summary>
			internal abstract class AbstractCommands : ICommand {
				public abstract void Execute(object parameter);

				protected T Form { get; private set; }

				/// <summary>
				/// Returns false when the parameter is not a T. The click handlers call Execute
				/// only after a true result, so Form is set whenever Execute runs.
				/// </summary>
				public bool CanExecute(object parameter) {
					if(Form == null) {
						Form = parameter as T;
					}
					return Form != null;
				}

				public event EventHandler CanExecuteChanged {
					add => CommandManager.RequerySuggested += value;
					remove => CommandManager.RequerySuggested -= value;
				}
			}

			/// <summary>
			/// Closes the dialog without setting DialogResult. A modal form closed this way returns
			/// Cancel from ShowDialog, so ProcessCmdKey does nothing further.
			/// </summary>
			internal class CancelCommand : AbstractCommands {
				public override void Execute(object parameter) {
					Form.Close();
				}
			}
		}

		/// <summary>
		/// Parameterless signature used by the shared static exit event.
		/// </summary>
		private delegate void ApplicationExitHandler();
	}
}
