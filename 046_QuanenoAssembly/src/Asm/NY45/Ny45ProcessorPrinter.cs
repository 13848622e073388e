/*
 * Writes the chip summary to the listing: processor name and RAM width, program and data ROM
 * ranges, an optional reserved range, and the SRAM/SFR range, each as 8-digit hex. Nothing is
 * written when the body is unknown to the chip manager or is not an IMicronMaskRom.
 */
using System;
using Quaneno.Assembly.Asm.Listings;
using Quaneno.Assembly.Chips;
using Quaneno.Core;
using Quaneno.Assembly.Service;
using Quaneno.Assembly.Asm.Service;
using Quaneno.Assembly.Asm.Internals;

namespace Quaneno.Assembly.Asm.NY45
{
    internal class Ny45ProcessorPrinter
    {
        private readonly IListingWriter _writer;

        public Ny45ProcessorPrinter( IListingWriter writer )
        {
            _writer = writer;
        }

        /// <summary>
        /// ROM ranges end at size - 1, so a program ROM of 0x400 words prints 0x00000000 -
        /// 0x000003FF. The reserved line appears only when its start lies inside program ROM.
        /// </summary>
        public void Print( MaskRomId body )
        {
            var icBody = MicronChipManager.GetChip( body );
            if ( null == icBody )
            {
                return;
            }

            var micronBody = MaskRomManager.GetBody( body ) as IMicronMaskRom;
            if ( null == micronBody )
            {
                return;
            }

            var name = ResourceMode.Instance.Replace( body.ToString() );
            Write( "" );
            Write( string.Format( "PROCESSOR    = {0} ({1} bits)",
                name, micronBody.RamBusWidth ) );

            Write( string.Format( "PROGRAM ROM  = 0x{0:X8} - 0x{1:X8}",
                0, micronBody.ProgramRomSizeInWord - 1 ) );
            Write( string.Format( "DATA ROM     = 0x{0:X8} - 0x{1:X8}",
                0, micronBody.ProgramRomSizeInWord - 1 ) );
            if ( micronBody.ReservedRomStartAddress < micronBody.ProgramRomSizeInWord )
            {
                Write( string.Format( "RESERVED MEM = 0x{0:X8} - 0x{1:X8}",
                    micronBody.ReservedRomStartAddress, micronBody.ReservedRomEndAddress ) );
            }

            Write( string.Format( "SRAM / SFR   = 0x{0:X8} - 0x{1:X8}",
                0, icBody.Sfrs.Sfr.Count ) );
        }

        private void Write( string text )
        {
            _writer.WriteMessage( text );
        }
    }
}
