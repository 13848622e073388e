/*
 * Reassigns two option fields on top of the inherited NY1BA map: output current and output
 * voltage. Both are stored at offset 1 * 256 + 28 (284). The base constructor runs first, so these
 * assignments follow any made there.
 */
namespace Quaneno.Bin.Map;

using Quaneno.Bin.Core.Options;
using Quaneno.Bin.Core;
using System.Collections.Generic;

internal class Map_NY1CA_OptionRegister : Map_NY1BA_OptionRegister
{
    internal Map_NY1CA_OptionRegister()
    {
        this[OptionItem.OutputCurrent] = new Register<CurrentType>(
            CurrentType.A20000,
            new Dictionary<int, CurrentType>
            {
                { 0, CurrentType.A20000 },
                { 1, CurrentType.A30000 }

            },
            1 * 256 + 28,
            startBit: 0,
            length: 1
        );
        // Bits 4–5 hold four raw codes, 0–3, and stay clear of the current field's bit 0 at the
        // same offset.
        this[OptionItem.OutputVoltage] = new Register<VoltageType>(
            VoltageType.V35,
            new Dictionary<int, VoltageType>
            {
                { 0, VoltageType.V26 },
                { 1, VoltageType.V30 },
                { 2, VoltageType.V33 },
                { 3, VoltageType.V35 }
            },
            1 * 256 + 28,
            startBit: 4,
            length: 2
        );
    }
}
