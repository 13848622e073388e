/*
 * Builds the assembler definitions, data tables and voice-file include blocks that configure
 * speech playback, using the compiler's config, voice, conversion, wave-mark, path, IO and
 * ROM-mark services. Collect runs four steps in a fixed order, and each step appends to one of
 * three private lists that the provider properties return. options and wmarkTables both add
 * definitions, voiceTables and wmarkTables both add table collections, and files fills the include
 * list and records ROM start/end labels. The lists are never cleared, so each call to Collect
 * appends a further full set of output.
 */
namespace Quaneno.QCode.Compiler.IxbeZo.CodeGen.Collectors
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Quaneno.Core;
    using Quaneno.QCode.Compiler.CodeGen.Nyasm;
    using Quaneno.QCode.Compiler.IxbeZo.Services;
    using Quaneno.QCode.Compiler.Service;
    using Quaneno.QCode.Compiler.IxbeZo.Model;
    using Quaneno.QCode.Compiler.IxbeZo.Infos;
    using Quaneno.QCode.Compiler.Util;
    using Quaneno.Tools;
    using Quaneno.QCode.Compiler.IxbeZo.IOPinMappings;

    internal class VoiceCollector :
        INyasmDefinitionProvider,
        INyasmContentProvider,
        INyasmTableProvider,
        INyasmFileProvider
    {
        /// <summary>
        /// Returns the internal list itself rather than a copy, so it shows whatever Collect has
        /// appended so far.
        /// </summary>
        public IEnumerable<INyasmDefinition> Definitions { get { return defs; } }

        public IEnumerable<INyasmCodeCollection> Tables { get { return codes; } }

        public IEnumerable<INyasmCodeCollection> Files { get { return includes; } }

        /// <summary>
        /// The order fixes the output order: option definitions come before wave-mark definitions,
        /// and index tables come before wave-mark state tables.
        /// </summary>
        public void Collect( IServiceProvider provider )
        {
            options( provider );
            voiceTables( provider );
            wmarkTables( provider );
            files( provider );
        }

        #region Collect Methods

        void options( IServiceProvider provider )
        {
            var scfg = provider.GetService<IProgramConfigService>();
            var svo = provider.GetService<IVoiceFileService>();
            var sactual = provider.GetService<IConvertedResultService>();
            // Speech is enabled when either the SPH composite option or SPI_VOICE is set.
            var bs = scfg.IsAnySet( CompositeConfigId.SPH ) || scfg.IsAnySet( ConfigId.SPI_VOICE );
            // Because && binds tighter than ||, pause is on for PAUSEV alone, for PAUSE_DOWN
            // alone, or for the PAUSE composite together with at least one of the FG, BG1 or BG2
            // pause options.
            var pause = scfg.IsAnySet( ConfigId.PAUSEV ) ||
                scfg.IsAnySet( CompositeConfigId.PAUSE ) && scfg.IsAnySet( ConfigId.PAUSE_FG, ConfigId.PAUSE_BG1, ConfigId.PAUSE_BG2 ) ||
                scfg.IsAnySet( ConfigId.PAUSE_DOWN );
            // Each set channel option becomes one bit of a mask, with CH0 as bit 0 and CH3 as bit
            // 3; with CH0 and CH2 set, the mask is 0x1 | 0x4 = 0x5.
            var pchannel = new ConfigId[] { ConfigId.PAUSEV_CH0, ConfigId.PAUSEV_CH1, ConfigId.PAUSEV_CH2, ConfigId.PAUSEV_CH3 }
                .Select( ( o, i ) => scfg.IsAnySet( o ) ? 1 << i : 0 )
                .Aggregate( 0, ( p, o ) => p | o );
            // SPI voice playback with SPI pause always adds channel 0 to the pause mask.
            if( scfg.IsAnySet( ConfigId.SPI_VOICE ) && scfg.IsAnySet( ConfigId.SPI_PAUSE ) )
                pchannel |= 0x1;
            // PAUSE_DOWN ORs the voice-channel mask, built with the same bit layout, into the
            // pause channels.
            if( scfg.IsAnySet( ConfigId.PAUSE_DOWN ) )
                pchannel |= new ConfigId[] { ConfigId.VOICE_CH0, ConfigId.VOICE_CH1, ConfigId.VOICE_CH2, ConfigId.VOICE_CH3 }
                    .Select( ( o, i ) => scfg.IsAnySet( o ) ? 1 << i : 0 )
                    .Aggregate( 0, ( p, o ) => p | o );
            // If pause is on but no channel was chosen above, the pause mask falls back to the
            // voice channels; when no voice channel is set either, it stays 0.
            if( pause && pchannel == 0 )
                pchannel = new ConfigId[] { ConfigId.VOICE_CH0, ConfigId.VOICE_CH1, ConfigId.VOICE_CH2, ConfigId.VOICE_CH3 }
                    .Select( ( o, i ) => scfg.IsAnySet( o ) ? 1 << i : 0 )
                    .Aggregate( 0, ( p, o ) => p | o );
            var fg = scfg.IsAnySet( ConfigId.FG_PLAYV );
            var bg1 = scfg.IsAnySet( ConfigId.BG1_PLAYV );
            var bg2 = scfg.IsAnySet( ConfigId.BG2_PLAYV );
            var byidx = scfg.IsAnySet( ConfigId.PLAYV_BY_IDX );
            var srbyidx = scfg.IsAnySet( ConfigId.PLAYV_SR_BY_IDX );
            var cnt = svo.Count;
            // Per-channel volume control uses the same layout; CH1 and CH3 give 0x2 | 0x8 = 0xA.
            int vol = 0;
            if( scfg.IsAnySet( ConfigId.V_CH0_VOL ) )
                vol |= 0x1;
            if( scfg.IsAnySet( ConfigId.V_CH1_VOL ) )
                vol |= 0x2;
            if( scfg.IsAnySet( ConfigId.V_CH2_VOL ) )
                vol |= 0x4;
            if( scfg.IsAnySet( ConfigId.V_CH3_VOL ) )
                vol |= 0x8;
            defs.Add( new NyasmDefinition() { Name = "Speech", Value = bs ? FirmwareApi.Enable : FirmwareApi.Disable } );
            defs.Add( new NyasmDefinition() { Name = "SPH_Pause", Value = pause ? FirmwareApi.Enable : FirmwareApi.Disable } );
            defs.Add( new NyasmDefinition() { Name = "D_SPH_PauseCh", Value = CodegenHelper.AsExpression( pchannel ) } );
            defs.Add( new NyasmDefinition() { Name = "FG_PlaySph", Value = fg ? FirmwareApi.Enable : FirmwareApi.Disable } );
            defs.Add( new NyasmDefinition() { Name = "BG1_PlaySph", Value = bg1 ? FirmwareApi.Enable : FirmwareApi.Disable } );
            defs.Add( new NyasmDefinition() { Name = "BG2_PlaySph", Value = bg2 ? FirmwareApi.Enable : FirmwareApi.Disable } );
            defs.Add( new NyasmDefinition() { Name = "SPH_PlayByIdx", Value = byidx ? FirmwareApi.Enable : FirmwareApi.Disable } );
            defs.Add( new NyasmDefinition() { Name = "SPH_SrByIdx", Value = srbyidx ? FirmwareApi.Enable : FirmwareApi.Disable } );
            defs.Add( new NyasmDefinition() { Name = "QC_WaitVNUsed", Value = scfg.IsAnySet( ConfigId.WAITVN ) ? FirmwareApi.Enable : FirmwareApi.Disable } );
            defs.Add( new NyasmDefinition() { Name = "SPH_ChVolCtrl", Value = CodegenHelper.AsExpression( vol ) } );
            // The index count is emitted only when play-by-index is on, and it equals the number
            // of voice files.
            if( byidx )
                defs.Add( new NyasmDefinition() { Name = "D_QC_SphCnt", Value = CodegenHelper.AsExpression( cnt ) } );
            // 0x2D is 45, which equals the number of rows voiceTables writes for 4000 to 48000 Hz
            // in 1000 Hz steps: (48000 - 4000) / 1000 + 1.
            if( srbyidx )
                defs.Add( new NyasmDefinition() { Name = "D_QC_SphSrCnt", Value = CodegenHelper.AsExpression( 0x2D ) } );
            var qio = scfg.IsAnySet( ConfigId.QIO );
            var iinfo = provider.GetService<IIxbeZoIoInfo>();
            // Both values are fixed here, so SPH_QioCtrl is always enabled and only pins 0 to 3 of
            // each port are examined.
            var qusrpins = true;
            var qioPort = 4;
            defs.Add( new NyasmDefinition() { Name = "SPH_Qio", Value = qio ? FirmwareApi.Enable : FirmwareApi.Disable } );
            defs.Add( new NyasmDefinition() { Name = "SPH_QioUsr", Value = scfg.IsAnySet( ConfigId.QIO_CUSTOM ) ? FirmwareApi.Enable : FirmwareApi.Disable } );
            defs.Add( new NyasmDefinition() { Name = "SPH_QioCtrl", Value = qusrpins ? FirmwareApi.Enable : FirmwareApi.Disable } );
            // Pins 0 to 3 of ports P0 to P7 are grouped by their Port key, and each group yields
            // one "<port>_QioCfg" definition.
            foreach( var p in new MicronPort[] { MicronPort.P0, MicronPort.P1, MicronPort.P2, MicronPort.P3, MicronPort.P4, MicronPort.P5, MicronPort.P6, MicronPort.P7 }
                .SelectMany( o => Enumerable.Range( 0, qioPort ).Select( p => PinName.Get( o, p ) ) ).GroupBy( o => o.Port ) )
            {
                var port = p.Key;
                var usr = string.Format( "{0}_QioCfg", port );
                // Adds 1 << Feet for every pin that appears in the IO info and is not
                // OutputBusyLow; pins that are absent from the IO info add nothing. If the
                // qualifying pins have Feet 0 and 2, the value is 5.
                var cfg = p.Aggregate( 0, ( result, next ) =>
                {
                    var pin = iinfo.Pins.FirstOrDefault( o => o.Name == next );
                    if( pin == null )
                        return result;
                    if( !pin.OutputBusyLow )
                        result += ( 1 << next.Feet );
                    return result;
                } );
                defs.Add( new NyasmDefinition() { Name = usr, Value = CodegenHelper.AsExpression( cfg ) } );
            }
            // -1 means that no single-target voice has been seen. Voices that are not
            // SingleTargetVoiceInfo are skipped and do not affect the highest mark number.
            var wcCount = -1;
            foreach( var sw in svo.Items )
            {
                var vif = sactual.GetVoiceInfo( sw.Label ) as SingleTargetVoiceInfo;
                if( vif == null )
                    continue;
                if( vif.MaxMarkNumber > wcCount )
                    wcCount = vif.MaxMarkNumber;
            }
            // The wave-marker size comes from the highest mark number. It is 0 when no
            // single-target voice exists, 0x10 for marks 0 to 15, and 0x100 for anything higher;
            // for example, a highest mark of 20 gives 0x100.
            var wmsize = 0;
            if( wcCount >= 0 && wcCount < 0x10 ) wmsize = 0x10;
            else if( wcCount >= 0x10 ) wmsize = 0x100;
            defs.Add( new NyasmDefinition() { Name = "D_SPH_WaveMarker", Value = CodegenHelper.AsExpression( wmsize ) } );
        }

        void voiceTables( IServiceProvider provider )
        {
            var scfg = provider.GetService<IProgramConfigService>();
            var svo = provider.GetService<IVoiceFileService>();
            var byidx = scfg.IsAnySet( ConfigId.PLAYV_BY_IDX );
            var srbyidx = scfg.IsAnySet( ConfigId.PLAYV_SR_BY_IDX );
            // With neither index option set, nothing is added to codes.
            if( !byidx && !srbyidx ) return;
            var tCase = new NyasmCodeCollection();
            if( byidx )
            {
                var cnt = svo.Count;
                // Stores the voice count minus one as low and mid bytes; for 12 voices, the stored
                // value is 11.
                tCase.AddCode( new NyasmLabel( "T_SPH_IdxNum" ) )
                    .AddCode( new NyasmData().Add( new NyasmLowExpression( CodegenHelper.AsExpression( cnt - 1 ) ) ).Add( new NyasmMidExpression( CodegenHelper.AsExpression( cnt - 1 ) ) ) )
                    .AddCode( NyasmLineSeparator.Instance );
                // Writes one three-byte address (low, mid and high of the voice label) per voice,
                // in the order of svo.Items, so a table position is the voice index.
                tCase.AddCode( new NyasmLabel( "T_SPH_AddrByIdx" ) );
                foreach( var sw in svo.Items )
                {
                    var id = RenderFormat.FormatVoiceLabel( sw.Label );
                    tCase.AddCode( new NyasmData()
                        .Add( new NyasmLowExpression( CodegenHelper.AsExpression( id ) ) )
                        .Add( new NyasmMidExpression( CodegenHelper.AsExpression( id ) ) )
                        .Add( new NyasmHighExpression( CodegenHelper.AsExpression( id ) ) ) );
                }
                tCase.AddCode( NyasmLineSeparator.Instance );
            }
            if( srbyidx )
            {
                tCase.AddCode( new NyasmLabel( "T_QC_SphSrByIdx" ) );
                // Produces 45 two-word rows, one per sample rate from 4000 Hz (row 0) to 48000 Hz
                // (row 44). Each row holds 0x300 and the low byte of the converted rate.
                for( int i = 4000; i <= 48000; i += 1000 )
                {
                    var idx = Utility.convertSampleRate( ( double )i );
                    tCase.AddCode( new NyasmData()
                        .Add( CodegenHelper.AsExpression( 0x300 ) )
                        .Add( new NyasmLowExpression( CodegenHelper.AsExpression( idx ) ) ) );
                }
            }
            // Places the block-comment header ahead of the table collection, which is added right
            // after it.
            if( tCase.CodeCount > 0 )
            {
                codes.Add( new NyasmCodeCollection()
                    .AddCode( NyasmBeginBlockComment.Instance )
                    .AddCode( new NyasmComment( "PlayV by register tables" ) )
                    .AddCode( NyasmEndBlockComment.Instance ) );
            }
            codes.Add( tCase );
        }

        void wmarkTables( IServiceProvider provider )
        {
            var swm = provider.GetService<IWavMarkService>();
            int maxState = 0;
            int minState = int.MaxValue;
            var stateGrp = new List<int>();
            foreach( var sms in swm.Items )
            {
                // Mark numbers are 1-based path positions, and positions whose path IsNoPath are
                // left out; paths [p, NoPath, q] yield marks 1 and 3.
                var states = sms.Paths.Select( ( o, i ) => new KeyValuePair<int, QCodeStatePath>( i + 1, o ) )
                    .Where( p => !p.Value.IsNoPath );
                if( states.Any() )
                {
                    // These track the lowest and highest used mark across all items. stateGrp
                    // gathers every used mark, repeats included, for the index table below.
                    var smin = states.Min( o => o.Key );
                    var smax = states.Max( o => o.Key );
                    if( smin < minState )
                        minState = smin;
                    if( smax > maxState )
                        maxState = smax;
                    stateGrp.AddRange( states.Select( o => o.Key ) );
                }
            }
            // The state count is the number of wave-mark items, even when none of them has a real
            // path. The minimum falls back to 0 when no path was found, and the maximum then stays
            // at its initial 0.
            defs.Add( new NyasmDefinition() { Name = "D_QC_WaveMarkState", Value = CodegenHelper.AsExpression( swm.Items.Count() ) } );
            defs.Add( new NyasmDefinition() { Name = "D_QC_WaveMinMark", Value = minState == int.MaxValue ? CodegenHelper.AsExpression( 0 ) : CodegenHelper.AsExpression( minState ) } );
            defs.Add( new NyasmDefinition() { Name = "D_QC_WaveMaxMark", Value = CodegenHelper.AsExpression( maxState ) } );
            // With no items, only the three definitions are produced. If items exist but all their
            // paths are NoPath, minState stays int.MaxValue, both loops are skipped, and the
            // output holds only the header and an empty T_QC_WaveMarker label.
            if( !swm.Items.Any() ) return;
            var stateCode = new NyasmCodeCollection();
            stateCode.AddCode( NyasmBeginBlockComment.Instance )
                .AddCode( new NyasmComment( "Wavemark States" ) )
                .AddCode( NyasmEndBlockComment.Instance );
            var spath = provider.GetService<IPathService>();
            // One table is written per mark number from min to max, and each table has one row per
            // item in swm.Items order. For items A [p, NoPath] and B [NoPath, q], table M1 gets a
            // real row for A and a placeholder for B, and M2 gets the reverse.
            for( int i = minState; i <= maxState; i++ )
            {
                var wlbl = string.Format( "T_QC_M{0}_WaveMarker", i );
                var tbl = new NyasmCodeCollection()
                    .AddCode( new NyasmLabel( wlbl ) );
                foreach( var sw in swm.Items )
                {
                    // An item gets a real row only if it has a path at position i and that path is
                    // not NoPath.
                    if( sw.Paths.Count() >= i && !sw.Paths.ElementAt( i - 1 ).IsNoPath )
                    {
                        var path = sw.Paths.ElementAt( i - 1 );
                        // The TryGetThreadType result is not checked; only BG1 or BG2 switch away
                        // from the "fg" symbol and the foreground path label.
                        ThreadType tt;
                        spath.TryGetThreadType( path.Name, out tt );
                        var wth = "fg";
                        var wlabel = RenderFormat.FormatPathLabel( path.Name );
                        if( tt == ThreadType.BG1 )
                        {
                            wth = "bg1";
                            wlabel = RenderFormat.FormatBgPathLabel( path.Name );
                        }
                        else if( tt == ThreadType.BG2 )
                        {
                            wth = "bg2";
                            wlabel = RenderFormat.FormatBgPathLabel( path.Name );
                        }
                        // Packs two words: the first is (thread symbol << 8) | the mid byte of the
                        // path label, and the second is ((high0 of the label & 3) << 8) | its low
                        // byte.
                        tbl.AddCode( new NyasmData()
                            .Add(
                                new NyasmBitOrExpression(
                                    new NyasmLeftShiftExpression( CodegenHelper.AsExpression( wth ), CodegenHelper.AsExpression( 8 ) ),
                                    new NyasmMidExpression( CodegenHelper.AsExpression( wlabel ) ) ) )
                            .Add(
                                new NyasmBitOrExpression(
                                    new NyasmLeftShiftExpression(
                                        new NyasmBitAndExpression(
                                            new NyasmHigh0Expression( CodegenHelper.AsExpression( wlabel ) ),
                                            CodegenHelper.AsExpression( 0x3 ) ),
                                        CodegenHelper.AsExpression( 8 ) ),
                                    new NyasmLowExpression( CodegenHelper.AsExpression( wlabel ) ) ) ) );
                    }
                    else
                    {
                        // Items with no path for this mark get the placeholder row 0x300, 0.
                        tbl.AddCode( new NyasmData().Add( CodegenHelper.AsExpression( 0x300 ) ).Add( CodegenHelper.AsExpression( 0x0 ) ) );
                    }
                }
                stateCode.AddCode( tbl ).AddCode( NyasmLineSeparator.Instance );
            }
            // The index table has one row for each mark number from min to max. A row points to
            // T_QC_M{i}_WaveMarker only if some item uses mark i; otherwise it holds the 0x300, 0
            // placeholder, even though a per-mark table was still written above.
            var swml = new NyasmCodeCollection().AddCode( new NyasmLabel( "T_QC_WaveMarker" ) );
            for( int i = minState; i <= maxState; i++ )
            {
                if( stateGrp.Contains( i ) )
                {
                    var wlbl = string.Format( "T_QC_M{0}_WaveMarker", i );
                    // Splits high0 of the table label across both words. Bits 2 and 3, shifted
                    // left by 6, land in bits 8 and 9 of the first word, and bits 0 and 1, shifted
                    // left by 8, land in the same place in the second. For high0 = 7 the words are
                    // 0x100 | mid and 0x300 | low.
                    swml.AddCode( new NyasmData()
                        .Add(
                            new NyasmBitOrExpression(
                                new NyasmLeftShiftExpression(
                                    new NyasmBitAndExpression(
                                        new NyasmHigh0Expression( CodegenHelper.AsExpression( wlbl ) ),
                                        CodegenHelper.AsExpression( 0xC ) ),
                                    CodegenHelper.AsExpression( 0x6 ) ),
                                new NyasmMidExpression( CodegenHelper.AsExpression( wlbl ) ) ) )
                        .Add(
                            new NyasmBitOrExpression(
                                new NyasmLeftShiftExpression(
                                    new NyasmBitAndExpression(
                                        new NyasmHigh0Expression( CodegenHelper.AsExpression( wlbl ) ),
                                        CodegenHelper.AsExpression( 0x3 ) ),
                                    CodegenHelper.AsExpression( 0x8 ) ),
                                new NyasmLowExpression( CodegenHelper.AsExpression( wlbl ) ) ) ) );
                }
                else
                {
                    swml.AddCode( new NyasmData().Add( CodegenHelper.AsExpression( 0x300 ) ).Add( CodegenHelper.AsExpression( 0x0 ) ) );
                }
            }
            stateCode.AddCode( swml ).AddCode( NyasmLineSeparator.Instance );
            codes.Add( stateCode );
        }

        void files( IServiceProvider provider )
        {
            var sfile = provider.GetService<IVoiceFileService>();
            var sconv = provider.GetService<IConvertedResultService>();
            var config = provider.GetService<ICompileConfig>();
            var sromMark = provider.GetService<INyasmRomMarkService>();
            var usageList = new NyasmCodeCollection();
            // Each voice item is wrapped in _@@START and _@@END labels, and those labels are
            // recorded as an Audio ROM item whichever branch below runs.
            foreach( var file in sfile.Items )
            {
                var convert = sconv.GetVoiceInfo( file.Label );
                var lblId = RenderFormat.FormatVoiceLabel( file.Label );
                var sptr = lblId + "_@@START";
                var eptr = lblId + "_@@END";
                if( convert is SingleTargetVoiceInfo )
                {
                    // Single-target voices also get the plain voice label. The included data path
                    // is made relative to the build directory.
                    var path = Utility.GetRelativePath( ( convert as SingleTargetVoiceInfo ).ConvertedFileName, config.BuildingDirectory );
                    usageList.AddCode( new NyasmLabel( sptr ) )
                        .AddCode( new NyasmLabel( lblId ) )
                        .AddCode( new NyasmIncludata( path ) )
                        .AddCode( new NyasmLabel( eptr ) )
                        .AddCode( NyasmLineSeparator.Instance );
                }
                else if( convert is MultipleTargetVoiceInfo )
                {
                    // Multi-target voices emit no plain voice label; each target file gets its own
                    // label, suffixed with its key, followed by an include of that file.
                    var info = convert as MultipleTargetVoiceInfo;
                    usageList.AddCode( new NyasmLabel( sptr ) );
                    foreach( var w in info.TargetFiles )
                    {
                        usageList.AddCode( new NyasmLabel( lblId + string.Format( "_{0}", w.Key ) ) )
                            .AddCode( new NyasmIncludata( Utility.GetRelativePath( w.Value, config.BuildingDirectory ) ) );
                    }
                    usageList.AddCode( new NyasmLabel( eptr ) )
                        .AddCode( NyasmLineSeparator.Instance );
                }
                sromMark.MarkItem( ResourceType.Audio, file.Label, sptr, eptr );
            }
            // The header comment and the @@DATAV_@@START label are inserted at position 0, ahead
            // of all voice entries. The whole span is then recorded as a Header ROM item.
            if( usageList.CodeCount > 0 )
            {
                var sPtr = "@@DATAV_@@START";
                var ePtr = "@@DATAV_@@END";
                usageList.InsertCode( 0,
                    NyasmBeginBlockComment.Instance,
                     new NyasmComment( "Voice Files" ),
                    NyasmEndBlockComment.Instance,
                    new NyasmLabel( sPtr ) );
                usageList.AddCode( new NyasmLabel( ePtr ) )
                       .AddCode( NyasmLineSeparator.Instance );
                sromMark.MarkItem( ResourceType.Header, RomUsage.DisplayNameVoice, sPtr, ePtr );
            }
            // The include collection is added even when it is empty.
            includes.Add( usageList );
        }

        #endregion

        #region Local

        /// <summary>
        /// Filled by options and wmarkTables and exposed through Definitions.
        /// </summary>
        readonly List<INyasmDefinition> defs = new List<INyasmDefinition>();

        /// <summary>
        /// Filled by voiceTables and wmarkTables and exposed through Tables.
        /// </summary>
        readonly List<INyasmCodeCollection> codes = new List<INyasmCodeCollection>();

        /// <summary>
        /// Filled by files and exposed through Files.
        /// </summary>
        readonly List<INyasmCodeCollection> includes = new List<INyasmCodeCollection>();

        #endregion
    }
}
