/*
 * A keyword info provider whose only override, EnterSection, rejects every section name with
 * NotSupportedException.
 */
using System;
using Quaneno.Core;
using Quaneno.QCode.Compiler.IntelliSense;
using Quaneno.QCode.Syntax;
using Quaneno.QCode.Compiler.Options;

namespace Quaneno.QCode.Compiler.NY9T.IntelliSense
{
    internal class NY9TKeywordInfoProvider : AbstractKeywordInfoProvider
    {
        public override SectionId EnterSection(string sectionName)
        {
            throw new NotSupportedException();
        }
    }
}
