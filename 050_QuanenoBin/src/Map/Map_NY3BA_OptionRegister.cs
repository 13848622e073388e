/*
 * Fills the NY3BA chip-wide option table with Voltage, InternalFrequency and PlaySpeedFast. Unlike
 * NY3AA, InternalFrequency here is a MultiRegister that turns a raw code into a frequency value
 * through a table, instead of exposing the raw integer.
 */
using Quaneno.Bin.Core;
using Quaneno.Bin.Core.Options;
using System.Collections.Generic;

namespace Quaneno.Bin.Map
{
    internal class Map_NY3BA_OptionRegister : BaseOptionRegister
    {
        internal Map_NY3BA_OptionRegister()
        {
            this[OptionItem.Voltage] = new Register<VoltageType>(VoltageType.V30, new Dictionary<int, VoltageType> {
                { 0x30, VoltageType.V30},
                { 0x45, VoltageType.V45}
                }, 0x2200, 0, 8);

            // The two IntRegister arguments together supply the code looked up in this table. The
            // 18 codes from 0x0 to 0x11 give values falling from 17500 to 4100; for example, code
            // 0x4 yields 10000. The default 17500 is the value of code 0.
            this[OptionItem.InternalFrequency] = new MultiRegister<long>(17500, new Dictionary<int, long> {
                { 0x0, 17500},
                { 0x1, 14700},
                { 0x2, 12700},
                { 0x3, 11200},
                { 0x4, 10000},
                { 0x5, 9000},
                { 0x6, 8200},
                { 0x7, 7500},
                { 0x8, 7000},
                { 0x9, 6500},
                { 0xA, 6000},
                { 0xB, 5600},
                { 0xC, 5300},
                { 0xD, 5000},
                { 0xE, 4700},
                { 0xF, 4500},
                { 0x10, 4300},
                { 0x11, 4100}
            }, new IntRegister(0x2100, 5, 3), new IntRegister(0x2101, 0, 1));

            this[OptionItem.PlaySpeedFast] = new Register<PlaySpeedFastType>(PlaySpeedFastType.Normal, new Dictionary<int, PlaySpeedFastType> {
                { 0, PlaySpeedFastType.Normal},
                { 1, PlaySpeedFastType.Fast}
                }, 0x210E, 6, 1);
        }
    }
}
