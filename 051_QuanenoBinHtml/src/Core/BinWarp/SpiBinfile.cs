/*
 * Adapts a bin file whose voice and melody sections come from SPI-specific section types. Its pin
 * list is one P1_OKY pin with no readable options, whatever pins the file holds. CheckKey is read
 * as TimbreAlgorithmType and MidiMode as an integer, and other items go to BinFileWarp.
 */
using Quaneno.Bin.Core;
using Quaneno.Bin.Core.Options;
using System.Collections.Generic;

namespace Quaneno.Bin.Html.Core.BinWarp
{
    class SpiBinfile : BinFileWarp
    {
        public SpiBinfile(IBinFile binfile, IConfig config, Quaneno.Core.OtpId? otpid)
            :base(binfile, config, otpid)
        { }

        public override System.Collections.Generic.IList<ISectionItem> GetVoiceSection()
        {
            return GetSection<SpiVoiceSection>();
        }

        public override System.Collections.Generic.IList<ISectionItem> GetMelodySection()
        {
            return GetSection<SpiMidiSection>();
        }


        /// <summary>
        /// Base pins are never read. The result is a fixed one-element array, so adding to or
        /// removing from it throws.
        /// </summary>
        protected override System.Collections.Generic.IList<IPinWarp> GetPinsFromFile()
        {
            return new IPinWarp[]
            {
                new SpiPin(PinType.P1_OKY, new NoOptionPin())
            };
        }

        public override IResult GetOption(OptionItem option)
        {
            switch (option)
            {
                case OptionItem.CheckKey:
                    return GetFileOption<TimbreAlgorithmType>(option);
                case OptionItem.MidiMode:
                    return GetFileOption<int>(option);
                default:
                    return base.GetOption(option);
            }
        }

        /// <summary>
        /// Empty option source. Every lookup reports nothing found, so the SPI pin never yields a
        /// stored value.
        /// </summary>
        class NoOptionPin : Quaneno.Bin.Core.IOption
        {

            public Quaneno.Bin.Core.Option<T> GetOption<T>(Quaneno.Bin.Core.OptionItem optionItem)
            {
                return null;
            }

            public bool TryGetOption<T>(Quaneno.Bin.Core.OptionItem optionItem, out Quaneno.Bin.Core.Option<T> result)
            {
                result = null;
                return false;
            }
        }
    }
}
