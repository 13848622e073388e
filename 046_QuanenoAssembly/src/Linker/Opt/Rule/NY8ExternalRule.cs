using System.Collections.Generic;
using System.IO;
using Quaneno.Assembly.Linker.Core;

namespace Quaneno.Assembly.Linker.Opt.Rule
{
    /// <summary>
    /// An optimization written as a pattern script (NY8ICodePattern): wherever the pattern
    /// matches the code, its lisp part rewrites the matched codes. Scripts come from a user file
    /// (ext1/ext4 options) or are built into the library.
    /// </summary>
    internal class NY8ExternalRule : INY8OptimizeRule
    {
        private readonly NY8ICodePattern pattern;
        private readonly string name;

        private NY8ExternalRule(NY8ICodePattern pattern, string name)
        {
            this.pattern = pattern;
            this.name = name;
        }

        /// <summary>
        /// Null when the script cannot be parsed.
        /// </summary>
        public static NY8ExternalRule FromFile(LinkContext context, string fileName, string name)
        {
            using (var reader = File.OpenText(fileName))
            {
                return FromReader(context, reader, name);
            }
        }

        /// <summary>
        /// A script built into the library (Linker/Opt/Rule/&lt;resourceName&gt;); without it, or
        /// when it cannot be parsed, the rule changes nothing and says so in the log.
        /// </summary>
        public static NY8ExternalRule FromEmbed(LinkContext context, string resourceName, string name)
        {
            var stream = typeof(NY8ExternalRule).Assembly.GetManifestResourceStream(typeof(NY8ExternalRule).Namespace + "." + resourceName);
            if (stream == null)
            {
                return new NY8ExternalRule(null, name);
            }
            using (var reader = new StreamReader(stream))
            {
                return FromReader(context, reader, name) ?? new NY8ExternalRule(null, name);
            }
        }

        private static NY8ExternalRule FromReader(LinkContext context, TextReader reader, string name)
        {
            var symbols = new Dictionary<string, int>();
            foreach (var symbol in context.GlobalSymbol.GetDefinedSymbol())
            {
                if (symbol.CanUse())
                {
                    symbols[symbol.Name] = symbol.GetValue();
                }
            }
            var pattern = NY8ICodePattern.FromString(reader, symbols, context);
            if (pattern == null)
            {
                return null;
            }
            pattern.Name = name;
            return new NY8ExternalRule(pattern, name);
        }

        public int Optimize(LinkedList<IntermediateCode> iCodeList, IOptimizeLogger log)
        {
            log.Print(OptLevel.Normal, "NY8ExternalRule {0}", name);
            if (pattern == null)
            {
                log.Print(OptLevel.Normal, "pattern {0} is not available", name);
                return 0;
            }
            if (!pattern.Enable)
            {
                return 0;
            }

            var count = 0;
            var node = iCodeList.First;
            while (node != null)
            {
                pattern.ResetVariable();
                if (pattern.IsMatch(node))
                {
                    var last = pattern.Modify(log);
                    ++count;
                    node = last != null && last.List == iCodeList ? last.Next : null;
                    continue;
                }
                node = node.Next;
            }
            return count;
        }
    }
}
