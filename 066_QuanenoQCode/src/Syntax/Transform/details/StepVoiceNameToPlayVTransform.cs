/*
 * Turns the shorthand play syntax into an explicit PlayV call that replaces the whole shorthand
 * construct. The voice argument is the alias the user wrote, or otherwise an alias derived from
 * the file name by the injected setting. A channel, when present, becomes the first argument.
 */
using Antlr4.Runtime.Misc;
using Quaneno.QCode.Syntax.Parser;

namespace Quaneno.QCode.Syntax.Transform.details
{
    class StepVoiceNameToPlayVTransform : SyntaxTransformRule
    {
        private IPlayVTransformSetting setting;

        public StepVoiceNameToPlayVTransform(IPlayVTransformSetting setting)
            : base()
        {
            this.setting = setting;
        }

        public override void EnterCmd_simple_play([NotNull] QCodeParser.Cmd_simple_playContext context)
        {
            string voiceNameOrAlias = GetVoiceAliasFromSimpleFile(context.simple_file());
            string code;
            if (context.simple_ch() == null)
            {
                code = string.Format("PlayV({0})", voiceNameOrAlias);
            }
            else
            {
                string ch = GetChannel(context.simple_ch());
                // The channel comes first, which is the position StepPlayInsertStopTransform reads
                // a PlayV channel from.
                code = string.Format("PlayV({0}, {1})", ch, voiceNameOrAlias);
            }
            Rewriter.Replace(context.Start, context.Stop, code);
        }

        private string GetChannel(QCodeParser.Simple_chContext context)
        {
            if (context.CH() != null)
            {
                // A CH token is used as written. A bare number gets the ch prefix, so 3 becomes
                // ch3.
                return context.CH().GetText();
            }
            else
            {
                //(ch)NUMBER
                return string.Format("ch{0}", context.NUMBER().GetText());
            }
        }

        private string GetVoiceAliasFromSimpleFile(QCodeParser.Simple_fileContext context)
        {
            // An explicit alias takes precedence over the file name.
            if (context.ALIAS() != null)
            {
                //ユーザーが指定したエイリアスを返す
                return context.ALIAS().GetText();
            }
            else
            {
                //ファイル名からエイリアスを生成
                var fileName = context.SIMPLE_FILENAME().GetText();
                return setting.GetVoiceAliasFromFileName(fileName);
            }
        }
    }
}
