/*
 * Wraps a chip-specific MIDI config as a container-file option set and converts it to the option
 * set of another chip family. Convert dispatches on the target family: VALRATRA goes to the NY7
 * conversion, and any unlisted family returns null. GetQMidiConfig runs that conversion and hands
 * its result to Services.GetQMidiConfig. Both are explicit interface implementations, reachable
 * only through IConvertQmdFileConfig.
 */
using System;
using Quaneno.Core;
using Quaneno.MIDIConverter.Utils;

namespace Quaneno.MIDIConverter.Core
{
    public abstract class AbstractQmdFileConfig<T> : IQmdFileConfig, IConvertQmdFileConfig where T : AbstractQMidiConfig
    {
        internal T Config { get; }

        public bool IsFullMidi { get; protected set; }

        public abstract ChipFamily ChipFamily { get; }
        internal abstract IxbeZoQmdConfig IxbeZoQmdConfiConvert();
        internal abstract NY6QmdConfig NY6QmdConfiConvert();
        internal abstract NY7QmdConfig NY7QmdConfiConvert();
        internal abstract NX1QmdConfig NX1QmdConfiConvert();

        internal AbstractQmdFileConfig(T config)
        {
            this.Config = config;
        }

        IQmdFileConfig IConvertQmdFileConfig.Convert(ChipFamily targetChipFamily)
        {
            switch(targetChipFamily)
            {
                case ChipFamily.IxbeZo:
                    return IxbeZoQmdConfiConvert();
                case ChipFamily.NY6:
                    return NY6QmdConfiConvert();
                case ChipFamily.VALRATRA:
                    return NY7QmdConfiConvert();
                case ChipFamily.NX1:
                    return NX1QmdConfiConvert();
                default:
                    return null;
            }
        }

        AbstractQMidiConfig IConvertQmdFileConfig.GetQMidiConfig(ChipFamily targetChipFamily)
        {
            return Services.GetQMidiConfig(((IConvertQmdFileConfig)this).Convert(targetChipFamily));
        }
    }
}
