/*
 * Turns PWM action channels into one flat stream of byte pairs. Each pair is a value byte followed
 * by a type byte; in single-channel output, for example, 1 marks duty-on ticks, 0 duty-off ticks,
 * 2 an action mark number and 3 repeat or end codes. The public Convert overloads validate their
 * input, let PwmOutputAnalyzer cut the channel or channels into slices, append an end-state slice
 * and an information slice, then encode every slice with the private generators and join the
 * pieces into ConvertBytes. Each encoded piece is also stored back on its slice, and only after
 * that do the list writers run, printing those stored bytes as commented DW words beside the slice
 * times and levels. Durations are counted in ticks of settings.TimeBase, at most 255 ticks per
 * word, with longer spans expressed through extra words.
 */
using System;
using System.IO;
using System.Collections.Generic;
using Quaneno.Action.Core;
using Quaneno.ActionConverter;
using Quaneno.ActionConverter.Action;

namespace Quaneno.Action.ActionConverter
{
    /// <summary>
    /// Holds no instance state besides the version constant; each Convert call builds its own
    /// slices and byte lists.
    /// </summary>
    public class PwmOutputConverter
    {
        /// <summary>
        /// Emitted as the file type and version entry at the very end of each stream: as a lone
        /// byte in single-channel output and as the pair (4, 1) in multi-channel output.
        /// </summary>
        private const int version = 4;

        /// <summary>
        /// Encodes an action mark as the pair (mark number, 2); a null mark or a number of zero or
        /// less gives null, which Convert treats as "emit nothing". The number is cast to a byte,
        /// so only its low eight bits are kept.
        /// </summary>
        private List<byte> GenerateMarkBytes( IMark mark )
        {
            List<byte> byteArray = null;

            if( mark != null && mark.Number > 0 )
            {
                byteArray = new List<byte>{
                    (byte)mark.Number,
                    ( byte )2
                };
            }
            return byteArray;
        }

        /// <summary>
        /// Encodes a duty-on span as tick-count words of type 1, optionally compressed with type-3
        /// repeat words. The result is a list of (value, type) pairs in output order, or null when
        /// there is nothing to encode.
        /// </summary>
        private List<byte> GenerateDutyOnBytes( double level, double duration, double timeBase, bool period )
        {
            List<byte> byteArray = null;

            // A zero or negative duration or time base yields null rather than an empty list, so
            // callers must check for null before AddRange.
            if( duration > 0 && timeBase > 0 )
            {
                byteArray = new List<byte>();
                // cnt1 is 255, the largest tick count one value byte can hold, so maxDuration is
                // the longest span a single word covers; with a 10 ms time base that is 2550 ms.
                int cnt1 = ( int )( Math.Pow( 2, 8 ) - 1 );
                double maxDuration = timeBase * cnt1;
                // The repeat-compressed form is used only when Period is on, the slice sits fully
                // on (level exactly 100) and the span is longer than one full word; every other
                // case takes the plain path at the end.
                if( period && level == 100 && ( duration > maxDuration ) )
                {
                    // Exact multiples of a full word are handled separately: one full (255, 1)
                    // word is written and the remaining full words are expressed as repeats of it.
                    if( ( duration % maxDuration ) == 0 )
                    {
                        int totalFullCount = ( int )( duration / maxDuration );
                        byteArray.Add( 255 );
                        byteArray.Add( 1 );
                        // One full block has just been written explicitly, so only the rest are
                        // counted as repeats. Example: 7650 ms at 10 ms ticks gives 3 blocks, one
                        // written as 0x1FF and 2 left for repeat words.
                        -- totalFullCount;
                        // cnt2 is 15, the largest count in the low four bits of a repeat byte. The
                        // remaining blocks split into groups of 15 plus a remainder; 40 blocks
                        // give tallCount 2 and delta 10.
                        int cnt2 = ( int )Math.Pow( 2, 4 ) - 1;
                        int tallCount = totalFullCount / cnt2;
                        int delta = totalFullCount - cnt2 * tallCount;
                        if( delta > 0 )
                        {
                            // The remainder is written in binary, padded to four digits and
                            // prefixed with 0010, forming the repeat byte; delta 10 gives "1010",
                            // then "00101010", which is 0x2A with type 3 and prints as 0x32A.
                            string s = System.Convert.ToString( delta, 2 );
                            if( s.Length < 4 )
                            {
                                for( ; s.Length < 4; s = "0" + s );
                            }
                            else
                            {
                                if( s.Length > 4 )
                                    s = "1111";
                            }

                            s = "0010" + s;
                            byte b = System.Convert.ToByte( s, 2 );
                            byteArray.Add( b );
                            byteArray.Add( 3 );
                        }

                        // Each full group of 15 repeats is one word 0x2F with type 3, printed as
                        // 0x32F.
                        for( int i = 0; i < tallCount; i ++ )
                        {
                            string s = "00101111";
                            byte b = System.Convert.ToByte( s, 2 );
                            byteArray.Add( b );
                            byteArray.Add( 3 );
                        }
                    }
                    else
                    {
                        // Not an exact multiple: the partial part is written first as its own
                        // type-1 word, and the full blocks follow only as repeat words with no
                        // explicit 255 word. Example: 6000 ms at 10 ms ticks gives 2 full blocks
                        // and 900 ms left, so 90 ticks, emitted as 0x15A then 0x322.
                        int totalFullCount = ( int )( duration / maxDuration );
                        double restDuration = duration - totalFullCount * maxDuration;
                        int restCount = ( int )( restDuration / timeBase );
                        // A leftover fraction of a tick rounds the count up, so 905 ms at 10 ms
                        // ticks becomes 91 ticks rather than 90.
                        if( ( restDuration % timeBase ) != 0 )
                            ++restCount;
                        if( restCount > 0 )
                        {
                            byteArray.Add( ( byte )restCount );
                            byteArray.Add( 1 );
                        }

                        int cnt2 = ( int )Math.Pow( 2, 4 ) - 1;
                        int tallCount = totalFullCount / cnt2;
                        int delta = totalFullCount - cnt2 * tallCount;
                        if( delta > 0 )
                        {
                            string s = System.Convert.ToString( delta, 2 );
                            if( s.Length < 4 )
                            {
                                for( ; s.Length < 4; s = "0" + s );
                            }
                            else
                            {
                                if( s.Length > 4 )
                                    s = "1111";
                            }
                            s = "0010" + s;
                            byte b = System.Convert.ToByte( s, 2 );
                            byteArray.Add( b );
                            byteArray.Add( 3 );
                        }

                        for( int i = 0; i < tallCount; i ++ )
                        {
                            string s = "00101111";
                            byte b = System.Convert.ToByte( s, 2 );
                            byteArray.Add( b );
                            byteArray.Add( 3 );
                        }
                    }
                }
                else
                {
                    // Plain path: full 255-tick words come after one leading partial word. Example
                    // at 10 ms ticks: 2600 ms gives tallCount 1 and 50 ms left, so (5, 1) then
                    // (255, 1), printed 0x105, 0x1FF; 2550 ms leaves no remainder and gives only
                    // (255, 1).
                    double tmp = duration / ( timeBase * cnt1 );
                    int tallCount = ( int )tmp;
                    double delta = duration - ( timeBase * cnt1 ) * tallCount;
                    int dcnt = ( int )( delta / timeBase );
                    if( ( delta % timeBase ) != 0 )
                        ++dcnt;

                    
                    // No partial word is written when the duration is an exact multiple of 2550 ms
                    // worth of ticks or when the rounded count is zero.
                    if( dcnt > 0 )
                    {
                        byteArray.Add( ( byte )dcnt );
                        byteArray.Add( 1 );
                    }

                    for( int i = 0; i < tallCount; i ++ )
                    {
                        byteArray.Add( 255 );
                        byteArray.Add( 1 );
                    }
                }
            }

            return byteArray;
        }

        /// <summary>
        /// Mirrors GenerateDutyOnBytes for the off part of a slice: counts carry type 0 instead of
        /// 1, and repeat compression is chosen when the given level is exactly 0 rather than 100.
        /// Repeat words still use type 3.
        /// </summary>
        private List<byte> GenerateDutyOffBytes( double level, double duration, double timeBase, bool period )
        {
            List<byte> byteArray = null;

            if( duration > 0 && timeBase > 0 )
            {
                byteArray = new List<byte>();
                int cnt1 = ( int )( Math.Pow( 2, 8 ) - 1 );
                double maxDuration = timeBase * cnt1;
                // The level tested here comes from the caller; Convert passes the enclosing slice
                // level, so compression applies only to slices that are fully off.
                if( period && level == 0 && ( duration > maxDuration ) )
                {
                    if( ( duration % maxDuration ) == 0 )
                    {
                        int totalFullCount = ( int )( duration / maxDuration );
                        byteArray.Add( 255 );
                        // The first full block is a type-0 word, printed as 0x0FF in the list
                        // file.
                        byteArray.Add( 0 );
                        -- totalFullCount;
                        int cnt2 = ( int )Math.Pow( 2, 4 ) - 1;
                        int tallCount = totalFullCount / cnt2;
                        int delta = totalFullCount - cnt2 * tallCount;
                        if( delta > 0 )
                        {
                            string s = System.Convert.ToString( delta, 2 );
                            if( s.Length < 4 )
                            {
                                for( ; s.Length < 4; s = "0" + s );
                            }
                            else
                            {
                                if( s.Length > 4 )
                                    s = "1111";
                            }
                            s = "0010" + s;
                            byte b = System.Convert.ToByte( s, 2 );
                            byteArray.Add( b );
                            byteArray.Add( 3 );
                        }

                        for( int i = 0; i < tallCount; i ++ )
                        {
                            string s = "00101111";
                            byte b = System.Convert.ToByte( s, 2 );
                            byteArray.Add( b );
                            byteArray.Add( 3 );
                        }
                    }
                    else
                    {
                        // Same split as the duty-on case: 6000 ms at 10 ms ticks becomes (90, 0)
                        // followed by a single repeat word 0x22 with type 3.
                        int totalFullCount = ( int )( duration / maxDuration );
                        double restDuration = duration - totalFullCount * maxDuration;
                        int restCount = ( int )( restDuration / timeBase );
                        if( ( restDuration % timeBase ) != 0 )
                            ++restCount;
                        if( restCount > 0 )
                        {
                            byteArray.Add( ( byte )restCount );
                            byteArray.Add( 0 );
                        }

                        int cnt2 = ( int )Math.Pow( 2, 4 ) - 1;
                        int tallCount = totalFullCount / cnt2;
                        int delta = totalFullCount - cnt2 * tallCount;
                        if( delta > 0 )
                        {
                            string s = System.Convert.ToString( delta, 2 );
                            if( s.Length < 4 )
                            {
                                for( ; s.Length < 4; s = "0" + s );
                            }
                            else
                            {
                                if( s.Length > 4 )
                                    s = "1111";
                            }
                            s = "0010" + s;
                            byte b = System.Convert.ToByte( s, 2 );
                            byteArray.Add( b );
                            byteArray.Add( 3 );
                        }

                        for( int i = 0; i < tallCount; i ++ )
                        {
                            string s = "00101111";
                            byte b = System.Convert.ToByte( s, 2 );
                            byteArray.Add( b );
                            byteArray.Add( 3 );
                        }
                    }
                }
                else
                {
                    // Plain path with type-0 words: 2600 ms at 10 ms ticks gives (5, 0) then (255,
                    // 0), printed 0x005, 0x0FF.
                    double tmp = duration / ( timeBase * cnt1 );
                    int tallCount = ( int )tmp;
                    double delta = duration - ( timeBase * cnt1 ) * tallCount;
                    int dcnt = ( int )( delta / timeBase );
                    if( ( delta % timeBase ) != 0 )
                        ++dcnt;

                    if( dcnt > 0 )
                    {
                        byteArray.Add( ( byte )dcnt );
                        byteArray.Add( 0 );
                    }

                    for( int i = 0; i < tallCount; i ++ )
                    {
                        byteArray.Add( 255 );
                        byteArray.Add( 0 );
                    }
                }
            }

            return byteArray;
        }

        /// <summary>
        /// Builds the single-channel end code: a leading 1 bit, then a bit for the final state,
        /// then six zero bits, paired with type 3. A level of 100 or more gives 0xC0 (printed
        /// 0x3C0); anything lower gives 0x80 (printed 0x380).
        /// </summary>
        private List<byte> GenerateEndStateBytes( double level )
        {
            List<byte> byteArray = new List<byte>();
            string s = "1";
            if( level >= 100 )
                s = s + "1";
            else
                s = s + "0";

            s = s + "000000";
            byte b = System.Convert.ToByte( s, 2 );
            byteArray.Add( b );
            byteArray.Add( 3 );
            return byteArray;
        }

        /// <summary>
        /// Writes a human-readable list of the single-channel slices, using the bytes Convert
        /// already attached to each slice and data slice. Lines beginning with a semicolon are
        /// comments and DW lines carry the encoded words.
        /// </summary>
        private void OutputSingleChannelListFile( List<PwmOutputSlice> slices, string filePath, ConvertSettings settings )
        {
            try
            {
                // File.OpenWrite does not truncate an existing file, so the old file is deleted
                // first to keep a longer previous listing from leaving stale text at the end. A
                // failed delete is ignored, and writing then goes over the old content.
                if( File.Exists( filePath ) )
                    File.Delete( filePath );
            }
            catch( Exception )
            {
            }

            string separator;
            string divider;
            // Separator lines are a semicolon followed by 112 '=' characters; divider lines use
            // '-' with the same length.
            int l = 112;
            separator = ";";
            for( int i = 0; i < l; i ++ )
                separator += "=";
            divider = ";";
            for( int i = 0; i < 112; i ++ )
                divider += "-";

            using( StreamWriter sw = new StreamWriter( File.OpenWrite( filePath ) ) )
            {
                sw.WriteLine( separator );
                sw.WriteLine( ";  Action Converter 3.2 [060216.00]" );
                sw.WriteLine( divider );
                // The header shows settings.TimeBase, the tick length the encoders used. Convert
                // derives a separate time base from the frame rate for the analyzer only.
                sw.WriteLine( ";  Time Base = " + settings.TimeBase.ToString( "F3" ) + " ms" );
                sw.WriteLine( string.Format( ";  Frame Rate = {0} Hz", settings.FrameRate ) );
                sw.WriteLine( settings.Period ? ";  Period = On" : ";  Period = Off" );
                sw.WriteLine( separator );
                foreach( PwmOutputSlice slice in slices )
                {
                    switch( slice.Type )
                    {
                        case PwmOutputSliceType.PwmData:
                        {
                            sw.WriteLine( string.Format( ";  Level = {0} %, Time = {1}, Length = {2}", slice.Level, slice.Time, slice.Duration ) );
                            sw.WriteLine( divider );

                            // Splits the slice span by its level percentage for the comment lines
                            // only. Example: Time 0, Duration 100 and Level 30 give duty on at 0
                            // for 30 ms and duty off at 30 for 70 ms.
                            double dutyOnTime = slice.Time;
                            double dutyOnDuration = slice.Duration * ( slice.Level / 100 );
                            double dutyOffTime = slice.Time + dutyOnDuration;
                            double dutyOffDuration = slice.Time + slice.Duration - dutyOffTime;
                            foreach( PwmOutputDataSlice dslice in slice.DataSlices )   
                            {
                                switch( dslice.Type )
                                {
                                    case PwmOutputDataSliceType.DutyOn:
                                        {
                                            sw.WriteLine( string.Format( ";  Duty On, Time = {0} ms, Length = {1} ms", dutyOnTime, dutyOnDuration ) );
                                            sw.WriteLine( divider );
                                            sw.Write( "DW " );
                                            if( dslice.Bytes != null )
                                            {
                                                // Bytes hold (value, type) pairs, and each pair
                                                // prints as one word with the type as its first hex
                                                // digit and the value as two hex digits, so (255, 1)
                                                // becomes 0x1FF and (0x2A, 3) becomes 0x32A.
                                                for( int i = 0; i < dslice.Bytes.Count; i += 2 )
                                                {
                                                    string typeHex = dslice.Bytes[ i + 1 ].ToString( "X1" );
                                                    string valueHex = dslice.Bytes[ i ].ToString( "X2" );
                                                    sw.Write( "0x" + typeHex + valueHex );

                                                    // After every 16th word the line ends, and a new "DW
                                                    // " starts only if more pairs follow, so each DW
                                                    // line holds at most 16 words.
                                                    if( ( 1 + i / 2 ) % 16 == 0 )
                                                    {
                                                        sw.Write( "\r\n" );
                                                        if( i + 2 < dslice.Bytes.Count )
                                                            sw.Write( "DW " );
                                                    }
                                                    else
                                                    {
                                                        // Words within a line are separated by ", ", and the
                                                        // last word of the list ends its line.
                                                        sw.Write( ( i == dslice.Bytes.Count - 2 ) ? "\r\n" : ", " );
                                                    }
                                                }
                                            }

                                            // When an off part follows, a divider separates it;
                                            // otherwise this on part closes the slice with a
                                            // separator.
                                            sw.WriteLine( dutyOffDuration > 0 ? divider : separator );
                                            break;
                                        }

                                    case PwmOutputDataSliceType.DutyOff:
                                        {
                                            sw.WriteLine( string.Format( ";  Duty Off, Time = {0} ms, Length = {1} ms", dutyOffTime, dutyOffDuration ) );
                                            sw.WriteLine( divider );
                                            sw.Write( "DW " );
                                            if( dslice.Bytes != null )
                                            {
                                                for( int i = 0; i < dslice.Bytes.Count; i += 2 )
                                                {
                                                    string typeHex = dslice.Bytes[ i + 1 ].ToString( "X1" );
                                                    string valueHex = dslice.Bytes[ i ].ToString( "X2" );
                                                    sw.Write( "0x" + typeHex + valueHex );

                                                    if( ( 1 + i / 2 ) % 16 == 0 )
                                                    {
                                                        sw.Write( "\r\n" );
                                                        if( i + 2 < dslice.Bytes.Count )
                                                            sw.Write( "DW " );
                                                    }
                                                    else
                                                    {
                                                        sw.Write( ( i == dslice.Bytes.Count - 2 ) ? "\r\n" : ", " );
                                                    }
                                                }
                                            }

                                            sw.WriteLine( separator );
                                            break;
                                        }

                                    case PwmOutputDataSliceType.ActionMark:
                                        {
                                            // The mark is listed at the time of its enclosing
                                            // slice, not at the mark's own offset.
                                            sw.WriteLine( string.Format( ";  Action Mark, Number = {0}, Time = {1} ms", dslice.Mark.Number, slice.Time ) );
                                            sw.WriteLine( divider );
                                            if( dslice.Bytes != null )
                                            {
                                                string markHex = "";
                                                // Bytes print from last to first, with the top byte
                                                // unpadded, so the mark pair (5, 2) prints as 0x205.
                                                for( int i = dslice.Bytes.Count - 1; i >= 0; i -- )
                                                {
                                                    if( i == dslice.Bytes.Count - 1 )
                                                        markHex += dslice.Bytes[ i ].ToString( "X" );
                                                    else
                                                        markHex += dslice.Bytes[ i ].ToString( "X2" );
                                                }
                                                sw.WriteLine( "DW 0x" + markHex );
                                            }
                                            sw.WriteLine( separator );
                                            break;
                                        }
                                }
                            }

                            break;
                        }

                        case PwmOutputSliceType.EndState:
                        {
                            sw.WriteLine( ";  End Code" );
                            sw.WriteLine( divider );
                            // Same reversed printing as marks: the end code (0xC0, 3) prints as
                            // 0x3C0.
                            if( slice.Bytes != null )
                            {
                                string s = "";
                                for( int i = slice.Bytes.Count - 1; i >= 0; i -- )
                                {
                                    if( i == slice.Bytes.Count - 1 )
                                        s += slice.Bytes[ i ].ToString( "X" );
                                    else
                                        s += slice.Bytes[ i ].ToString( "X2" );
                                }
                                sw.WriteLine( "DW 0x" + s );
                            }

                            sw.WriteLine( separator );
                            break;
                        }

                        case PwmOutputSliceType.Information:
                        {
                            sw.WriteLine( ";  File Type And Version" );
                            sw.WriteLine( divider );
                            string s = "";
                            // Convert assigns Bytes to every information slice before this writer
                            // runs. The single version byte 4 prints as 0x4.
                            for( int i = slice.Bytes.Count - 1; i >= 0; i -- )
                            {
                                if( i == slice.Bytes.Count - 1 )
                                    s += slice.Bytes[ i ].ToString( "X" );
                                else
                                    s += slice.Bytes[ i ].ToString( "X2" );
                            }
                            sw.WriteLine( "DW 0x" + s );
                            sw.WriteLine( separator );
                            break;
                        }
                    }
                }
                sw.Flush();
                sw.Close();
            }
        }

        /// <summary>
        /// Encodes one multi-channel duty span: first the packed pin states as type-1 bytes, then
        /// the span length as type-0 tick words, with optional type-3 repeats. Returns null for a
        /// zero or negative duration or time base.
        /// </summary>
        private List<byte> GetMultiChannelDutyBytes( Dictionary<string, string> pinsState, double duration, double timeBase, bool period )
        {
            List<byte> byteArray = null;

            if( duration > 0 && timeBase > 0 )
            {
                byteArray = new List<byte>();
                List<byte> pinsBytes = new List<byte>();
                string pinsFlag = "";
                foreach( KeyValuePair<string, string> pinState in pinsState )
                {
                    // Each pin value is prepended, so the first pin taken from the dictionary
                    // becomes the lowest bit. Eight single-digit values fill one byte; pins "1",
                    // "0", "1" give "101".
                    pinsFlag = pinState.Value + pinsFlag;
                    if( pinsFlag.Length == 8 )
                    {
                        byte b = System.Convert.ToByte( pinsFlag, 2 );
                        pinsBytes.Add( b );
                        pinsBytes.Add( 1 );
                        pinsFlag = "";
                    }
                }
                // Leftover pins are padded with leading zeros to a full byte, so "101" becomes
                // "00000101", which is 0x05, emitted as (5, 1).
                if( pinsFlag != "" )
                {
                    for( ; pinsFlag.Length % 8 != 0; pinsFlag = "0" + pinsFlag );
                    byte b = System.Convert.ToByte( pinsFlag, 2 );
                    pinsBytes.Add( b );
                    pinsBytes.Add( 1 );
                }
                
                // Pin bytes always come before the duration words in the pair list.
                byteArray.AddRange( pinsBytes );

                int cnt1 = ( int )( Math.Pow( 2, 8 ) - 1 );
                double maxDuration = timeBase * cnt1;
                // Unlike the single-channel encoders, this path has no level condition and no
                // separate exact-multiple case. A partial tick word, if any, comes first and the
                // full blocks follow only as repeat words.
                if( period && duration > maxDuration )
                {
                    int totalFullCount = ( int )( duration / maxDuration );
                    double restDuration = duration - totalFullCount * maxDuration;
                    // Leftover time rounds up to whole ticks; 900 ms at 10 ms ticks gives 90 and
                    // 905 ms gives 91.
                    int restCount = ( int )( restDuration / timeBase );
                    if( ( restDuration % timeBase ) != 0 )
                        ++restCount;
                    if( restCount > 0 )
                    {
                        byteArray.Add( ( byte )restCount );
                        byteArray.Add( 0 );
                    }

                    // Full blocks split into groups of 15 (written as 0x2F) plus a remainder
                    // written as 0x20 plus the remainder, all with type 3. For example, 17 blocks
                    // give one 0x21 word and one 0x2F word.
                    int cnt2 = ( int )Math.Pow( 2, 4 ) - 1;
                    int tallCount = totalFullCount / cnt2;
                    int delta = totalFullCount - cnt2 * tallCount;
                    if( delta > 0 )
                    {
                        string s = System.Convert.ToString( delta, 2 );
                        if( s.Length < 4 )
                        {
                            for( ; s.Length < 4; s = "0" + s );
                        }
                        else
                        {
                            if( s.Length > 4 )
                                s = "1111";
                        }
                        s = "0010" + s;
                        byte b = System.Convert.ToByte( s, 2 );
                        byteArray.Add( b );
                        byteArray.Add( 3 );
                    }

                    for( int i = 0; i < tallCount; i ++ )
                    {
                        string s = "00101111";
                        byte b = System.Convert.ToByte( s, 2 );
                        byteArray.Add( b );
                        byteArray.Add( 3 );
                    }
                }
                else
                {
                    // Plain path, as in the single-channel encoders: one rounded partial word,
                    // then one (255, 0) word per full block.
                    double tmp = duration / ( timeBase * cnt1 );
                    int tallCount = ( int )tmp;
                    double delta = duration - ( timeBase * cnt1 ) * tallCount;
                    int dcnt = ( int )( delta / timeBase );
                    if( ( delta % timeBase ) != 0 )
                        ++dcnt;

                    if( dcnt > 0 )
                    {
                        byteArray.Add( ( byte )dcnt );
                        byteArray.Add( 0 );
                    }

                    for( int i = 0; i < tallCount; i ++ )
                    {
                        byteArray.Add( 255 );
                        byteArray.Add( 0 );
                    }
                }
            }

            return byteArray;
        }

        /// <summary>
        /// Encodes a multi-channel action mark as (number, 2), or null for numbers of zero or less.
        /// The cast keeps only the low eight bits.
        /// </summary>
        private List<byte> GetMultiChannelActionMarkBytes( int number )
        {
            List<byte> byteArray = null;

            if( number > 0 )
            {
                byteArray = new List<byte>{
                    ( byte )number,
                    ( byte )2
                };
            }
            return byteArray;
        }

        /// <summary>
        /// Writes the multi-channel list file. It differs from the single-channel writer in that it
        /// skips entries with no bytes, prints each data slice's own time, length and level, and
        /// does not put separators between duty entries.
        /// </summary>
        private void OutputMultiChannelDetailList( string filePath, ConvertSettings settings, List<MultiPwmOutputSlice> multiActionDataSlices )
        {
            try
            {
                // Deleted first for the same reason as in the single-channel writer:
                // File.OpenWrite does not truncate an existing file.
                if( File.Exists( filePath ) )
                    File.Delete( filePath );
            }
            catch( Exception )
            {
            }

            string separator;
            string divider;
            int l = 112;
            separator = ";";
            for( int i = 0; i < l; i ++ )
                separator += "=";
            divider = ";";
            for( int i = 0; i < 112; i ++ )
                divider += "-";

            using( StreamWriter sw = new StreamWriter( File.OpenWrite( filePath ) ) )
            {
                sw.WriteLine( separator );
                sw.WriteLine( ";  Action Converter 3.2 [060216.00]" );
                sw.WriteLine( divider );
                // The same header layout as the single-channel list, including the tick length
                // used for encoding.
                sw.WriteLine( ";  Time Base = " + settings.TimeBase.ToString( "F3" ) + " ms" );
                sw.WriteLine( string.Format( ";  Frame Rate = {0} Hz", settings.FrameRate ) );
                sw.WriteLine( settings.Period ? ";  Period = On" : ";  Period = Off" );
                sw.WriteLine( separator );
                foreach( MultiPwmOutputSlice mslice in multiActionDataSlices )
                {
                    switch( mslice.Type )
                    {
                        case PwmOutputSliceType.PwmData:
                        {
                            foreach( MultiPwmOutputDataSlice dslice in mslice.DataSlices )
                            {
                                if( dslice.Type == PwmOutputDataSliceType.DutyOn || dslice.Type == PwmOutputDataSliceType.DutyOff )
                                {
                                    // A duty entry with null or empty bytes is left out entirely,
                                    // header line included.
                                    if( dslice.Bytes != null && dslice.Bytes.Count > 0 )
                                    {
                                        sw.WriteLine( dslice.Type == PwmOutputDataSliceType.DutyOff ? string.Format( ";  Duty Off, Time = {0} ms, Length = {1} ms, Level = {2} %", dslice.Time, dslice.Duration, dslice.Level ) : string.Format( ";  Duty On, Time = {0} ms, Length = {1} ms, Level = {2} %", dslice.Time, dslice.Duration, dslice.Level ) );
                                        sw.WriteLine( divider );
                                        sw.Write( "DW " );
                                        // The word printing rules match the single-channel writer:
                                        // type digit then value byte, 16 words per DW line.
                                        for( int i = 0; i < dslice.Bytes.Count; i += 2 )
                                        {
                                            string typeHex = dslice.Bytes[ i + 1 ].ToString( "X1" );
                                            string valueHex = dslice.Bytes[ i ].ToString( "X2" );
                                            sw.Write( "0x" + typeHex + valueHex );

                                            if( ( 1 + i / 2 ) % 16 == 0 )
                                            {
                                                sw.Write( "\r\n" );
                                                if( i + 2 < dslice.Bytes.Count )
                                                    sw.Write( "DW " );
                                            }
                                            else
                                            {
                                                sw.Write( ( i == dslice.Bytes.Count - 2 ) ? "\r\n" : ", " );
                                            }
                                        }
                                    }
                                }
                                else if( dslice.Type == PwmOutputDataSliceType.ActionMark )
                                {
                                    if( dslice.Bytes != null && dslice.Bytes.Count > 0 )
                                    {
                                        // The mark time here is the mark's own offset, whereas the
                                        // single-channel writer uses the slice time.
                                        sw.WriteLine( string.Format( ";  Action Mark, Number = {0}, Time = {1} ms", dslice.Mark.Number, dslice.Mark.Offset ) );
                                        sw.WriteLine( divider );
                                        string markHex = "";
                                        for( int i = dslice.Bytes.Count - 1; i >= 0; i -- )
                                        {
                                            if( i == dslice.Bytes.Count - 1 )
                                                markHex += dslice.Bytes[ i ].ToString( "X" );
                                            else
                                                markHex += dslice.Bytes[ i ].ToString( "X2" );
                                        }
                                        sw.WriteLine( "DW 0x" + markHex );
                                    }
                                }
                            }
                            break;
                        }

                        case PwmOutputSliceType.EndState:
                        {
                            if( mslice.Bytes != null && mslice.Bytes.Count > 0 )
                            {
                                sw.WriteLine( ";  End Code" );
                                sw.WriteLine( divider );
                                string s = "";
                                // The end code bytes are pin bytes, then 0x80, then 3, printed in
                                // reverse. With one pin byte 0x05 that gives 0x38005.
                                for( int i = mslice.Bytes.Count - 1; i >= 0; i -- )
                                {
                                    if( i == mslice.Bytes.Count - 1 )
                                        s += mslice.Bytes[ i ].ToString( "X" );
                                    else
                                        s += mslice.Bytes[ i ].ToString( "X2" );
                                }
                                sw.WriteLine( "DW 0x" + s );
                                sw.WriteLine( separator );
                            }
                            break;
                        }

                        case PwmOutputSliceType.Information:
                        {
                            if( mslice.Bytes != null && mslice.Bytes.Count > 0 )
                            {
                                sw.WriteLine( ";  File Type And Version" );
                                sw.WriteLine( divider );
                                string s = "";
                                // The information pair (4, 1) prints in reverse as 0x104.
                                for( int i = mslice.Bytes.Count - 1; i >= 0; i -- )
                                {
                                    if( i == mslice.Bytes.Count - 1 )
                                        s += mslice.Bytes[ i ].ToString( "X" );
                                    else
                                        s += mslice.Bytes[ i ].ToString( "X2" );
                                }
                                sw.WriteLine( "DW 0x" + s );
                                sw.WriteLine( separator );
                            }
                            break;
                        }
                    }
                }
            }
        }

        public PwmOutputConverter()
        {
        }

        /// <summary>
        /// Converts one channel. Every input problem is collected as an error message before any
        /// work starts, so a caller can see all of them at once, and ConvertBytes is set only on
        /// success.
        /// </summary>
        public ActionConvertResult Convert( IChannel channel, ConvertSettings settings )
        {
            ActionConvertResult result = new ActionConvertResult();

            if( channel == null )
            {
                result.Result = ConvertResult.Fail;
                SignalMessage message = new SignalMessage( Severity.Error, "Channel is null." );
                result.ErrorMessages.Add( message );
            }
            else
            {
                // At least two nodes are required; the end-state step below reads the last node.
                if( channel.Nodes.Count < 2 )
                {
                    result.Result = ConvertResult.Fail;
                    SignalMessage message = new SignalMessage( Severity.Error, "Channel nodes count less than 2." );
                    result.ErrorMessages.Add( message );
                }
            }
            
            // Checked separately from the channel, so a null channel and a null settings object
            // both get reported.
            if( settings == null )
            {
                result.Result = ConvertResult.Fail;
                SignalMessage message = new SignalMessage( Severity.Error, "Settings is null." );
                result.ErrorMessages.Add( message );
            }

            // Conversion runs only if none of the checks above set the result to Fail.
            if( result.Result == ConvertResult.Success )
            {
                // The analyzer gets a tick length derived from the frame rate, so 50 Hz gives 20
                // ms. The encoders below use settings.TimeBase instead.
                double timeBase = 1d / settings.FrameRate * 1000;
                List<PwmOutputSlice> actionDataSlices = PwmOutputAnalyzer.Analysis2( channel, timeBase );
                if( actionDataSlices != null )
                {
                    if( channel.Nodes.Count >= 2 )
                    {
                        // The end state comes from the last node's time and level; the two-node
                        // check repeats the validation above.
                        INode node = channel.Nodes[ channel.Nodes.Count - 1 ];
                        PwmOutputSlice endSlice = new PwmOutputSlice
                        {
                            Type = PwmOutputSliceType.EndState,
                            Time = node.Time,
                            Level = node.Level
                        };
                        actionDataSlices.Add( endSlice );
                    }
                    // The information slice goes last, so the stream ends with the version byte.
                    PwmOutputSlice infoSlice = new PwmOutputSlice
                    {
                        Type = PwmOutputSliceType.Information
                    };
                    actionDataSlices.Add( infoSlice );
                    List<byte> bytes = new List<byte>();
                    // Every slice is encoded in list order, and the bytes are both appended to the
                    // output and stored on the slice for the list writer.
                    foreach( PwmOutputSlice slice in actionDataSlices )
                    {
                        switch( slice.Type )
                        {
                            case PwmOutputSliceType.PwmData:
                            {
                                foreach( PwmOutputDataSlice dslice in slice.DataSlices )
                                {
                                    switch( dslice.Type )
                                    {
                                        case PwmOutputDataSliceType.DutyOn:
                                        {
                                            // Duty-on passes the data slice's own level, which
                                            // decides whether the repeat-compressed form applies.
                                            List<byte> byteArray = GenerateDutyOnBytes( dslice.Level, dslice.Duration, settings.TimeBase, settings.Period );
                                            if( byteArray != null )
                                                bytes.AddRange( byteArray );
                                            dslice.Bytes = byteArray;
                                            break;
                                        }

                                        case PwmOutputDataSliceType.DutyOff:
                                        {
                                            // Duty-off passes the enclosing slice level rather
                                            // than the data slice level; its compressed form is
                                            // chosen only when that level is 0.
                                            List<byte> byteArray = GenerateDutyOffBytes( slice.Level, dslice.Duration, settings.TimeBase, settings.Period );
                                            if( byteArray != null )
                                                bytes.AddRange( byteArray );
                                            dslice.Bytes = byteArray;
                                            break;
                                        }

                                        case PwmOutputDataSliceType.ActionMark:
                                        {
                                            // A mark that encodes to null adds nothing to the
                                            // stream, and its Bytes stays null, so the list writer
                                            // prints no DW line for it.
                                            List<byte> byteArray = GenerateMarkBytes( dslice.Mark );
                                            if( byteArray != null )
                                                bytes.AddRange( byteArray );
                                            dslice.Bytes = byteArray;
                                            break;
                                        }
                                    }
                                }

                                break;
                            }

                            case PwmOutputSliceType.EndState:
                            {
                                List<byte> byteArray = GenerateEndStateBytes( slice.Level );
                                if( byteArray != null )
                                    bytes.AddRange( byteArray );
                                slice.Bytes = byteArray;
                                break;
                            }

                            case PwmOutputSliceType.Information:
                            {
                                // In the single-channel stream the version is one byte with no
                                // type byte after it.
                                byte b = System.Convert.ToByte( version );
                                bytes.Add( b );

                                slice.Bytes = new List<byte> { b };
                                break;
                            }
                        }
                    }
                    result.ConvertBytes = bytes;

                    // The list file is written only when requested and a directory is set, as
                    // "<channel name>.lst" in that directory.
                    if( settings.OutputListFile && settings.ListFileDirectory != string.Empty )
                    {
                        string listFileName = channel.Name + ".lst";
                        string filePath = Path.Combine( settings.ListFileDirectory, listFileName );
                        OutputSingleChannelListFile( actionDataSlices, filePath, settings );
                    }
                }
                else
                {
                    // A null analyzer result is reported as an invalid channel, and no bytes are
                    // produced.
                    result.Result = ConvertResult.Fail;
                    SignalMessage message = new SignalMessage( Severity.Error, "Channel is invalid." );
                    result.ErrorMessages.Add( message );
                }
            }

            return result;
        }

        /// <summary>
        /// Converts several channels into one packed stream where each pin defined in settings gets
        /// one bit. Validation collects errors for the list and every channel before any work
        /// starts.
        /// </summary>
        public ActionConvertResult Convert( List<IChannel> channels, ConvertSettings settings )
        {
            ActionConvertResult result = new ActionConvertResult();

            if( channels == null )
            {
                result.Result = ConvertResult.Fail;
                SignalMessage message = new SignalMessage( Severity.Error, "Channels is null." );
                result.ErrorMessages.Add( message );
            }
            else
            {
                if( channels.Count <= 0 )
                {
                    result.Result = ConvertResult.Fail;
                    SignalMessage message = new SignalMessage( Severity.Error, "No channel can be converted." );
                    result.ErrorMessages.Add( message );
                }
                else
                {
                    foreach( IChannel channel in channels )
                    {
                        // Every channel is checked, so the result lists each channel with fewer
                        // than two nodes.
                        if( channel.Nodes.Count < 2 )
                        {
                            result.Result = ConvertResult.Fail;
                            SignalMessage message = new SignalMessage( Severity.Error, channel.Name + " node count less than 2." );
                            result.ErrorMessages.Add( message );
                        }
                    }
                }
            }

            if( settings == null )
            {
                result.Result = ConvertResult.Fail;
                SignalMessage message = new SignalMessage( Severity.Error, "Settings is null." );
                result.ErrorMessages.Add( message );
            }

            if( result.Result == ConvertResult.Success )
            {
                // Builds one working channel per pin in port and pin order, and that order sets
                // the bit positions in every pin byte. A channel whose label matches no pin is
                // left out.
                List<IChannel> ochannels = new List<IChannel>();
                int cidx = 1;
                foreach( Port port in settings.PortsState.Ports )
                {
                    foreach( Pin pin in port.Pins )
                    {
                        // A pin with an empty label gets an empty placeholder channel.
                        if( pin.CorrespondingActionLabel != string.Empty )
                        {
                            bool hit = false;
                            foreach( IChannel channel in channels )
                            {
                                // Only the first channel with the matching label is used. Its
                                // name, label, marks and nodes are copied into new DefaultChannel,
                                // DefaultMark and GeneralNode objects.
                                if( channel.Label == pin.CorrespondingActionLabel )
                                {
                                    hit = true;
                                    DefaultChannel dchannel = new DefaultChannel();
                                    dchannel.Name = channel.Name;
                                    dchannel.Label = channel.Label;

                                    foreach( IMark mark in channel.Marks )
                                    {
                                        DefaultMark dmark = new DefaultMark();
                                        dmark.Number = mark.Number;
                                        dmark.Offset = mark.Offset;
                                        dmark.ID = mark.ID;
                                        dchannel.Marks.Add( dmark );
                                    }

                                    foreach( INode node in channel.Nodes )
                                    {
                                        GeneralNode dnode = new GeneralNode( node.Time, node.Level, node.Type );
                                        dchannel.Nodes.Add( dnode );
                                    }
                                    ochannels.Add( dchannel );
                                    break;
                                }
                            }

                            // Unmatched and unlabeled pins share one counter, so placeholders are
                            // named Empty_1, Empty_2 and so on in pin order.
                            if( !hit )
                            {
                                DefaultChannel dchannel = new DefaultChannel();
                                dchannel.Name = "Empty_" + cidx.ToString();
                                ochannels.Add( dchannel );
                                ++cidx;
                            }
                        }
                        else
                        {
                            DefaultChannel dchannel = new DefaultChannel();
                            dchannel.Name = "Empty_" + cidx.ToString();
                            ochannels.Add( dchannel );
                            ++cidx;
                        }
                    }
                }

                // As in the single-channel overload, the frame rate drives the analyzer's tick
                // length (50 Hz gives 20 ms), while the encoders use settings.TimeBase.
                double timeBase = 1d / settings.FrameRate * 1000;
                List<MultiPwmOutputSlice> multiActionDataSlices = PwmOutputAnalyzer.Analysis( ochannels, timeBase );
                if( multiActionDataSlices != null )
                {
                    // The end slice carries no time or level; its bytes are built below from the
                    // last node of each working channel.
                    MultiPwmOutputSlice endSlice = new MultiPwmOutputSlice
                    {
                        Type = PwmOutputSliceType.EndState,
                    };
                    multiActionDataSlices.Add( endSlice );

                    MultiPwmOutputSlice infoSlice = new MultiPwmOutputSlice
                    {
                        Type = PwmOutputSliceType.Information
                    };
                    multiActionDataSlices.Add( infoSlice );

                    List<byte> bytes = new List<byte>();
                    foreach( MultiPwmOutputSlice slice in multiActionDataSlices )
                    {
                        switch( slice.Type )
                        {
                            case PwmOutputSliceType.PwmData:
                            {
                                foreach( MultiPwmOutputDataSlice dslice in slice.DataSlices )
                                {
                                    switch( dslice.Type )
                                    {
                                        // On and off spans are encoded the same way; they differ
                                        // only in the pin states each data slice carries.
                                        case PwmOutputDataSliceType.DutyOn:
                                        case PwmOutputDataSliceType.DutyOff:
                                        {
                                            List<byte> byteArray = GetMultiChannelDutyBytes( dslice.PinsStates, dslice.Duration, settings.TimeBase, settings.Period );
                                            dslice.Bytes = byteArray;
                                            if( byteArray != null )
                                                bytes.AddRange( byteArray );
                                            break;
                                        }

                                        case PwmOutputDataSliceType.ActionMark:
                                        {
                                            // Data slices without a mark contribute nothing.
                                            if( dslice.Mark != null )
                                            {
                                                List<byte> byteArray = GetMultiChannelActionMarkBytes( dslice.Mark.Number );
                                                dslice.Bytes = byteArray;
                                                if( byteArray != null )
                                                    bytes.AddRange( byteArray );
                                            }
                                            break;
                                        }
                                    }
                                }

                                break;
                            }

                            case PwmOutputSliceType.EndState:
                            {
                                // Packs one final-state bit per working channel, first channel in
                                // the lowest bit, eight per byte. Unlike the duty pin bytes, these
                                // bytes have no type byte after them.
                                List<byte> pinsBytes = new List<byte>();
                                string pinsFlag = "";
                                foreach( IChannel channel in ochannels )
                                {
                                    if( channel.Nodes.Count >= 2 )
                                    {
                                        INode node = channel.Nodes[ channel.Nodes.Count - 1 ];
                                        // Only a final level of exactly 100 sets the bit.
                                        // Placeholders with fewer than two nodes count as 0.
                                        if( node.Level == 100 )
                                            pinsFlag = "1" + pinsFlag;
                                        else
                                            pinsFlag = "0" + pinsFlag;
                                    }
                                    else
                                        pinsFlag = "0" + pinsFlag;

                                    if( pinsFlag.Length == 8 )
                                    {
                                        byte b = System.Convert.ToByte( pinsFlag, 2 );
                                        pinsBytes.Add( b );
                                        pinsFlag = "";
                                    }
                                }
                                if( pinsFlag != "" )
                                {
                                    // Leftover bits are padded with leading zeros; ten channels
                                    // give one full byte plus one byte holding the last two bits.
                                    for( ; pinsFlag.Length % 8 != 0; pinsFlag = "0" + pinsFlag );
                                    byte b = System.Convert.ToByte( pinsFlag, 2 );
                                    pinsBytes.Add( b );
                                }

                                // The end marker byte is 0x80, followed by type 3, after all the
                                // pin bytes.
                                string endMarkerBits = "1000";
                                endMarkerBits += "0000";
                                byte endMarkerByte = System.Convert.ToByte( endMarkerBits, 2 );

                                // Example: three channels ending at 100, 0 and 100 give pin byte
                                // 0x05, so the end code bytes are 0x05, 0x80, 0x03.
                                List<byte> byteArray = new List<byte>();
                                byteArray.AddRange( pinsBytes );
                                byteArray.Add( endMarkerByte );
                                byteArray.Add( 3 );
                                slice.Bytes.AddRange( byteArray );
                                bytes.AddRange( byteArray );
                                break;
                            }

                            case PwmOutputSliceType.Information:
                            {
                                // In the multi-channel stream the version is written as the pair
                                // (4, 1).
                                byte b = System.Convert.ToByte( version );
                                slice.Bytes.Add( b );
                                slice.Bytes.Add( 1 );
                                bytes.Add( b );
                                bytes.Add( 1 );
                                break;
                            }
                        }
                    }
                    result.ConvertBytes = bytes;

                    // The list file goes to MultiChannelListFileName exactly as given, with no
                    // directory combined into it.
                    if( settings.OutputListFile && settings.MultiChannelListFileName != string.Empty )
                    {
                        string filePath = settings.MultiChannelListFileName;
                        OutputMultiChannelDetailList( filePath, settings, multiActionDataSlices );
                    }
                }
            }
            
            return result;
        }

        public ActionConvertResult Convert( string file, ConvertSettings settings )
        {
            return null;
        }

        public ActionConvertResult Convert( List<string> files, ConvertSettings settings )
        {
            return null;
        }
    }
}
