/*
 * Deletes each path entry whose path_name text the IRemovePathSetting marks for removal. The
 * deleted range runs from the path's first token through any hidden-channel tokens right after it,
 * so no trailing hidden text is left behind. Paths the setting does not select are left unchanged.
 */
using Antlr4.Runtime;
using Antlr4.Runtime.Misc;
using Quaneno.QCode.Syntax.Parser;
using System;
using System.Linq;

namespace Quaneno.QCode.Syntax.Transform.details
{
    class RemovePathTransform : SyntaxTransformRule
    {
        private IRemovePathSetting setting;

        public RemovePathTransform(IRemovePathSetting setting)
        {
            this.setting = setting;
        }

        public override void EnterPath([NotNull] QCodeParser.PathContext context)
        {
            base.EnterPath(context);
            if (!checkRemove(context))
            {
                return;
            }

            {
                var rightToken = Tokens.GetHiddenTokensToRight(context.Stop.TokenIndex);
                int endPosition = context.Stop.TokenIndex;
                // Both the null check and Any() are needed, because without trailing hidden tokens
                // the range ends at the path's own last token.
                if (rightToken != null && rightToken.Any())
                {
                    endPosition = rightToken.Last().TokenIndex;
                }
                Rewriter.Replace(context.Start.TokenIndex, endPosition, "");
            }
        }

        private bool checkRemove(QCodeParser.PathContext context)
        {
            var pathText = context.path_name().GetText();
            // The decision uses only the path_name part of the path, not its full text.
            return setting.CheckRemove(pathText);
        }
    }
}
