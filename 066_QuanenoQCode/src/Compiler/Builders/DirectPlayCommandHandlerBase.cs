using System.Linq;
using Quaneno.QCode.Syntax;
using Quaneno.QCode.Syntax.Steps;

namespace Quaneno.QCode.Compiler.Builders
{
    /// <summary>
    /// A command that is only a file name or an alias, optionally "@ channel", plays that file
    /// directly. The compiler makes the step for each of the four forms.
    /// </summary>
    internal abstract class DirectPlayCommandHandlerBase : StepCreateHandler
    {
        protected override IQCodeStep CreateStep(IStep node)
        {
            var cmd = node as CommandStep;
            if (cmd == null)
            {
                return null;
            }
            var tokens = cmd.Children.OfType<IToken>().Where(o => !(o is Trivia)).ToList();
            if (tokens.Count == 0)
            {
                return null;
            }
            var filename = tokens[0] as FileNameToken;
            var alias = tokens[0] as AliasToken;
            if (filename == null && alias == null)
            {
                return null;
            }

            // "@" followed by a channel or a number gives the channel.
            var channel = tokens.Skip(1).OfType<INumberToken>().FirstOrDefault();
            if (channel != null)
            {
                return filename != null
                    ? FilenameWithChnnel(filename, channel.Value, channel)
                    : AliasWithChannel(alias, channel.Value, channel);
            }
            return filename != null ? OnlyFilename(filename) : OnlyAlias(alias);
        }

        protected abstract IQCodeStep FilenameWithChnnel(FileNameToken filename, int channel, IElement channelElement);

        protected abstract IQCodeStep OnlyFilename(FileNameToken filename);

        protected abstract IQCodeStep AliasWithChannel(AliasToken alias, int channel, IElement channelElement);

        protected abstract IQCodeStep OnlyAlias(AliasToken alias);
    }
}
