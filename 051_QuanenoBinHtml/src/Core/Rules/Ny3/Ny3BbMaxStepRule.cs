/*
 * Shows the base step count as plain digits. The count is halved when sentence 1 IO playback is
 * off and the bin file's OKY type is Normal.
 */
using Quaneno.Bin.Core;
using Quaneno.Bin.Core.Options;
using Quaneno.Bin.Html.Core.OptionFields;
using Quaneno.Bin.Html.Core.RuleCondition;

namespace Quaneno.Bin.Html.Core.Rules.Ny3
{
    internal class Ny3BbMaxStepRule : AbstractRule
    {        
        protected override IOptionField Execute(IOptionField orig)
        {
            return new Field(orig);
        }

        private class Field : OptionFieldAdapter
        {
            public Field(IOptionField other) : base(other)
            {

            }

            public override IResult GetOption(IGetOptionable target, IBinFileWarp binfile)
            {
                var result = base.GetOption(target, binfile);
                if (result == null)
                {
                    return null;
                }

                var orig = result.GetValue();

                // When this switch condition on Sentence1IoPayback holds, the value is kept as is
                // and the OKY type is not consulted.
                var sentenceIo1 = new OnBinfileSwitch(OptionItem.Sentence1IoPayback,SwitchType.Enable);
                if (sentenceIo1.True(target, binfile))
                {
                    return new GeneralResult(string.Format("{0}", orig), orig);
                }
                
                // A missing or differently typed OkyType leaves the value unhalved. Normal halves
                // it with integer division, so 9 becomes 4.
                var okyType = binfile.GetOption(OptionItem.OkyType) as ITypeResult<OKYSentenceType>;
                if (okyType != null && okyType.Value == OKYSentenceType.Normal)
                {
                    orig = orig/2;
                }
                return new GeneralResult(string.Format("{0}", orig), orig);
            }  
        }
    }
}
