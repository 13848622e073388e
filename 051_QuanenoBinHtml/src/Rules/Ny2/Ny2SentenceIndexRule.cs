/*
 * Turns a sentence's local index into a global index shown as three hexadecimal digits. The
 * adapter reads the step table type and sentence mode from the target's extended options, computes
 * a starting offset from step counts stored in the bin file, and adds it to the original value; if
 * either extended option is missing, the original result is returned untouched.
 */
using Quaneno.Bin.Core;
using Quaneno.Bin.Core.Options;
using Quaneno.Bin.Html.OptionFields;

namespace Quaneno.Bin.Html.Rules.Ny2
{
    internal class Ny2SentenceIndexRule : AbstractRule
    {
        protected override IOptionField Execute(IOptionField orig)
        {
            return new ContinueIndexFidle(orig);
        }

        private class ContinueIndexFidle : OptionFieldAdapter
        {
            public ContinueIndexFidle(IOptionField other)
                : base(other)
            {}

            public override IResult GetOption(IGetOptionable target, IBinFileWrap binfile)
            {
                ITypeResult<StepTableType> tableType = target.GetExtOption(ExtOptionItem.StepTableType) as ITypeResult<StepTableType>;
                ITypeResult<SentencesModeType> mode = target.GetExtOption(ExtOptionItem.SentenceMode) as ITypeResult<SentencesModeType>;
                if (tableType == null || mode == null)
                {
                    return base.GetOption(target, binfile);
                }
                int index = GetIndexStart(tableType.Value, mode.Value, binfile);

                IResult result = base.GetOption(target, binfile);
                if(result == null)
                {
                    return null;
                }
                // Example: in sentence mode with the offset table, counts of 10, 5 and 3 give a
                // start of 18, so local index 2 becomes 20, shown as 014.
                int mapIndex = result.GetValue() + index;
                return new GeneralResult(string.Format("{0:X3}", mapIndex), mapIndex);
            }

            /// <summary>
            /// Single repeat mode skips the StepCountOky1Mode1 steps only with an offset table;
            /// sentence mode always skips both mode 1 counts and, with an offset table, the
            /// StepCountOky1Mode2 count too. Any other combination starts at 0.
            /// </summary>
            private int GetIndexStart(StepTableType tableType, SentencesModeType mode, IBinFileWrap binfile)
            {
                if (mode == SentencesModeType.SingleRepeatMode)
                {
                    if(tableType == StepTableType.TableNoOffset)
                    {
                        return 0;
                    }
                    else if (tableType == StepTableType.TableWithOffset)
                    {
                        return binfile.GetExtOption(ExtOptionItem.StepCountOky1Mode1).GetValue();
                    }
                }
                else if(mode == SentencesModeType.SentencesMode)
                {
                    int okyTotalCountMode1 =  binfile.GetExtOption(ExtOptionItem.StepCountOky1Mode1).GetValue();
                    okyTotalCountMode1 += binfile.GetExtOption(ExtOptionItem.StepCountOky2Mode1).GetValue();
                    if (tableType == StepTableType.TableNoOffset)
                    {
                        return okyTotalCountMode1;
                    }
                    else if (tableType == StepTableType.TableWithOffset)
                    {
                        return okyTotalCountMode1 + binfile.GetExtOption(ExtOptionItem.StepCountOky1Mode2).GetValue();
                    }
                }
                return 0;
            }
        }
    }
}
