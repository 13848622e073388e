using System;
using System.Collections.Generic;
using Quaneno.CodeDom;
using Quaneno.CodeDom.QCode;

namespace Quaneno.QCode.Parser
{
[System.CodeDom.Compiler.GeneratedCodeAttribute( "Gardens Point Parser Generator", "1.5.2")]
public partial class QCodeParser: QUT.Gppg.ShiftReduceParser<ValueType, QUT.Gppg.LexLocation>
{
CodeSection currentSection;
CodeObject currentSemantic;
static Dictionary<int, String> aliases;
static QUT.Gppg.Rule[] rules;
static QUT.Gppg.State[] states;
static String[] nonTerms;
}
}
