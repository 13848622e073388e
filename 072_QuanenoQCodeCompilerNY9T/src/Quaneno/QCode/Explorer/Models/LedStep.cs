/*
 * Holds one LED step's PLAYA part and PWM part, each as a model, an extension and per-pin
 * channels. Either model may be VioModel.Unset, but a null model or an extension other than 1, 2,
 * 4 or 8 throws ArgumentException. For a set action model, channel values above Channels.Length-1
 * become -1; with 3 channels, a value of 3 becomes -1. For a set PWM model, flags at indexes from
 * Channels.Length-1 upward are cleared; with 3 channels, flags 2 and beyond become false. The
 * caller's arrays are kept and edited in place.
 */
namespace Quaneno.QCode.Explorer.Models
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    public class LedStep : ILedStep
    {
        public VioModel ActVio;
        public readonly int ActExt;
        public int[] ActChannels;
        public VioModel PwmVio;
        public readonly int PwmExt;
        public bool[] PwmChannels;
        private static readonly List<int> ValidExtensions = new List<int>(new int[] { 1, 2, 4, 8 });

        public LedStep(VioModel actVio, int actExt, int[] actChannels,
            VioModel pwmVio, int pwmExt, bool[] pwmChannels)
        {
            if(actVio == null || pwmVio == null)
            {
                throw new ArgumentException("Wrong VioModel of LedStep");
            }

            if (!LedStep.ValidExtensions.Contains(actExt) || !LedStep.ValidExtensions.Contains(pwmExt))
            {
                throw new ArgumentException("Wrong extension of LedStep");
            }

            this.ActVio = actVio;
            this.ActExt = actExt;
            this.ActChannels = actChannels;

            if (this.ActVio != null && this.ActVio != VioModel.Unset)
            {
                // Values equal to max remain, since Codegen reads them back as Channels[value +
                // 1].
                var max = this.ActVio.Channels.Length - 1;
                for (int i = 0; i < this.ActChannels.Length; i++)
                {
                    if(this.ActChannels[i] > max)
                    {
                        this.ActChannels[i] = -1;
                    }
                }
            }

            this.PwmVio = pwmVio;
            this.PwmExt = pwmExt;
            this.PwmChannels = pwmChannels;

            if (this.PwmVio != null && this.PwmVio != VioModel.Unset)
            {
                // Uses i >= max, so the flag at index max is cleared as well.
                var max = this.PwmVio.Channels.Length - 1;
                for (int i = 0; i < this.PwmChannels.Length; i++)
                {
                    if (i >= max)
                    {
                        this.PwmChannels[i] = false;
                    }
                }
            }
        }
    }
}
