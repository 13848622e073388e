/*
 * Turns a sentence's per-table index into a global index shown as three uppercase hex digits. It
 * does this by adding an offset that depends on the target's sentence mode and step table, both
 * read from the target's extension options.
 */
using Quaneno.Bin.Core;
using Quaneno.Bin.Core.Options;
using Quaneno.Bin.Html.Core.Exceptions;
using Quaneno.Bin.Html.Core.OptionFields;

namespace Quaneno.Bin.Html.Core.Rules.Ny2
{
    internal class Ny2SentenceIndexRule : AbstractRule
    {
        protected override IOptionField Execute(IOptionField orig)
        {
            return new ContinueIndexFidle(orig);
        }
 
        private class ContinueIndexFidle : OptionFieldAdapter
        {
            public ContinueIndexFidle(IOptionField other) : base(other)
            {
            }

            public override IResult GetOption(IGetOptionable target, IBinFileWarp binfile)
            {
                var tableTypeResult = target.GetExtOption(ExtOptionItem.StepTableType) as ITypeResult<StepTableType>;
                var sentenceModeResult = target.GetExtOption(ExtOptionItem.SentenceMode) as ITypeResult<SentencesModeType>;
                // Unless both extension options are present with the expected types, the base
                // result is returned unchanged.
                if (tableTypeResult == null || sentenceModeResult == null)
                {
                    return base.GetOption(target, binfile);
                }

                var indexStart = GetIndexStart(tableTypeResult.Value, sentenceModeResult.Value, binfile);
                var result = base.GetOption(target, binfile);
                if (result == null)
                {
                    return null;
                }

                // Example: mode 2, ext table, with step counts 10, 5 and 4 gives an offset of 19,
                // so a base value of 3 becomes 22, shown as "016". The new GeneralResult replaces
                // the base result entirely.
                var index = result.GetValue() + indexStart;
                return new GeneralResult(string.Format("{0:X3}", index), index);
            }

            /// <summary>
            /// Mode 1 main starts at 0. Mode 1 ext starts after StepCountOky1Mode1. Mode 2 main
            /// starts after StepCountOky1Mode1 plus StepCountOky2Mode1, and mode 2 ext starts after
            /// that sum plus StepCountOky1Mode2. Any other mode or table gives 0.
            /// </summary>
            int GetIndexStart(StepTableType tableType, SentencesModeType mode, IBinFileWarp binfile)
            {
                if (mode == SentencesModeType.Sentences1)
                {
                    if (tableType == StepTableType.MainTable)
                    {
                        return 0;
                    }
                    if (tableType == StepTableType.ExtTable)
                    {
                        return binfile.GetExtOption(ExtOptionItem.StepCountOky1Mode1).GetValue();
                    }
                }
                if (mode == SentencesModeType.Sentences2)
                {
                    var sentence1Count = binfile.GetExtOption(ExtOptionItem.StepCountOky1Mode1).GetValue() + binfile.GetExtOption(ExtOptionItem.StepCountOky2Mode1).GetValue();
                    if (tableType == StepTableType.MainTable)
                    {
                        return sentence1Count;
                    }
                    if (tableType == StepTableType.ExtTable)
                    {
                        return sentence1Count + binfile.GetExtOption(ExtOptionItem.StepCountOky1Mode2).GetValue();
                    }
                }

                return 0;
            }
        }
    }
}
