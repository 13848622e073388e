/*
 * Answers whether an output pin is busy-low from the OutputBusyLow flags of the source's output
 * pins. The flags are read from INY45IoInfo on first use and cached.
 */
using System;
using System.Linq;

using Quaneno.QCode.Compiler.NY45;
using Quaneno.QCode.Compiler.NY45.IOPinMappings;
using Quaneno.QCode.Syntax.Transform;

namespace Quaneno.QCode.Compiler.NY45.QcConverter
{
    class NY5ToNX1PinBusyLowSetting : IPinBusyLowSetting
    {
        public NY5ToNX1PinBusyLowSetting(IServiceProvider provider)
        {
            this.provider = provider;
        }

        /// <summary>
        /// An index at or beyond the number of output pins counts as busy-low. For example, with 4
        /// output pins, index 4 returns true.
        /// </summary>
        public bool IsPinBusyLow(int outputPinIndex)
        {
            if (outputPinIndex >= BusyLowArray.Length)
            {
                return true;
            }

            return BusyLowArray[outputPinIndex];
        }

        /// <summary>
        /// The array loads lazily, so the IO info service is not queried until the first call.
        /// Later calls reuse the same array.
        /// </summary>
        private bool[] BusyLowArray => busyLowArray ?? (busyLowArray = LoadBusyLowArrayFromIoInfo());

        private bool[] LoadBusyLowArrayFromIoInfo()
        {
            Pin[] outPins = provider.GetService<INY45IoInfo>().OutputPins.ToArray();
            var busyLowArray = new bool[outPins.Length];
            // Entry i matches the i-th pin in the order OutputPins yields them.
            for (int i = 0; i < outPins.Length; i++)
            {
                busyLowArray[i] = outPins[i].OutputBusyLow;
            }

            return busyLowArray;
        }

        private bool[] busyLowArray;
        private IServiceProvider provider;
    }
}
