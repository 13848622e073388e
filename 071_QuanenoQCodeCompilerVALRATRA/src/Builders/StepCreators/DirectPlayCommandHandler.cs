using Quaneno.QCode.Compiler.Builders;
using Quaneno.QCode.Compiler.VALRATRA.Model.Steps;
using Quaneno.QCode.Syntax;
using Quaneno.QCode.Compiler.VALRATRA.Model;

namespace Quaneno.QCode.Compiler.VALRATRA.Builders.StepCreators
{
    /// <summary>
    /// A file name or alias with a channel becomes a voice-name step; without a channel it becomes
    /// an unknown step carrying only the name, resolved later by its target type.
    /// </summary>
    class DirectPlayCommandHandler : DirectPlayCommandHandlerBase
    {
        protected override IQCodeStep FilenameWithChnnel(FileNameToken filename, int channel, IElement channelElement)
        {
            return new StepSystemFunctionVoiceName
            {
                VoiceName = filename.FileName,
                Channel = new Operand(channel) { Location = channelElement.Location }
            };
        }

        protected override IQCodeStep OnlyFilename(FileNameToken filename)
        {
            return new StepUnknown { Name = filename.FileName };
        }

        protected override IQCodeStep AliasWithChannel(AliasToken alias, int channel, IElement channelElement)
        {
            return new StepSystemFunctionVoiceName
            {
                VoiceName = alias.Name,
                Channel = new Operand(channel) { Location = channelElement.Location }
            };
        }

        protected override IQCodeStep OnlyAlias(AliasToken alias)
        {
            return new StepUnknown { Name = alias.Name };
        }
    }
}
