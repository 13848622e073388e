/*
 * Maps section texts to visitor names read from an embedded XML resource chosen by template name,
 * and builds a fresh set of section visitors from that map. GetVisitors reloads the map only when
 * the template differs from the last one loaded, then asks QCodeVisitorFactory for each non-empty
 * visitor name. ContainsSection tests a name against the loaded keys as anchored, case-insensitive
 * patterns, so it reflects whichever template GetVisitors last loaded.
 */
using Quaneno.QCode.Parser.Visitors;
using System.Collections.Generic;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Xml;

namespace Quaneno.QCode.Parser.Service
{
    internal class VisitorService
    {
        string Template { get; set; } = string.Empty;
        Dictionary<string, string> Visitors { get; set; } = new Dictionary<string, string>();

        private string TEXT => "Text";
        private string COMMENT => "#comment";
        private string VISITOR => "Visitor";
        private string GROUP => "Group";

        private void Load(string name)
        {
            Visitors.Clear();

            XmlDocument doc = new XmlDocument();
            doc.Load(System.Reflection.Assembly.GetExecutingAssembly().GetManifestResourceStream($"Quaneno.QCode.Parser.Resources.Visitor.{ name }.xml"));

            if (doc.DocumentElement == null)
            { 
                return;
            }

            // Top-level elements are either Group elements, whose children each map their Text to
            // the group's Visitor attribute, or single elements carrying their own Text and
            // Visitor; comments are skipped and a missing Visitor is stored as empty.
            foreach (XmlNode child in doc.DocumentElement.ChildNodes)
            {
                if (child.Name == COMMENT)
                {
                    continue;
                }

                if (child.Name == GROUP)
                {
                    var visitor = child.Attributes[VISITOR] == null ? string.Empty : child.Attributes[VISITOR].Value;
                    foreach (XmlNode item in child.ChildNodes)
                    {
                        if (item.Name == COMMENT)
                        {
                            continue;
                        }

                        var text = item.Attributes[TEXT].Value;
                        // A later entry with the same text overwrites an earlier one.
                        this.Visitors[text] = visitor;
                    }
                    continue;
                }

                if (child.Attributes[TEXT] != null)
                {
                    var text = child.Attributes[TEXT].Value;
                    this.Visitors[text] = child.Attributes[VISITOR] == null ? string.Empty : child.Attributes[VISITOR].Value;
                }
            }
        }

        public Dictionary<string, SectionVisitor> GetVisitors(string template, QCodeCodeVisitor visitor)
        {
            if (this.Template != template)
            {
                this.Template = template;
                this.Load(template);
            }

            Dictionary<string, SectionVisitor> dict = new Dictionary<string, SectionVisitor>();

            foreach (var p in this.Visitors)
            {
                // Sections with no visitor name map to null rather than being left out, so callers
                // still see the key.
                dict[p.Key] = string.IsNullOrEmpty(p.Value) ? null : QCodeVisitorFactory.CreateVisitor(p.Value, visitor);
            }

            return dict;
        }

        public bool ContainsSection(string name)
        {
            foreach (var item in this.Visitors.Keys)
            {
                if(Regex.IsMatch(name, "^" + item + "$", RegexOptions.IgnoreCase))
                {
                    return true;
                }
            }

            return false;
        }
    }
}
