/*
 * Exposes one IIR filter's settings as public properties that read and write straight through to
 * an internal BaseIIRFilterConfigure, which holds the actual values.
 */
using Quaneno.Audio.Encode.Util;
using System;

namespace Quaneno.Audio.Encode
{
    public class FilterConfigure
    {
        internal BaseIIRFilterConfigure Configure;

        public FilterConfigure()
        {
            Configure = new BaseIIRFilterConfigure();
        }

        /// <summary>
        /// The underlying field is an int, so the enum is cast in both directions, and an int with
        /// no matching member reads back as an undefined FilterType value.
        /// </summary>
        public FilterType Type
        {
            get => (FilterType)Configure.IIRFilterType;
            set => Configure.IIRFilterType = (int)value;
        }

        public int Frequency1
        {
            get => Configure.Frequency1;
            set => Configure.Frequency1 = value;
        }

        public double Gain1
        {
            get => Configure.Gain1;
            set => Configure.Gain1 = value;
        }

        public int Frequency2
        {
            get => Configure.Frequency2;
            set => Configure.Frequency2 = value;
        }

        public double Gain2
        {
            get => Configure.Gain2;
            set => Configure.Gain2 = value;
        }
    }
}
