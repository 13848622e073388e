/*
 * Reads NY8A-series bin images on top of AbstractNY8BinFileReader, supplying the view, the option
 * register map and a per-part pin register map. After the base pass, SpecialOptionSetting settles
 * the high oscillator clock and reads the low oscillator, configuration version and instruction
 * clock options. It then picks the part's body constants, uses them to add an LVR option and runs
 * the base optimization passes. Last, it rejects certain NY8A052E images by throwing BIN_FILE_OLD.
 * ConfigBlockSetting converts the config block chunk into the NY8A view.
 */
using Quaneno.Bin.Core;
using Quaneno.Bin.Core.Options;
using Quaneno.Bin.Factory;
using Quaneno.Bin.Map;
using Quaneno.Configure.Core;
using Quaneno.Core;
using Quaneno.Tools;
using Quaneno.Util;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Quaneno.Bin.Core
{
    class NY8ABinFileReader : AbstractNY8BinFileReader
    {
        public NY8ABinFileReader(string fileName) : base(fileName) { }
        public NY8ABinFileReader(Stream stream, bool releaseStream) : base(stream, releaseStream) { }

        /// <summary>
        /// Each access builds a fresh NY8AViewBinFile bound to this reader.
        /// </summary>
        override protected IBinFile GetBinFile { get { return new NY8AViewBinFile(this); } }
        /// <summary>
        /// A new NY8A option register map is built on every access.
        /// </summary>
        override protected BaseOptionRegister OptionRegister { get { return new Map_NY8A_OptionRegister(); } }
        override protected Dictionary<PinType, BaseOptionRegister> PinsOptionRegister
        {
            get
            {
                // NY8A051H and NY8A051H1 share one map, as do NY8A051J and NY8A051K; every other
                // part falls through to the base class map.
                switch (this.BinFile.Chip.OtpPN)
                {
                    case OtpId.NY8A050E1:
                        return new Map_NY8A050E1_PinsOptionRegister();
                    case OtpId.NY8A051F:
                        return new Map_NY8A051F_PinsOptionRegister();
                    case OtpId.NY8A051H:
                    case OtpId.NY8A051H1:
                        return new Map_NY8A051H_PinsOptionRegister();
                    case OtpId.NY8A051J:
                    case OtpId.NY8A051K:
                        return new Map_NY8A051J_PinsOptionRegister();
                    case OtpId.NY8A051L:
                        return new Map_NY8A051L_PinsOptionRegister();
                    case OtpId.NY8A051G:
                        return new Map_NY8A051G_PinsOptionRegister();
                    case OtpId.NY8A052E:
                        return new Map_NY8A052E_PinsOptionRegister();
                    case OtpId.NY8A054E1:
                        return new Map_NY8A054E1_PinsOptionRegister();
                }

                return base.PinsOptionRegister;
            }
        }

        /// <summary>
        /// The base pass runs first, so every option read below comes from the view as it left it;
        /// the NY8A052E tool check runs only after the LVR option and optimization passes.
        /// </summary>
        override protected void SpecialOptionSetting()
        {
            base.SpecialOptionSetting();

            // M6 stays when the high oscillator option is missing or its type is none of the three
            // handled below.
            OscillatorClockType highOscClock = OscillatorClockType.M6;
            Option<OscillatorType> osc;
            if (this.BaseViewBinFile.TryGetOption(OptionItem.HighOscillatorFrequency, out osc))
            {
                switch (osc.Value)
                {
                    // For I_HRC the OscillatorClock option is used if present; otherwise M6 is
                    // kept.
                    case OscillatorType.I_HRC:
                        Option<OscillatorClockType> hrc;
                        if (this.BaseViewBinFile.TryGetOption(OptionItem.OscillatorClock, out hrc))
                        {
                            highOscClock = hrc.Value;
                        }
                        break;
                    case OscillatorType.E_HXT:
                        Option<OscillatorClockType> hxt;
                        if (this.BaseViewBinFile.TryGetOption(OptionItem.External_OscillatorClock, out hxt))
                        {
                            highOscClock = hxt.Value;
                        }

                        // M6 becomes M8 for E_HXT whether it came from the option or was left as
                        // the default, so an External_OscillatorClock of M6 and a missing option
                        // both end as M8.
                        if (highOscClock.Equals(OscillatorClockType.M6)) { highOscClock = OscillatorClockType.M8; }
                        break;
                    case OscillatorType.E_XT:
                        // E_XT ignores any clock option and uses M6.
                        highOscClock = OscillatorClockType.M6;
                        break;
                }
            }

            // The success flags of these three lookups are ignored; the version and instruction
            // clock uses below fall back through ?. and ??, while loOsc is passed on as returned.
            Option<OscillatorType> loOsc;
            this.BaseViewBinFile.TryGetOption(OptionItem.LowOscillatorFrequency, out loOsc);

            Option<int> codeVersion;
            this.BaseViewBinFile.TryGetOption(OptionItem.Configuration_Version, out codeVersion);

            Option<InstructionClockType> instructionClock;
            this.BaseViewBinFile.TryGetOption(OptionItem.InstructionClock, out instructionClock);

            // Stays null for any part not listed, which skips both the LVR option and the
            // optimization passes below.
            INY8BodyConstants bodyConstants = null;
            switch (this.BaseViewBinFile.Chip.OtpPN)
            {
                case OtpId.NY8A050D:
                    bodyConstants = new NY8A050D_BodyConstants();
                    break;
                case OtpId.NY8A050E:
                    bodyConstants = new NY8A050E_BodyConstants();
                    break;
                case OtpId.NY8A050E1:
                    bodyConstants = new NY8A050E1_BodyConstants();
                    break;
                case OtpId.NY8A051A:
                    bodyConstants = new NY8A051A_BodyConstants();
                    break;
                case OtpId.NY8A051B:
                    bodyConstants = new NY8A051B_BodyConstants();
                    break;
                case OtpId.NY8A051C:
                    bodyConstants = new NY8A051C_BodyConstants();
                    break;
                case OtpId.NY8A051D:
                    bodyConstants = new NY8A051D_BodyConstants();
                    break;
                case OtpId.NY8A051E:
                    bodyConstants = new NY8A051E_BodyConstants();
                    break;
                case OtpId.NY8A051F:
                    bodyConstants = new NY8A051F_BodyConstants();
                    break;
                case OtpId.NY8A051G:
                    bodyConstants = new NY8A051G_BodyConstants();
                    break;
                case OtpId.NY8A051H:
                    bodyConstants = new NY8A051H_BodyConstants();
                    break;
                case OtpId.NY8A051H1:
                    bodyConstants = new NY8A051H1_BodyConstants();
                    break;
                case OtpId.NY8A051J:
                    bodyConstants = new NY8A051J_BodyConstants();
                    break;
                case OtpId.NY8A051K:
                    bodyConstants = new NY8A051K_BodyConstants();
                    break;
                case OtpId.NY8A051L:
                    bodyConstants = new NY8A051L_BodyConstants();
                    break;
                case OtpId.NY8A053A:
                    bodyConstants = new NY8A053A_BodyConstants();
                    break;
                case OtpId.NY8A053B:
                    bodyConstants = new NY8A053B_BodyConstants();
                    break;
                case OtpId.NY8A053D:
                    bodyConstants = new NY8A053D_BodyConstants();
                    break;
                case OtpId.NY8A052E:
                    bodyConstants = new NY8A052E_BodyConstants();
                    break;
                case OtpId.NY8A053E:
                    bodyConstants = new NY8A053E_BodyConstants();
                    break;
                case OtpId.NY8A054A:
                    bodyConstants = new NY8A054A_BodyConstants();
                    break;
                case OtpId.NY8A054D:
                    bodyConstants = new NY8A054D_BodyConstants();
                    break;
                case OtpId.NY8A054E:
                    bodyConstants = new NY8A054E_BodyConstants();
                    break;
                case OtpId.NY8A054E1:
                    bodyConstants = new NY8A054E1_BodyConstants();
                    break;
                case OtpId.NY8A056A:
                    bodyConstants = new NY8A056A_BodyConstants();
                    break;
                case OtpId.NY8AE51D:
                    bodyConstants = new NY8AE51D_BodyConstants();
                    break;
                case OtpId.NY8AE51F:
                    bodyConstants = new NY8AE51F_BodyConstants();
                    break;
            }

            // A missing configuration version becomes 0 and a missing instruction clock becomes T4
            // before the body builds the register.
            BaseRegister lvrRegister = bodyConstants?.GetLvrRegister(this.BaseViewBinFile.Chip.OtpPN, codeVersion?.Value ?? 0, highOscClock, instructionClock?.Value ?? InstructionClockType.T4);

            // No LVR option is added when no body constants were found or the body returns no
            // register.
            if (lvrRegister != null)
            {
                // The option is added with the config obtained from WordEvData and the chip series
                // of this image.
                this.BaseViewBinFile.Option.Add(OptionItem.LVR, lvrRegister, this.GetConfig(base.WordEvData), this.BinFileInfo.ChipSeries);
            }

            if (bodyConstants != null)
            {
                // The passes run in this order: options, special registers given the configuration
                // version (0 if absent), pin options given both oscillator options, then the
                // body's own SpecialOptionSetting and the input-high voltage display change, so
                // the body hook sees the options as the three passes leave them.
                base.OptimizationOption(bodyConstants);
                base.OptimizationSpecialRegister(bodyConstants, (int)(codeVersion?.Value ?? 0));
                base.OptimizationPinOption(bodyConstants, osc, loOsc);

                bodyConstants.SpecialOptionSetting(this.BaseViewBinFile);
                base.ChangeInputHighVoltageDisplay(bodyConstants, this.BaseViewBinFile);
            }

            // NY8A052E images from MPTooltwo versions 2.37 through 2.40 inclusive are rejected
            // when either tools chunk lists VALNEBEX.
            if (this.BinFile.Chip.OtpPN == OtpId.NY8A052E &&
                this.BinFile.ApplicationName == ToolId.MPTooltwo.GetDescription() &&
                this.BinFile.ApplicationVersion.CompareTo(2, 37) >= 0 && this.BinFile.ApplicationVersion.CompareTo(2, 40) <= 0)
            {
                foreach (ChunkId chunkId in new ChunkId[] { ChunkId.Tools, ChunkId.Tools_Encrypt })
                {
                    RiffChunk rt;
                    // An absent chunk is skipped; only a present chunk is parsed for its tool
                    // list.
                    if (base.Chunks.TryGetChunk(chunkId.GetDescription(), out rt))
                    {
                        // Each tool name is mapped to a ToolId; FirstOrDefault yields null when
                        // none is VALNEBEX, so only a non-empty matching name leads to the
                        // exception.
                        if (!string.IsNullOrEmpty(new QuanenoRiffToolInfo(this.BinaryReader, rt).Tools.FirstOrDefault(item => { return ParseFactory.ParseToolNameToolId(item).Equals(ToolId.VALNEBEX); })))
                        {
                            // The first matching chunk ends the method, so the second chunk is
                            // then not checked.
                            throw new FaultException<BinFileErrorCode>(BinFileErrorCode.BIN_FILE_OLD);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Builds the config block from this reader's BinaryReader, the info chunk and the mask-ROM
        /// body id for this chip, and lets the NY8A view convert it; when GetObject returns null,
        /// no conversion happens.
        /// </summary>
        override protected void ConfigBlockSetting(BinaryReader binaryReader, RiffChunk infoChunk)
        {
            this.GetObject<NY8AViewBinFile>(this.BinFile)?.Convert(new QuanenoRiffNY8ConfigBlockInfo(this.BinaryReader, infoChunk, MaskRomManager.GetBody(this.BinFileInfo.Chip).Id));
        }
    }
}
