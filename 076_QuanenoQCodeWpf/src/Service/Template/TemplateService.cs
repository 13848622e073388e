/*
 * Loads example templates from examples\examples.xml under the application directory into per-chip
 * lists of categories. Each category holds templates with localized names and descriptions keyed
 * by LCID. Load walks the IC elements, resolves each Body attribute to a mask ROM, and reads the
 * Category, Text, Template, Description and Path children, matching element names
 * case-insensitively. Child elements named after a culture supply the LCID. GetTemplates hands out
 * one chip's categories. ExportContent reads a template source, optionally substitutes the client
 * name, parses it, and passes the result to an exporter built by CreateExporter.
 */
using Quaneno.Core;
using Quaneno.Globalization;
using Quaneno.QCode.Wpf.Utils;
using Quaneno.Web;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text.RegularExpressions;
using System.Xml;
using ApplicationSetting = Quaneno.QCode.ApplicationSetting;

namespace Quaneno.QCode.Wpf.Service.Template
{
    /// <summary>
    /// One template. Its localized name and description are merged per LCID into a LanguageItem,
    /// alongside the template's file paths.
    /// </summary>
    class TemplateInfo
    {
        private Dictionary<int, LanguageItem> Collection { get; } = new Dictionary<int, LanguageItem>();

        /// <summary>
        /// 會根據語系傳回目前語系對照的項目，若沒有則傳回一般文字
        /// </summary>
        public string Text
        {
            get
            {
                // Falls back to the entry under LCID 0, or else the first entry, when the UI
                // culture has no entry.
                return Collection.ContainsKey(CultureService.CultureInfo.LCID)
                     ? Collection[CultureService.CultureInfo.LCID].Name
                     : LanguageItem.Fallback(Collection)?.Name;
            }
        }
        /// <summary>
        /// 會根據語系傳回目前語系對照的項目，若沒有則傳回一般文字
        /// </summary>
        public string Description
        {
            get
            {
                // Uses the same culture lookup and fallback as Text.
                return Collection.ContainsKey(CultureService.CultureInfo.LCID)
                     ? Collection[CultureService.CultureInfo.LCID].Description
                     : LanguageItem.Fallback(Collection)?.Description;
            }
        }

        /// <summary>
        /// Merges into an existing entry, so a name and a description read from separate XML
        /// elements for one culture end up on the same item.
        /// </summary>
        public void AddDesciptions(int LCID, string description)
        {
            if (Collection.ContainsKey(LCID))
                Collection[LCID].Description = description;
            else
                Collection[LCID] = new LanguageItem
                {
                    LCID = LCID,
                    Description = description
                };
        }

        public void AddName(int LCID, string name)
        {
            if (Collection.ContainsKey(LCID))
                Collection[LCID].Name = name;
            else
                Collection[LCID] = new LanguageItem
                {
                    LCID = LCID,
                    Name = name
                };
        }

        /// <summary>
        /// Replaces the whole entry for the item's LCID and drops any name or description stored
        /// earlier.
        /// </summary>
        public void Language(LanguageItem item)
        {
            Collection.ContainsKey(item.LCID);
            Collection[item.LCID] = item;
        }

        private IList<String> FileNames { get; } = new List<String>();

        /// <summary>
        /// Only the first Path added is exposed. Later paths are stored but not returned here.
        /// </summary>
        public String FileName => FileNames?.Count > 0 ? FileNames[0] : string.Empty;

        public void AddPath(string path) => FileNames.Add(path);
    }

    class LanguageItem
    {
        public Int32 LCID { get; set; }
        public String Name { get; set; }
        public String Description { get; set; }

        /// <summary>
        /// The entry under LCID 0, or else the first entry; null when there is none.
        /// </summary>
        internal static LanguageItem Fallback(Dictionary<int, LanguageItem> collection)
        {
            if (collection.ContainsKey(0))
                return collection[0];
            // Returns whichever entry the dictionary enumerates first.
            foreach (LanguageItem item in collection.Values)
                return item;
            return null;
        }
    }

    /// <summary>
    /// One category: its templates in list order plus its localized display names.
    /// </summary>
    class TemplateCollection : List<TemplateInfo>
    {
        private Dictionary<int, LanguageItem> Collection { get; } = new Dictionary<int, LanguageItem>();

        /// <summary>
        /// Same rule as TemplateInfo.Text: falls back to the name under LCID 0, or else the first name.
        /// </summary>
        public String Text => Collection.ContainsKey(CultureService.CultureInfo.LCID)
                     ? Collection[CultureService.CultureInfo.LCID].Name
                     : LanguageItem.Fallback(Collection)?.Name;

        public void AddName(int LCID, string name)
        {
            if (Collection.ContainsKey(LCID))
                Collection[LCID].Name = name;
            else
                Collection[LCID] = new LanguageItem
                {
                    LCID = LCID,
                    Name = name
                };
        }

        public void Language(LanguageItem item)
        {
            Collection.ContainsKey(item.LCID);
            Collection[item.LCID] = item;
        }
    }

    public class TemplateService
    {
        /// <summary>
        /// One list of categories per mask ROM id. A second IC element resolving to the same id
        /// replaces the earlier list.
        /// </summary>
        private Dictionary<MaskRomId, List<TemplateCollection>> Collection { get; } = new Dictionary<MaskRomId, List<TemplateCollection>>();

        public TemplateService()
        {
            // Templates load once at construction. A missing file leaves the service empty.
            Load(Path.Combine(ApplicationSetting.CurrentDir, @"examples\examples.xml"));
        }

        public void Load(string path)
        {
            if (File.Exists(path))
            {
                XmlDocument doc = new XmlDocument();
                doc.Load(path);
                ResourceModeHelper helper = new ResourceModeHelper();
                foreach (XmlNode _node in doc.DocumentElement?.ChildNodes)
                {
                    // An error inside one IC element, such as a missing Body attribute, skips the
                    // rest of that element only. The empty catch keeps other chips loading.
                    try
                    {
                        if (IsMatch(_node.Name, "IC"))
                        {
                            // The Body value is upper-cased and passed through ReReplace before
                            // lookup. An unknown body skips the element.
                            IMaskRom _info = MaskRomManager.GetBody(helper.ReReplace(_node.Attributes["Body"].Value.ToUpper()));
                            if (_info == null)
                                continue;

                            List<TemplateCollection> _collections = new List<TemplateCollection>();
                            // The list is registered before its categories are read, so an
                            // exception partway through leaves a partial list in place.
                            Collection[_info.Id] = _collections;

                            foreach (XmlNode _category_node in _node.ChildNodes)
                                if (ReadCategoryNode(_category_node, out TemplateCollection result))
                                    _collections.Add(result);
                        }
                    }
                    catch { }
                }
            }
        }

        /// <summary>
        /// Non-Category elements return false. A category with no templates is also dropped, even
        /// when it has names.
        /// </summary>
        private bool ReadCategoryNode(XmlNode root, out TemplateCollection collection)
        {
            collection = new TemplateCollection();
            if (IsMatch(root.Name, "Category"))
            {
                foreach (XmlNode item in root.ChildNodes)
                {
                    if (IsMatch(item.Name, "Text"))
                    {
                        foreach (XmlNode _text_name_node in item.ChildNodes)
                        {
                            if (ReadLanguageNode(_text_name_node, out int LCID, out string name))
                                collection.AddName(LCID, name);
                        }
                        continue;
                    }
                    else if (IsMatch(item.Name, "Template"))
                    {
                        if (ReadItemNode(item, out TemplateInfo info))
                            collection.Add(info);
                    }
                }
                return collection.Count > 0;
            }
            return false;
        }

        /// <summary>
        /// Always returns true. Unknown child elements are ignored, and a template may end up with
        /// no name, description or path.
        /// </summary>
        private bool ReadItemNode(XmlNode root, out TemplateInfo info)
        {
            info = new TemplateInfo();
            foreach (XmlNode node in root.ChildNodes)
            {
                if (IsMatch(node.Name, "Text"))
                {
                    foreach (XmlNode text_node in node.ChildNodes)
                    {
                        if (ReadLanguageNode(text_node, out int LCID, out string text))
                            info.AddName(LCID, text);
                    }
                }
                else if (IsMatch(node.Name, "Description"))
                {
                    foreach (XmlNode text_node in node.ChildNodes)
                    {
                        if (ReadLanguageNode(text_node, out int LCID, out string text))
                            info.AddDesciptions(LCID, text);
                    }
                }
                else if (IsMatch(node.Name, "Path"))
                {
                    info.AddPath(node.InnerText);
                }
            }

            return true;
        }

        /// <summary>
        /// The element name is treated as a culture name: for example, &lt;en-US&gt; gives LCID
        /// 1033. Names that are not cultures, including comment nodes, throw inside GetCultureInfo
        /// and return false. The text is trimmed either way.
        /// </summary>
        private bool ReadLanguageNode(XmlNode node, out int LCID, out string text)
        {
            LCID = 0;
            text = node.InnerText.Trim();
            try
            {
                LCID = CultureInfo.GetCultureInfo(node.Name).LCID;
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Matches the whole name ignoring case. The pattern is inserted unescaped, so callers pass
        /// plain words.
        /// </summary>
        private bool IsMatch(string input, string pattern) => Regex.IsMatch(input, "^" + pattern + "$", RegexOptions.IgnoreCase);

        internal List<TemplateCollection> GetTemplates(MaskRomId id)
        {
            // Returns null for a chip with no loaded templates.
            return Collection.ContainsKey(id) ? Collection[id] : null;
        }

        public void ExportContent(IProjectExporter exporter, string source, string client, string path)
        {
            // The source is resolved under the examples folder, and GetFullPath normalizes any
            // relative segments.
            string _source = Path.GetFullPath(ApplicationSetting.CurrentDir + @"\examples\" + source);
            string _content = File.ReadAllText(_source);
            if (!string.IsNullOrWhiteSpace(client))
            {
                // Only the exact text "Client = Quaneno" is replaced, and only when a client name
                // is given.
                _content = _content.Replace(@"Client = Quaneno", $@"Client = {client}");
            }
            var _project = ParserService.Parse(_source, _content);
            // The project model comes from the parse of the substituted content. The exporter
            // receives that same content together with the target path.
            exporter.Export(new Project.DefaultProject(_project.ParseInfo), _content, path);
        }

        public IProjectExporter CreateExporter(string name)
        {
            try
            {
                // The exporter type is looked up by name in Quaneno.QCode.Wpf.Utils. Type.GetType
                // returns null for an unknown name, and Activator then throws.
                return (IProjectExporter)Activator.CreateInstance(Type.GetType($"Quaneno.QCode.Wpf.Utils.{name}"));
            }
            catch (Exception)
            {
                throw;
            }
        }
    }

}
