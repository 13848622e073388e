/*
 * Loads per-culture XML text resources and applies the selected culture in one of three ways: to a
 * WPF XmlDataProvider, to a flat key-to-text dictionary, or to the names of a WinForms control
 * tree. A separate class holds XML-defined rewrite rules that map strings to other strings and
 * back. Each of the three culture classes requires a non-empty en-US entry at construction and
 * replaces any other empty entry with an empty LangSettings document. Each then picks a starting
 * culture. The public ChangeCulture of each falls back to en-US when the requested name is not a
 * key or when loading it fails.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Globalization;
using System.Threading;
using System.Windows.Data;
using Quaneno.Windows;
using System.ComponentModel;
using System.Windows.Forms;
using System.IO;
using System.Security.Authentication.ExtendedProtection;
using System.Reflection.Emit;
using System.Xml;

namespace Quaneno.Globalization
{
	/// <summary>
	/// Switching culture replaces LanguageProvider.Document with the chosen culture's XML and
	/// refreshes the provider, so bindings that read from it show the new text.
	/// </summary>
	public class CulturesHelper
	{
		public XmlDataProvider LanguageProvider
		{
			get;
			set;
		}

		/// <summary>
		/// Keyed by culture name such as "en-US"; after construction no value is empty, because
		/// empty ones are replaced with a rootable placeholder document.
		/// </summary>
		private readonly Dictionary<string, String> _languageResources;
		/// <summary>
		/// A new list is built on every read, so callers get a snapshot of the keys.
		/// </summary>
		public List<string> SupportedCultures => _languageResources.Select(languageResource => languageResource.Key).ToList();

		public CultureInfo CultureInfo { get; private set; }

		public CulturesHelper(IDictionary<string, String> languageResources, XmlDataProvider xmlDataProvider)
		{
			if (xmlDataProvider == null)
			{
				throw new ArgumentNullException("xmlDataProvider", "不可以是 null.");
			}
			if (languageResources == null)
			{
				throw new ArgumentNullException("languageResources", "不可以是 null.");
			}

			// en-US is the fallback target of every ChangeCulture call, so the constructor refuses
			// input where that fallback could not exist or could not load.
			if (!languageResources.ContainsKey(@"en-US"))
			{
				throw new ArgumentException("沒有 en-US 語系支援檔案", "languageResources");
			}
			else if (String.IsNullOrEmpty(languageResources[@"en-US"]))
			{
				throw new ArgumentException("沒有 en-US 語系支援檔案內容", "languageResources");
			}

			LanguageProvider = xmlDataProvider;

			CultureInfo = null;
			_languageResources = new Dictionary<string, string>();
			foreach (KeyValuePair<string, String> languageResource in languageResources)
			{
				var languageResourceValue = languageResource.Value;
				if (String.IsNullOrEmpty(languageResourceValue))
				{
					// The placeholder parses to a root with no children, so that culture loads
					// successfully but supplies no text.
					languageResourceValue = "<?xml version=\"1.0\" encoding=\"utf-8\"?><LangSettings />";
				}
				_languageResources.Add(languageResource.Key, languageResourceValue);
			}

			// Starts in the current thread's culture, or in en-US when that culture has no entry.
			ChangeCulture((CultureInfo)null);
		}

		/// <summary>
		/// Null means the current thread's culture. For example, a thread culture of fr-FR with no
		/// fr-FR key goes straight to the en-US call.
		/// </summary>
		public void ChangeCulture(CultureInfo culture = null)
		{
			if (culture == null) culture = Thread.CurrentThread.CurrentCulture;
			if (!SupportedCultures.Contains(culture.Name) || !ChangeCulture(culture.Name))
			{
				ChangeCulture(@"en-US");
			}
		}

		/// <summary>
		/// Returns false for an unknown name or for any exception, such as CultureInfo rejecting
		/// the name or malformed XML. CultureInfo and the empty Document are assigned before
		/// parsing, so a parse failure leaves both already replaced.
		/// </summary>
		private bool ChangeCulture(string cultureName)
		{
			try
			{
				if (_languageResources.ContainsKey(cultureName))
				{
					this.CultureInfo = new CultureInfo(cultureName);
					this.LanguageProvider.Document = new System.Xml.XmlDocument();
					this.LanguageProvider.Document.LoadXml(_languageResources[cultureName]);
					this.LanguageProvider.Refresh();
					return true;
				}
				else
				{
					return false;
				}
			}
			catch
			{
				return false;
			}
		}
	}

	/// <summary>
	/// Holds the text of one culture as a flat dictionary from element name to text, reloaded
	/// whenever the culture changes.
	/// </summary>
	public class MessageCollection
	{
		private readonly Dictionary<string, String> _languageResources;
		public List<string> SupportedCultures => _languageResources.Select(languageResource => languageResource.Key).ToList();

		public CultureInfo CultureInfo { get; private set; }

		public Dictionary<string, string> Items
		{
			get;
		}

		public MessageCollection(IDictionary<string, String> languageResources)
		{
			if (languageResources == null)
			{
				throw new ArgumentNullException("languageResources", "不可以是 null.");
			}

			if (!languageResources.ContainsKey(@"en-US"))
			{
				throw new ArgumentException("沒有 en-US 語系支援檔案", "languageResources");
			}
			else if (String.IsNullOrEmpty(languageResources[@"en-US"]))
			{
				throw new ArgumentException("沒有 en-US 語系支援檔案內容", "languageResources");
			}

			CultureInfo = null;
			Items = new Dictionary<string, string>();
			_languageResources = new Dictionary<string, string>();
			foreach (KeyValuePair<string, String> languageResource in languageResources)
			{
				var languageResourceValue = languageResource.Value;
				if (String.IsNullOrEmpty(languageResourceValue))
				{
					languageResourceValue = "<?xml version=\"1.0\" encoding=\"utf-8\"?><LangSettings />";
				}
				_languageResources.Add(languageResource.Key, languageResourceValue);
			}

			// Starts in the culture held by SystemInfo.ENGLISH_CULTUREINFO, not in the thread
			// culture.
			ChangeCulture(SystemInfo.ENGLISH_CULTUREINFO);
		}

		/// <summary>
		/// culture must be non-null because its Name is read before any check.
		/// </summary>
		public void ChangeCulture(CultureInfo culture)
		{
			if (!SupportedCultures.Contains(culture.Name) || !ChangeCulture(culture.Name))
			{
				ChangeCulture(@"en-US");
			}
		}

		private bool ChangeCulture(string cultureName)
		{
			try
			{
				var doc = new System.Xml.XmlDocument();
				if (_languageResources.ContainsKey(cultureName))
				{
					CultureInfo = new CultureInfo(cultureName);
					doc.LoadXml(_languageResources[cultureName]);
					LoadLang(doc);
					return true;
				}
				return false;
			}
			catch
			{
				return false;
			}
		}
		/// <summary>
		/// Each non-comment child of the root becomes one entry, for example
		/// &lt;LangSettings&gt;&lt;Ok&gt;OK&lt;/Ok&gt;&lt;/LangSettings&gt; gives Items["Ok"] =
		/// "OK". A repeated element name makes Add throw partway through; ChangeCulture catches
		/// that and reports false. A document without a root leaves Items unchanged.
		/// </summary>
		private void LoadLang(System.Xml.XmlDocument doc)
		{
			if (doc.DocumentElement == null) return;
			Items.Clear();
			foreach (System.Xml.XmlNode node in doc.DocumentElement.ChildNodes)
			{
				if (node.Name != "#comment")
				{
					Items.Add(node.Name, node.InnerText);
				}
			}
		}

		/// <summary>
		/// Throws if the key is already present, including keys loaded from XML.
		/// </summary>
		public void Add(string key, string value)
		{
			Items.Add(key, value);
		}
		/// <summary>
		/// A missing key, or a null key, ends in the catch and yields an empty string instead of an
		/// exception.
		/// </summary>
		public string GetString(string key)
		{
			try
			{
				return Items[key];
			}
			catch
			{
				return string.Empty;
			}
		}
	}

	/// <summary>
	/// Keeps an ordered list of rewrite rules read from Replace elements; Replace maps OldValue to
	/// NewValue, and ReReplace maps NewValue back to OldValue.
	/// </summary>
	public class ResourceModeHelper
	{
		public List<ReplaceSetting> Items
		{
			get;
		}

		public ResourceModeHelper(System.Xml.XmlDocument xmlDocument)
		{
			Items = new List<ReplaceSetting>();
			LoadResource(xmlDocument);

		}


		/// <summary>
		/// Reads the rules from the string resource named "GuiResource" in the project's resources.
		/// </summary>
		public ResourceModeHelper()
		{
			var resourceXml = Properties.Resources.ResourceManager.GetString("GuiResource");

			var xmlResource = new System.Xml.XmlDocument();
			xmlResource.Load(new StringReader(resourceXml));

			Items = new List<ReplaceSetting>();
			LoadResource(xmlResource);
		}

		/// <summary>
		/// Replaces the whole rule list; a null document, or one without a root, keeps the existing
		/// rules.
		/// </summary>
		public void LoadResource(System.Xml.XmlDocument xmlDocument)
		{
			if (xmlDocument?.DocumentElement == null) return;
			Items.Clear();
			IncreaseResource(xmlDocument);
		}

		/// <summary>
		/// Appends to the existing rules, so rules loaded earlier are applied first.
		/// </summary>
		public void AddResource(System.Xml.XmlDocument xmlDocument)
		{
			if (xmlDocument?.DocumentElement == null) return;
			IncreaseResource(xmlDocument);
		}


		private void IncreaseResource(System.Xml.XmlDocument xmlDocument)
		{
			// Matches Replace elements at any depth that have a non-empty key. The value test
			// holds whenever a value attribute exists, even an empty one, so only elements lacking
			// that attribute are left out.
			var xmlNodeList = xmlDocument?.DocumentElement?.SelectNodes("//Replace[@key!='' and (@value!='' or @value='')]");

			if (xmlNodeList == null || xmlNodeList.Count == 0)
			{
				return;
			}

			foreach (System.Xml.XmlNode item in xmlNodeList)
			{
				String key = string.Empty;
				System.Xml.XmlNodeList tmpNodeList = item.SelectNodes(@"@key");
				if (tmpNodeList != null && tmpNodeList.Count != 0)
				{
					key = tmpNodeList[0].Value;
				}

				String value = string.Empty;
				tmpNodeList = item.SelectNodes(@"@value");
				if (tmpNodeList != null && tmpNodeList.Count != 0)
				{
					value = tmpNodeList[0].Value;
				}

				bool full = true;
				tmpNodeList = item.SelectNodes(@"@full");
				if (tmpNodeList != null && tmpNodeList.Count != 0)
				{
					// full defaults to true when absent; a value that Convert.ToBoolean cannot
					// parse throws out of the load and out of the constructor that called it.
					full = Convert.ToBoolean(tmpNodeList[0].Value);
				}

				Items.Add(new ReplaceSetting(key, value, full));
			}
		}

		/// <summary>
		/// Rules run in list order. A full-search rule returns its decoded NewValue at once when
		/// the whole current string matches its OldValue. A partial rule replaces every occurrence,
		/// for example ("Open", "Load", full=false) turns "Open file" into "Load file". A
		/// full-search match is tested against the string as earlier partial rules have already
		/// changed it.
		/// </summary>
		public string Replace(string value)
		{
			if (string.IsNullOrEmpty(value))
			{
				return string.Empty;
			}

			string newValue = value;
			foreach (ReplaceSetting replaceSetting in Items)
			{
				if (replaceSetting.FullSearch)
				{
					// Both sides are HTML-decoded, so an entity such as &amp; matches its literal
					// character.
					if (System.Net.WebUtility.HtmlDecode(newValue) == System.Net.WebUtility.HtmlDecode(replaceSetting.OldValue))
					{
						return System.Net.WebUtility.HtmlDecode(replaceSetting.NewValue);
					}
					else
					{
						continue;
					}
				}

				// OldValue comes from a key the XPath required to be non-empty, so this call has a
				// non-empty search string.
				newValue = newValue.Replace(System.Net.WebUtility.HtmlDecode(replaceSetting.OldValue), System.Net.WebUtility.HtmlDecode(replaceSetting.NewValue));
			}

			return newValue;
		}

		/// <summary>
		/// Undoes Replace rule by rule, in the same list order. Partial rules with an empty
		/// NewValue are skipped, because string.Replace rejects an empty search string.
		/// </summary>
		public string ReReplace(string value)
		{
			if (string.IsNullOrEmpty(value))
			{
				return string.Empty;
			}

			string newValue = value;

			foreach (ReplaceSetting replaceSetting in Items)
			{
				if (replaceSetting.FullSearch)
				{
					if (System.Net.WebUtility.HtmlDecode(newValue) == System.Net.WebUtility.HtmlDecode(replaceSetting.NewValue))
					{
						return System.Net.WebUtility.HtmlDecode(replaceSetting.OldValue);
					}
					else
					{
						continue;
					}
				}

				if (!string.IsNullOrEmpty(replaceSetting.NewValue))
				{
					newValue = newValue.Replace(System.Net.WebUtility.HtmlDecode(replaceSetting.NewValue), System.Net.WebUtility.HtmlDecode(replaceSetting.OldValue));
				}
			}

			return newValue;
		}

	}
	/// <summary>
	/// One immutable rewrite rule: OldValue comes from the key attribute, NewValue from the value
	/// attribute, and FullSearch from full.
	/// </summary>
	public class ReplaceSetting
	{
		internal ReplaceSetting(string oldValue, string newValue, bool fullSearch = true)
		{
			this.OldValue = oldValue;
			this.NewValue = newValue;
			this.FullSearch = fullSearch;
		}

		public String OldValue
		{
			get;
		}
		public string NewValue
		{
			get;
		}

		public bool FullSearch
		{
			get;
		}
	}
	/// <summary>
	/// Splits the loaded culture into display texts and tooltips, then pushes them onto a WinForms
	/// control tree by matching control and item Name values.
	/// </summary>
	public class WinFormCulturesHelper
	{
		public List<string> SupportedCultures => _languageResources.Select(languageResource => languageResource.Key).ToList();

		public CultureInfo CultureInfo { get; private set; }

		private readonly Dictionary<string, string> _languageResources;
		/// <summary>
		/// Keyed by the whole element name of entries that contain no dot.
		/// </summary>
		private readonly Dictionary<string, string> textCollection = new Dictionary<string, string>();
		/// <summary>
		/// Keyed by the part before the first dot of dotted element names.
		/// </summary>
		private readonly Dictionary<string, string> toolTipCollection = new Dictionary<string, string>();
		public WinFormCulturesHelper(Dictionary<string, String> languageResources)
		{
			if (languageResources == null)
			{
				throw new ArgumentNullException("languageResources", "不可以是 null.");
			}

			if (!languageResources.ContainsKey(@"en-US"))
			{
				throw new ArgumentException("沒有 en-US 語系支援檔案", "languageResources");
			}
			else if (String.IsNullOrEmpty(languageResources[@"en-US"]))
			{
				throw new ArgumentException("沒有 en-US 語系支援檔案內容", "languageResources");
			}

			CultureInfo = null;
			_languageResources = new Dictionary<string, string>();
			foreach (KeyValuePair<string, String> languageResource in languageResources)
			{
				var languageResourceValue = languageResource.Value;
				if (String.IsNullOrEmpty(languageResourceValue))
				{
					languageResourceValue = "<?xml version=\"1.0\" encoding=\"utf-8\"?><LangSettings />";
				}
				_languageResources.Add(languageResource.Key, languageResourceValue);
			}

			ChangeCulture(SystemInfo.ENGLISH_CULTUREINFO);
		}
		public bool ChangeCulture(CultureInfo culture)
		{
			if (!SupportedCultures.Contains(culture.Name) || !ChangeCulture(culture.Name))
			{
				ChangeCulture(@"en-US");
			}
			return false;
		}
		private bool ChangeCulture(string cultureName)
		{
			try
			{
				var doc = new System.Xml.XmlDocument();
				if (_languageResources.ContainsKey(cultureName))
				{
					CultureInfo = new CultureInfo(cultureName);
					doc.LoadXml(_languageResources[cultureName]);
					return LoadLang(doc);
				}
				return false;
			}
			catch
			{
				return false;
			}
		}
		/// <summary>
		/// &lt;btnOpen&gt;Open&lt;/btnOpen&gt; goes to textCollection["btnOpen"], and
		/// &lt;btnOpen.tip&gt;Open a file&lt;/btnOpen.tip&gt; goes to toolTipCollection["btnOpen"].
		/// Both maps are cleared even when the root is missing, and a duplicate key throws into
		/// ChangeCulture's catch.
		/// </summary>
		private bool LoadLang(System.Xml.XmlDocument doc)
		{
			toolTipCollection.Clear();
			textCollection.Clear();

			if (doc.DocumentElement != null)
			{
				foreach (System.Xml.XmlNode node in doc.DocumentElement.ChildNodes)
				{

					if (node.NodeType == System.Xml.XmlNodeType.Comment) continue;
					string[] buff = node.Name.Split('.');
					if (buff.Length > 1) // 傳小寫元件名稱數字 , 此通常為工具列提示訊息，是toolStrip的子元件
						toolTipCollection.Add(buff[0], node.InnerText);
					else// 傳大寫元件名稱文字， 通常為顯示文字。
						textCollection.Add(node.Name, node.InnerText);
				}
				return true;
			}
			return false;
		}

		/// <summary>
		/// Does nothing while no display text is loaded, even if tooltips are present.
		/// </summary>
		public void Refresh(Control Ctrl, ToolTip toolTip = null)
		{
			if (textCollection.Count > 0)
			{
				RefreshComponent(Ctrl, toolTip);
			}
		}
		/// <summary>
		/// Walks the tree recursively: controls get Text and a tooltip from the supplied ToolTip,
		/// tool strips and drop-down items recurse into their items, and buttons get ToolTipText.
		/// Items are visited without the ToolTip because they carry their own tooltip text.
		/// </summary>
		private void RefreshComponent(Component component, ToolTip toolTip = null)
		{

			if (component is Control ctl)
			{
				if (textCollection.ContainsKey(ctl.Name))
				{
					ctl.Text = textCollection[ctl.Name];
				}

				if (toolTipCollection.ContainsKey(ctl.Name))
				{
					toolTip?.SetToolTip(ctl, toolTipCollection[ctl.Name]);
				}

				if (ctl is ToolStrip strip) // 因為component【toolStrip】 有繼承 Control , 所以要再次確認.
				{
					foreach (ToolStripItem item in strip.Items)
					{
						RefreshComponent(item);
					}
				}

				if (ctl.Controls.Count > 0)
				{
					foreach (Control childCtl in ctl.Controls)
					{
						RefreshComponent(childCtl, toolTip);
					}
				}
			}

			// ToolStripItem does not derive from Control, so menu and drop-down items are handled
			// only by these checks.
			if (component is ToolStripDropDownItem downItem)
			{
				if (textCollection.ContainsKey(downItem.Name))
				{
					downItem.Text = textCollection[downItem.Name];
				}

				foreach (ToolStripItem item in downItem.DropDownItems)
				{
					RefreshComponent(item);
				}
			}

			if (component is ToolStripButton btn)
			{
				if (textCollection.ContainsKey(btn.Name))
				{
					btn.Text = textCollection[btn.Name];
				}

				if (toolTipCollection.ContainsKey(btn.Name))
				{
					btn.ToolTipText = toolTipCollection[btn.Name];
				}
			}

		}
	}
}
