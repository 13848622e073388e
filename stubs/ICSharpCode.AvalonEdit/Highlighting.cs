// Stand-in for AvalonEdit's syntax highlighting (ICSharpCode.AvalonEdit.Highlighting and .Xshd): a
// definition read from an XSHD file keeps its name and its named colours; nothing is drawn with them.
using System.Collections.Generic;
using System.Xml;

namespace ICSharpCode.AvalonEdit.Highlighting
{
    public interface IHighlightingDefinition
    {
        string Name { get; }

        /// <summary>
        /// Gives only colour names in this stub, where AvalonEdit gives HighlightingColor objects.
        /// </summary>
        IEnumerable<string> NamedHighlightingColors { get; }
    }

    public interface IHighlightingDefinitionReferenceResolver
    {
        IHighlightingDefinition GetDefinition(string name);
    }

    public class HighlightingManager : IHighlightingDefinitionReferenceResolver
    {
        readonly Dictionary<string, IHighlightingDefinition> definitions = new Dictionary<string, IHighlightingDefinition>();

        /// <summary>
        /// Starts empty in this stub, unlike AvalonEdit, whose instance already holds built-in
        /// definitions such as C#.
        /// </summary>
        public static HighlightingManager Instance { get; } = new HighlightingManager();

        public IHighlightingDefinition GetDefinition(string name)
        {
            return name != null && definitions.TryGetValue(name, out var definition) ? definition : null;
        }

        public void RegisterHighlighting(string name, IHighlightingDefinition definition)
        {
            definitions[name] = definition;
        }
    }
}

namespace ICSharpCode.AvalonEdit.Highlighting.Xshd
{
    public static class HighlightingLoader
    {
        class XshdDefinition : IHighlightingDefinition
        {
            public string Name { get; set; }

            public List<string> Colors { get; } = new List<string>();

            public IEnumerable<string> NamedHighlightingColors => Colors;
        }

        /// <summary>
        /// Reads the SyntaxDefinition element: its name attribute and the names of its Color elements.
        /// </summary>
        public static IHighlightingDefinition Load(XmlReader reader, IHighlightingDefinitionReferenceResolver resolver)
        {
            var definition = new XshdDefinition();
            // Only names are collected; nothing is checked against the XSHD schema.
            while (reader.Read())
            {
                if (reader.NodeType != XmlNodeType.Element) continue;
                if (reader.LocalName == "SyntaxDefinition")
                    definition.Name = reader.GetAttribute("name");
                else if (reader.LocalName == "Color" && reader.GetAttribute("name") != null)
                    definition.Colors.Add(reader.GetAttribute("name"));
            }
            return definition;
        }
    }
}
