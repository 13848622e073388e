/*
 * Loads localized message tables from XML files embedded as manifest resources. A resource name is
 * built from the executing assembly's name, the Language folder, the head and the culture. For
 * example, head UDRBuildMessage with ZhTw gives the assembly name followed by
 * .Language.UDRBuildMessage_zh-TW.xml. In the XML, each item under the Localization root that has
 * a non-empty Key attribute becomes an entry holding the element's text. Any failure yields null
 * rather than an exception. Culture names map to three language types, and anything else falls
 * back to en-US.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Xml.Linq;
using Quaneno.Bin.UpdateableResource.Enum;

namespace Quaneno.Bin.UpdateableResource.Service
{
	public class LocalizationService
	{
		public const string MessageLanguageFileHead = "UDRBuildMessage";
		public const string IAPDownloadMessageLanguageFileHead = "IAPDownloadMessage";

		public string GetUILanguageFileName(LanguageType language, string head)
		{
			return head + "_" + ConvertLanguage(language) + ".xml";
		}

		public string GetUILanguagePath(LanguageType language, string head)
		{
			// Embedded resources are addressed by dot-separated names, so folder and file become
			// extra segments after the assembly name.
			var assemblyName = System.Reflection.Assembly.GetExecutingAssembly().GetName().Name;
			var folderName = "Language";
			return assemblyName + "." + folderName + "." + GetUILanguageFileName(language, head);
		}

		public Dictionary<string, string> GetLocalizationDictionary(LanguageType language, string head)
		{
			try
			{
				var path = GetUILanguagePath(language, head);
				return GetLocalizationDictionary(path);
			}
			catch (Exception ex)
			{
				var message = ex.Message;
				return null;
			}
		}

		public Dictionary<string, string> GetLocalizationDictionary(string path)
		{
			try
			{
				return ReadLocalizationXML(path);
			}
			catch (Exception ex)
			{
				var message = ex.Message;
				return null;
			}
		}

		private Dictionary<string, string> ReadLocalizationXML(string path)
		{
			try
			{
				var assembly = System.Reflection.Assembly.GetExecutingAssembly();

				using (var stream =
					   assembly.GetManifestResourceStream(path))
				{
					// A resource name that does not exist gives a null table, not an empty one.
					if (stream == null) return null;

					var root = XDocument.Load(stream).Element("Localization");
					if (root == null) return null;

					var dictionary = new Dictionary<string, string>();
					var items = root.Elements("item");
					if (items == null) return dictionary;
					foreach (var item in items)
					{
						var key = item.Attribute("Key")?.Value;
						if (!string.IsNullOrEmpty(key))
						{
							var value = item.Value;
							// A repeated Key makes Add throw, and the catch below then turns the
							// whole file's result into null.
							dictionary.Add(key, value);
						}
					}

					return dictionary;
				}
			}
			catch (Exception ex)
			{
				return null;
			}
		}

		public static string ConvertLanguage(LanguageType type)
		{
			switch (type)
			{
				case LanguageType.EnUs:
					return "en-US";
				case LanguageType.ZhTw:
					return "zh-TW";
				case LanguageType.ZhCn:
					return "zh-CN";
				// Unlisted enum values fall back to en-US.
				default:
					return "en-US";
			}
		}

		public static LanguageType ConvertLanguage(string language)
		{
			// Exact, case-sensitive match on culture names such as CurrentCulture.Name; for
			// example "en-GB" or "zh-HK" maps to EnUs.
			switch (language)
			{
				case "en-US":
					return LanguageType.EnUs;
				case "zh-TW":
					return LanguageType.ZhTw;
				case "zh-CN":
					return LanguageType.ZhCn;
				default:
					return LanguageType.EnUs;
			}
		}
	}
}
