/*
 * Marks NX1 bin files as flash type and computes their recommended FDB board name. SPI flash pack
 * files are sized from their device data; every other file gets the smallest board name. Whether
 * the remaining writing count is shown is left to BinFileUtility.
 */
using Quaneno.Bin.Core;
using Quaneno.Bin.Utils;
using Quaneno.Core;
using Quaneno.USBClassLibrary;
using System;
using System.Linq;
using static Quaneno.QWriter.Core.NX1BinFile;

namespace Quaneno.QWriter.Core
{
    internal class NX1FBinFile : NX1BinFile
    {
        public NX1FBinFile( Bin.Core.IBinFile binFile, string filePath )
            : base( binFile, filePath )
        {
        }

        // 1F傳回 true
        public override bool IsFlashType => true;

        public override string RecommendedFDB
        {
            get
            {
                // The display body name must have at least five characters, since only its first
                // five are kept as the name prefix.
                string binPn = Helper.ChangeDisplayBodyName( BinFile.Chip.OtpPN ).Substring( 0, 5 );
                if( IsSpiFlashPackFile )
                {
                    // If the device data can't be read, the length stays 0. The 0 entry then
                    // matches, giving "_EVB-00".
                    int fileDataLength = 0;
                    var devData = BinFile.GetRawData( RawDataType.DevData );
                    if( devData.Ok )
                    {
                        fileDataLength = (int)devData.Buffer.Length;
                    }

                    // Each size is in megabits, and its byte capacity is that value divided by 8.
                    // For example, a 20000000-byte file exceeds 128 (16777216 bytes) but fits 256
                    // (33554432 bytes), so the result is "_EVB-256". The "00" format only pads
                    // values below 10.
                    foreach( var flashSize in new[] { 0, 32, 64, 128, 256, 512 }
                                              .Select( flashSizeM => new
                                              {
                                                  flashSizeM,
                                                  flashSizeByte = flashSizeM * 1024 * 1024 / 8
                                              } )
                                              .Where( e => fileDataLength <= e.flashSizeByte )
                                              .Select( e => e.flashSizeM ) )
                    {
                        return $"{binPn}_EVB-{flashSize:00}";
                    }
                }
                else
                {
                    // Files that aren't SPI flash packs get the smallest board name without
                    // reading any data.
                    return binPn + "_EVB-00";
                }

                // Reached only when the device data is larger than 512 megabits, which is 67108864
                // bytes.
                return "N/A";
            }
        }

        public override bool SupportFdbShowRemainWritingTimes => BinFileUtility.IsWritingTime( BinFile );
    }
}
