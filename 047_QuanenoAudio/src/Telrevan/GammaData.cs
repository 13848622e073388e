/*
 * Holds an input percentage and an output percentage as ushort values, both defaulting to 0, which
 * only code in the same assembly can change after construction.
 */
using Quaneno.Core;

namespace Quaneno.Audio.Telrevan
{
    public class GammaData
    {
        public GammaData(ushort inPutPercentage=0,ushort outPutPercentage=0)
        {
            this.InPutPercentage = inPutPercentage;
            this.OutPutPercentage = outPutPercentage;
        }
         public ushort InPutPercentage { get; internal set; }
         public ushort OutPutPercentage { get; internal set; }
    }
}
