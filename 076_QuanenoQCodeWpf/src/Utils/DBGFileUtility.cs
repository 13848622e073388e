/*
 * Keeps a source file's debugger state, breakpoint lines and watch labels, in an XML file next to
 * it with the same name and the .ndbg extension. Save builds a DebuggerInfo root that holds
 * BreakpointInfo and Watch sections. It writes that document, or deletes any existing file when
 * both lists are null or empty. Open accepts that layout and also an older one whose root element
 * is BreakpointInfo, passing nodes to the Read helpers, and each helper returns false when a node
 * is not its own. Writing and reading share the element and attribute name properties, so the
 * readers expect exactly what Save writes.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;

namespace Quaneno.QCode.Wpf.Utils
{
    class DBGFileUtility
    {
        /// <summary>
        /// Element and attribute names used for both writing and reading; renaming one stops
        /// existing .ndbg files from being read back.
        /// </summary>
        static string DEBUGGERINFO { get { return "DebuggerInfo"; } }
        static string BREAKPOINTINFO { get { return "BreakpointInfo"; } }
        static string BREAKPOINT { get { return "Breakpoint"; } }
        static string COLUMN { get { return "Column"; } }
        static string LINE { get { return "Line"; } }
        static string VERSION { get { return "Version"; } }
        static string WATCH { get { return "Watch"; } }
        static string WATCHITEM { get { return "WatchItem"; } }
        static string LABEL { get { return "Label"; } }
        /// <summary>
        /// Both Save and Open pass their path through here, so callers can give the source file's
        /// own path; for example, main.c becomes main.ndbg.
        /// </summary>
        public static string GetPath(string path)
        {
            return Path.ChangeExtension(path, ".ndbg");
        }

        public static void Save(string path, NDBGInfo info)
        {
            // Any failure while building, writing or deleting is swallowed, so the caller gets no
            // sign that the file was not updated.
            try
            {
                path = GetPath(path);

                XmlDocument doc = new XmlDocument();

                doc.AppendChild(doc.CreateXmlDeclaration("1.0", "utf-8", null));

                var root = doc.CreateElement(DEBUGGERINFO);

                doc.AppendChild(root);

                // The null-conditional comparison is false when info or the list is null, so a
                // null info is handled the same as empty lists.
                if (info?.Breakpoints?.Count > 0)
                {
                    var breakpointinfo = doc.CreateElement(BREAKPOINTINFO);

                    foreach (var breakpoint in info.Breakpoints)
                    {
                        var ele = doc.CreateElement(BREAKPOINT);

                        breakpointinfo.AppendChild(ele);

                        // Only Line is written, with no Column and no Version attribute; on
                        // reading, a missing Version selects the numbering that takes the line as
                        // stored, so lines round-trip unchanged.
                        XmlAttribute line = doc.CreateAttribute(LINE);

                        line.Value = (breakpoint.Line).ToString();

                        ele.Attributes.Append(line);
                    }

                    root.AppendChild(breakpointinfo);
                }

                if (info?.WatchItems?.Count > 0)
                {
                    var watch = doc.CreateElement(WATCH);

                    root.AppendChild(watch);

                    foreach (var w in info.WatchItems)
                    {
                        var ele = doc.CreateElement(WATCHITEM);

                        watch.AppendChild(ele);

                        XmlAttribute label = doc.CreateAttribute(LABEL);

                        label.Value = w.Label;

                        ele.Attributes.Append(label);
                    }
                }

                if (info?.WatchItems?.Count > 0 || info?.Breakpoints?.Count > 0)
                {
                    //debug 文件 只要info包含watch或者breakpoint就写
                    doc.Save(path);
                }
                else
                {
                    //如果 info 为空 或者断点列表 和 watch列表 都为空 就删除debug文件
                    if (File.Exists(path))
                    {
                        File.Delete(path);
                    }
                }
            }
            catch { }
        }


        /// <summary>
        /// Returns true once a top-level BreakpointInfo or DebuggerInfo element has been read, and
        /// false when the file is missing, no such element exists or parsing throws. info is never
        /// null, but its lists stay null for sections the file lacks.
        /// </summary>
        public static bool Open(string path, out NDBGInfo info)
        {
            info = new NDBGInfo();

            path = GetPath(path);

            try
            {
                if (File.Exists(path))
                {

                    XmlDocument doc = new XmlDocument();
                    // With no resolver, the XmlDocument does not fetch external DTDs or entities
                    // named in the file.
                    doc.XmlResolver = null;

                    doc.Load(path);

                    // The document's child nodes include the XML declaration, which neither reader
                    // matches, so it is passed over.
                    foreach (XmlNode node in doc.ChildNodes)
                    {
                        if (ReadBREAKPOINTINFO(node, out var list))
                        {
                            info.Breakpoints = list;
                            //处理旧的ndbg文件
                            return true;
                        }
                        else if (ReadDEBUGGERINFO(node, info))
                        {
                            //处理Debug中的信息
                            return true;
                        }
                    }
                }

                return false;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Fills info from each BreakpointInfo and Watch child; if a section appears twice, the
        /// later one replaces the earlier. Returns true for a DebuggerInfo node even when it has no
        /// usable children.
        /// </summary>
        static bool ReadDEBUGGERINFO(XmlNode node, NDBGInfo info)
        {
            if (node.Name == DEBUGGERINFO)
            {
                foreach (XmlNode child in node.ChildNodes)
                {
                    if (ReadBREAKPOINTINFO(child, out var breakinfos))
                    {
                        info.Breakpoints = breakinfos;
                    }
                    else if (ReadWATCH(child, out var watchItems))
                    {
                        info.WatchItems = watchItems;
                    }
                }

                return true;
            }
            return false;
        }

        static bool ReadWATCH(XmlNode node, out IList<WatchItemInfo> list)
        {
            // The out list is created before the name check so it is never null, even when false
            // is returned; callers use it only on true.
            list = new List<WatchItemInfo>();
            if (node.Name == WATCH)
            {
                //监视
                foreach (XmlNode child in node.ChildNodes)
                {
                    if (ReadWATCHITEM(child, out var watchitem))
                    {
                        list.Add(watchitem);
                    }
                }
                return true;
            }
            return false;
        }

        static bool ReadWATCHITEM(XmlNode node, out WatchItemInfo info)
        {
            if (node.Name == WATCHITEM)
            {
                info = new WatchItemInfo();
                // A WatchItem without a Label attribute still produces an item, with Label left
                // null.
                if (node.Attributes[LABEL] != null)
                {
                    info.Label = node.Attributes[LABEL].Value;
                }
                return true;
            }
            info = null;
            return false;
        }

        static bool ReadBREAKPOINTINFO(XmlNode node, out IList<BreakpointInfo> list)
        {
            list = new List<BreakpointInfo>();
            if (node.Name == BREAKPOINTINFO)
            {
                // A Version that parses to exactly 1 selects the older line numbering. When
                // Version is missing, the null-conditional yields null and TryParse fails, which
                // selects the current numbering.
                bool IsVersion1_0 = false;
                if (float.TryParse(node.Attributes[VERSION]?.Value.Trim(), out var version))
                {
                    IsVersion1_0 = (version == 1f);
                }

                foreach (XmlNode child in node.ChildNodes)
                {
                    if (child.Name == BREAKPOINT)
                    {
                        if (IsVersion1_0)
                            list.Add(CreateBreakpoint(child));
                        else
                            list.Add(CreateBreakpoint_11(child));
                    }
                }
                return true;
            }
            return false;
        }

        static BreakpointInfo CreateBreakpoint(XmlNode node)
        {
            BreakpointInfo info = new BreakpointInfo();

            foreach (XmlAttribute attribute in node.Attributes)
            {
                if (attribute.Name == LINE)
                {
                    // Version 1.0 files store lines one lower than the current format, so one is
                    // added: Line="9" becomes 10. int.Parse throws on non-numeric text, and Open
                    // then returns false.
                    info.Line = int.Parse(attribute.Value.Trim()) + 1;
                }
                else if (attribute.Name == COLUMN)
                {
                    info.Column = int.Parse(attribute.Value.Trim());
                }
            }

            return info;
        }

        static BreakpointInfo CreateBreakpoint_11(XmlNode node)
        {
            BreakpointInfo info = new BreakpointInfo();

            foreach (XmlAttribute attribute in node.Attributes)
            {
                if (attribute.Name == LINE)
                {
                    // Line is taken as stored; Column is read if present, although Save writes
                    // none.
                    info.Line = int.Parse(attribute.Value.Trim());
                }
                else if (attribute.Name == COLUMN)
                {
                    info.Column = int.Parse(attribute.Value.Trim());
                }
            }

            return info;
        }
    }

    /// <summary>
    /// Debugger state passed between Save and Open; either list may be null, which Save handles the
    /// same as empty.
    /// </summary>
    public class NDBGInfo
    {
        public IList<BreakpointInfo> Breakpoints { set; get; }

        public IList<WatchItemInfo> WatchItems { set; get; }
    }

    public class BreakpointInfo
    {
        public int Line { set; get; }

        public int Column { set; get; }
    }

    public class WatchItemInfo
    {
        public string Label { set; get; }
    }
}
