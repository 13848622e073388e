/*
 * Holds the chosen pitch type and detect range strings and writes both as option assignments in
 * one ReplaceOptionStatements call; either may be null, as the pitch command sets them.
 */
using Quaneno.QCode.Core.Token;
using Quaneno.QCode.Wpf.Editor;

namespace Quaneno.QCode.Wpf.Command.Option.PitchDetection.Codegen
{
    class PitchDetectionCodegen
    {
        public string Type { get; set; }
        public string Range { get; set; }

        public void ReplaceStatements()
        {
            LayoutManager.ReplaceOptionStatements(
                new VariableAssignStatementContent(Tokens_PitchDetection.PitchType, Type),
                new VariableAssignStatementContent(Tokens_PitchDetection.DetectRnage, Range)
            );
        }
    }
}
