/*
 * Lists the voice encoding algorithms marked true in a dictionary option by their descriptions,
 * joined with " / " in the dictionary's enumeration order.
 */
using Quaneno.Bin.Core;
using Quaneno.Core;
using Quaneno.Util;
using System.Collections.Generic;
using System.Linq;
using System.Text;


namespace Quaneno.Bin.Html.OptionFields.Spi
{
    class SpiMidiTimbreField : AbstractOptionField
    {
        private readonly OptionItem optionid;

        public SpiMidiTimbreField(OptionItem optionid)
        {
            this.optionid = optionid;
        }

        public override IResult GetOption(IGetOptionable target, IBinFileWrap binfile)
        {
            var option = target.GetOption(optionid) as ITypeResult<Dictionary<VoiceEncodingAlgorithm, bool>>;

            if (option != null)
            {
                var timbres = new List<VoiceEncodingAlgorithm>();
                foreach (var timbre in option.Value)
                {
                    if (timbre.Value == true)
                    {
                        timbres.Add(timbre.Key);
                    }
                }


                // When none are marked, chips in the GTA series show "N/A" and other chips get
                // null.
                if (timbres.Count == 0)
                {
                    if (ChipModel_SpiFlash.GTA.Contains(binfile.GetChip().ChipSeries))
                    {
                        return new ChangeTextResult("N/A", option);
                    }
                    else
                    {
                        return null;
                    }
                }
                var timbreFormatter = new StringBuilder();
                foreach (var item in timbres)
                {
                    timbreFormatter.AppendFormat(" / {0}", item.GetDescription());
                }
                // Each item appends " / name" and the first two characters are then cut, so
                // algorithms A and B give " A / B".
                return new ChangeTextResult(timbreFormatter.ToString(2, timbreFormatter.Length - 2), option);

            }

            // A missing option, or a result of another type, gives null.
            return null;

        }

    }
}
