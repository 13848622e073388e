/*
 * Formats one instruction's bytes as a single listing line of two-digit hex values, showing
 * relocated bytes as placeholders.
 */
using System.Text;
using Quaneno.Assembly.Chips;

#nullable disable

namespace Quaneno.Assembly.Asm.TELTENIX.Instructions;

/// <summary>
/// Listing data for one machine instruction.
/// </summary>
internal class TelteNixListingData : IListingData
{
    public TelteNixListingData(byte[] data = null)
    {
        this.Data = data;
        // -1 marks that no byte needs relocation.
        this.RelocOffset = -1;
    }

    public TelteNixListingData(byte[] data, IRelocInfo relocInfo)
    {
        this.Data = data;
        this.RelocOffset = relocInfo.TextOffset;
    }

    public int Length => this.Data.Length;

    public byte[] Data { get; set; }

    public int RelocOffset { get; set; }

    public int LineCount => 1;

    public string GetText(int line)
    {
        StringBuilder s = new StringBuilder();
        if (this.RelocOffset == -1)
        {
            foreach (byte b in this.Data)
            {
                s.AppendFormat("{0:X2} ", b);
            }
            return s.ToString();
        }
        // Bytes before the relocation offset appear as hex, and every byte from it on appears as
        // rr, so data 20 00 10 with offset 1 lists as "20 rr rr ".
        for (int ix = 0; ix < this.RelocOffset; ix++)
        {
            s.AppendFormat("{0:X2} ", this.Data[ix]);
        }
        for (int ix = this.RelocOffset; ix < this.Data.Length; ix++)
        {
            s.Append("rr ");
        }
        return s.ToString();
    }

    public override string ToString()
    {
        return this.GetText(0);
    }
}
