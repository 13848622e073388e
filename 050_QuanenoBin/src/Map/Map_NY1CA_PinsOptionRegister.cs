/*
 * Gives the NY1CA chip its own pin-input-type field for four pins: OKY1, IO1, IO2 and IO3. It does
 * this by installing a nested register set for each pin after the NY1BA constructor has run. Each
 * nested class inherits its NY1BA counterpart and reassigns only PinInputType, leaving any other
 * entries to the base class. All four fields use the same four-entry table of raw codes 0–3.
 */
namespace Quaneno.Bin.Map;

using Quaneno.Bin.Core;
using Quaneno.Bin.Core.Options;
using System.Collections.Generic;

internal class Map_NY1CA_PinsOptionRegister : Map_NY1BA_PinsOptionRegister
{
    internal Map_NY1CA_PinsOptionRegister()
    {
        this[PinType.OKY1] = new Map_NY1CA_OKY1_OptionRegister();
        this[PinType.IO1] = new Map_NY1CA_IO1_OptionRegister();
        this[PinType.IO2] = new Map_NY1CA_IO2_OptionRegister();
        this[PinType.IO3] = new Map_NY1CA_IO3_OptionRegister();
    }
    internal class Map_NY1CA_OKY1_OptionRegister : Map_NY1BA_OKY1_OptionRegister
    {
        internal Map_NY1CA_OKY1_OptionRegister()
        {
            // Two bits, 1–2, at offset 1 * 256 + 0 (256) give raw codes 0–3; for example, raw 2
            // reads as Floating.
            this[OptionItem.PinInputType] = new Register<PinInputType>(
                PinInputType.CDS_M1,
                new Dictionary<int, PinInputType>
                {
                    { 0, PinInputType.CDS },
                    { 1, PinInputType.CDS_K330 },
                    { 2, PinInputType.Floating },
                    { 3, PinInputType.K330 }
                },
                1 * 256 + 0,
                startBit: 1,
                length: 2
            );
        }
    }
    internal class Map_NY1CA_IO1_OptionRegister : Map_NY1BA_IO1_OptionRegister
    {
        internal Map_NY1CA_IO1_OptionRegister()
        {
            this[OptionItem.PinInputType] = new Register<PinInputType>(
                PinInputType.CDS_M1,
                new Dictionary<int, PinInputType>
                {
                    { 0, PinInputType.CDS },
                    { 1, PinInputType.CDS_K330 },
                    { 2, PinInputType.Floating },
                    { 3, PinInputType.K330 }
                },
                1 * 256 + 1,
                startBit: 1,
                length: 2
            );
        }
    }
    internal class Map_NY1CA_IO2_OptionRegister : Map_NY1BA_IO2_OptionRegister
    {
        internal Map_NY1CA_IO2_OptionRegister()
        {
            // IO1 (bits 1–2) and IO2 (bits 5–6) share offset 257 without overlapping, and IO3
            // takes bit 7 of the same value.
            this[OptionItem.PinInputType] = new Register<PinInputType>(
                PinInputType.CDS_M1,
                new Dictionary<int, PinInputType>
                {
                    { 0, PinInputType.CDS },
                    { 1, PinInputType.CDS_K330 },
                    { 2, PinInputType.Floating },
                    { 3, PinInputType.K330 }
                },
                1 * 256 + 1,
                startBit: 5,
                length: 2
            );
        }
    }
    internal class Map_NY1CA_IO3_OptionRegister : Map_NY1BA_IO3_OptionRegister
    {
        internal Map_NY1CA_IO3_OptionRegister()
        {
            // Bits 1–2 and 5–6 of offset 257 are already used by IO1 and IO2. IO3's two-bit code
            // is therefore split across bit 7 of 257 and bit 0 of 258, and the two one-bit pieces
            // together supply the four raw codes in the table.
            this[OptionItem.PinInputType] = new MultiRegister<PinInputType>
            (
                PinInputType.CDS_M1,
                new Dictionary<int, PinInputType>
                {
                    { 0, PinInputType.CDS },
                    { 1, PinInputType.CDS_K330 },
                    { 2, PinInputType.Floating },
                    { 3, PinInputType.K330 }
                },
                new IntRegister(1 * 256 + 1, 7, 1),
                new IntRegister(1 * 256 + 2, 0, 1)
            );
        }
    }
}
