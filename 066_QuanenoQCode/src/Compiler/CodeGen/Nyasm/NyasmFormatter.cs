/*
 * Turns a tree of Nyasm elements into output text using a chain of formatters. The provider
 * registers one formatter per kind of element in a fixed order. formatSingle hands an element to
 * the first formatter whose Accepts returns true. Many formatters keep a reference back to the
 * provider and call its Format on their child elements, so formatting recurses through expressions
 * and codes. Format flattens code collections into one string per code and drops codes whose text
 * is empty, such as group markers, which only change the indentation.
 */
using System;
using System.Collections.Generic;

namespace Quaneno.QCode.Compiler.CodeGen.Nyasm
{
    /// <summary>
    /// Nyasm indent
    /// </summary>
    class NyasmIndent : INyasmElement
    {
        /// <summary>
        /// Each read creates a new instance. Formatters match the indent element only by its type,
        /// so any instance works.
        /// </summary>
        public static NyasmIndent Instance
        {
            get
            {
                return new NyasmIndent();
            }
        }

        NyasmIndent()
        { }
    }

    /// <summary>
    /// Default Nyasm formatter provider.
    /// </summary>
    class NyasmFormatterProvider : INyasmFormatterProvider
    {
        /// <summary>
        /// Registration order decides which formatter handles an element, because the first one
        /// that accepts it wins.
        /// </summary>
        public NyasmFormatterProvider()
        {
            formatters.Add(new NyasmDefaultNumberFormatter());
            formatters.Add(new NyasmDefaultIdentifierFormatter());
            // Passing this lets the formatter recurse into operands through the same registry.
            formatters.Add(new NyasmDefaultBinaryOperationFormatter(this));
            formatters.Add(new NyasmDefaultMultiaryOperationFormatter(this));
            formatters.Add(new NyasmDefaultAddressingExpressionFormatter(this));
            formatters.Add(new NyasmDefaultStringExpressionFormatter());
            formatters.Add(new NyasmDefaultRawLineFormatter());

            formatters.Add(new NyasmDefaultExpressionCollectionFormatter(this));

            formatters.Add(new NyasmDefaultDefinitionFormatter(this));
            formatters.Add(new NyasmDefaultLabelFormatter());
            formatters.Add(new NyasmDefaultCommandFormatter(this));
            formatters.Add(new NyasmDefaultDataFormatter(this));
            formatters.Add(new NyasmDefaultCommentFormatter(this));
            // This instance is also the indent controller that the group formatter finds by type
            // through Formatters, so both share one indent level.
            formatters.Add(new NyasmDefaultIndentFormatter());
            formatters.Add(new NyasmGroupFormatter(this));
            formatters.Add(new NyasmMacroFormatter());
            formatters.Add(new NyasmIfFormatter(this));
            formatters.Add(new NyasmIncludeFormatter());
            formatters.Add(new NyasmIncludataFormatter());
            formatters.Add(new NyasmSimpleDirectiveFormatter());
            formatters.Add(new NyasmCommentDecoratorFormatter(this));
            formatters.Add(new NyasmDefaultLineSeparatorFormatter());

            formatters.Add(new NyasmDefaultLineRecordFormatter());
        }

        private List<INyasmFormatter> formatters = new List<INyasmFormatter>();

        /// <summary>
        /// Appends to the end of the chain, so the new formatter is consulted only for elements
        /// that no earlier formatter accepts.
        /// </summary>
        public void AddFormatter(INyasmFormatter formatter)
        {
            formatters.Add(formatter);
        }

        /// <summary>
        /// Scans the chain in order. When nothing accepts the element, it throws
        /// NotImplementedException; with only the built-in formatters, a null element also ends
        /// here because every type test on null fails.
        /// </summary>
        public string formatSingle(INyasmElement element)
        {
            foreach (INyasmFormatter item in formatters)
            {
                if (item.Accepts(element))
                {
                    return item.Format(element);
                }
            }
            throw new NotImplementedException("no suitable formatter found");
        }

        public IEnumerable<string> Format(INyasmElement codes)
        {
            List<string> result = new List<string>();
            // Collections are expanded recursively rather than formatted as one element. A nested
            // collection therefore yields its members' lines in order, and an empty collection
            // yields no lines.
            if (codes is INyasmCodeCollection)
            {
                foreach (INyasmCode item in (codes as INyasmCodeCollection).Codes)
                {
                    result.AddRange(Format(item));
                }
            }
            else if (!String.IsNullOrEmpty(formatSingle(codes)))
            {
                // The text is produced a second time rather than reused. Group codes, whose
                // formatter changes the indent level, return empty text and so stop at the
                // condition above.
                result.Add(formatSingle(codes));
            }
            return result;
        }

        /// <summary>
        /// Lets formatters find companion formatters by type, as the group formatter does for the
        /// indent controller.
        /// </summary>
        public IEnumerable<INyasmFormatter> Formatters
        {
            get
            { return formatters; }
        }
    }
}
