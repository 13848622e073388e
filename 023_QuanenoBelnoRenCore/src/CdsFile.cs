/*
 * Reads a binary file that starts with a header word giving an instruction count. That many 16-bit
 * instruction words follow, then an optional block of NUL-terminated "key:value" or "[key]value"
 * text entries. The constructor fills Config with null for every ConfigTypes key, then ReadConfig
 * parses the text block into raw option bytes and a body type. When no body is named, candidate
 * bodies are offered whose instruction size equals the header count. Instructions then decodes the
 * words, builds OriginalInstructions and runs the body's AbstractBodySetting, which rewrites raw
 * option bytes in Config as typed enum values. Convert later passes OriginalInstructions to the
 * body's IcBody converter, and SetConfig copies the typed options onto a target mask ROM.
 */
using Quaneno.Core;
using Quaneno.BelnoRen.Core.Elan;
using Quaneno.BelnoRen.Core.Factory;
using Quaneno.Util;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;

namespace Quaneno.BelnoRen.Core
{
    /// <summary>
    /// Cortex (圖控) 檔案分析
    /// </summary>
    internal class CdsFile : IBinFile
    {
        /// <summary>
        /// 晶片排序演算方式
        /// </summary>
        internal class BodySortComparer : IComparer<string>
        {
            /// <summary>
            /// Body name strings in ranking order; a string's index in this list is its sort key.
            /// </summary>
            protected List<string> Collection { get; }

            /// <summary>
            /// Builds the ranking from a fixed list of body types. Several types may yield the same
            /// first string, so only the first occurrence of each string is kept, giving each name
            /// exactly one index.
            /// </summary>
            internal BodySortComparer()
            {
                var sortList = new List<IcBodyTypes>
                {
                    IcBodyTypes.EM78P153,
                    IcBodyTypes.EM78P153A,
                    IcBodyTypes.EM78P153B,
                    IcBodyTypes.EM78P153K,
                    IcBodyTypes.EM78P153S,
                    IcBodyTypes.EM78156E,
                    IcBodyTypes.EM78156EL,
                    IcBodyTypes.EM78P156E,
                    IcBodyTypes.EM78P156EL,
                    IcBodyTypes.EM78P156K,
                    IcBodyTypes.EM78P156N_1ST,
                    IcBodyTypes.EM78P156N_2ND,
                    IcBodyTypes.EM78P173N,
                    IcBodyTypes.EM78P447S,
                    IcBodyTypes.EM78P447N,
                };

                Collection = new List<string>();
                foreach (var body in sortList)
                {
                    if (!Collection.Contains(IConstant.ToFirstString(body)))
                    {
                        Collection.Add(IConstant.ToFirstString(body));
                    }
                }
            }

            /// <summary>
            /// Orders two body names by their position in Collection. A name not in the list gets
            /// IndexOf −1, so it sorts before every listed name, and two unlisted names compare
            /// equal. Example: if x sits at index 3 and y at index 0, then ix &gt; iy and the
            /// result is 1, which places y first.
            /// </summary>
            public int Compare(string x, string y)
            {
                var ix = Collection.IndexOf(x);
                var iy = Collection.IndexOf(y);

                if (ix > iy)
                {
                    return 1;
                }
                else if (ix < iy)
                {
                    return -1;
                }
                else
                {
                    return 0;
                }
            }
        }

        /// <summary>
        /// Maps each body type to the settings object that supplies its instruction size,
        /// recommended mask ROM, converter and option decoding. Several types share one settings
        /// class. A type missing here has InstructionSize 0, is never offered as a candidate and
        /// gets no instructions built.
        /// </summary>
        private readonly Dictionary<IcBodyTypes, AbstractBodySetting> Collection = new Dictionary<IcBodyTypes, AbstractBodySetting>
        {
            {IcBodyTypes.EM78P153 ,new EM78P153_BodySetting() },

            {IcBodyTypes.EM78P153A ,new EM78P153K_BodySetting() },
            {IcBodyTypes.EM78P153B ,new EM78P153K_BodySetting() },
            {IcBodyTypes.EM78P153K ,new EM78P153K_BodySetting() },

            {IcBodyTypes.EM78P153S ,new EM78P153S_BodySetting() },

            {IcBodyTypes.EM78156E ,new EM78P156K_BodySetting() },
            {IcBodyTypes.EM78156EL ,new EM78P156K_BodySetting() },
            {IcBodyTypes.EM78P156K ,new EM78P156K_BodySetting() },
            {IcBodyTypes.EM78P156E ,new EM78P156K_BodySetting() },
            {IcBodyTypes.EM78P156EL ,new EM78P156K_BodySetting() },
            {IcBodyTypes.EM78P156N_1ST ,new EM78P156K_BodySetting() },
            {IcBodyTypes.EM78P156N_2ND ,new EM78P156K_BodySetting() },

            {IcBodyTypes.EM78P173N ,new EM78P173N_BodySetting() },

            {IcBodyTypes.EM78P447N ,new EM78P447S_BodySetting() },
            {IcBodyTypes.EM78P447S ,new EM78P447S_BodySetting() },
        };

        /// <summary>
        /// 轉檔設定方式
        /// </summary>
        private abstract class AbstractBodySetting
        {
            /// <summary>
            /// 振盪器設定
            /// </summary>
            /// <param name="binFile">目前的 cdx 檔案</param>
            protected abstract void Oscillator(CdsFile binFile);

            /// <summary>
            /// 獲取 chip 推薦 ic
            /// </summary>
            protected internal abstract MaskRomId RecommendedIc { get; }

            /// <summary>
            /// 獲取 指令區大小
            /// </summary>
            protected internal abstract ushort InstructionSize { get; }

            /// <summary>
            /// 獲取轉檔演算方式
            /// </summary>
            protected internal abstract IcBody ConvertBody { get; }

            /// <summary>
            /// 執行轉檔設定
            /// </summary>
            /// <param name="binFile">目前的 cdx 檔案</param>
            internal void Execute(CdsFile binFile)
            {
                // The steps run in this fixed order on the same Config dictionary, each reading
                // raw bytes stored by ReadConfig. The first three replace their byte in place with
                // an enum, so Execute expects freshly read values. InstClockOutput still sees the
                // raw Osc bits because Oscillator writes only the Oscillator key.
                SetInstructionClock(binFile);
                SetReset(binFile);
                SetWatchDog(binFile);
                StartupTime(binFile);
                Oscillator(binFile);
                Frequency(binFile);
                InstClockOutput(binFile);
            }

            /// <summary>
            /// 起始時震設定
            /// </summary>
            /// <param name="binFile">目前的 cdx 檔案</param>
            protected virtual void StartupTime(CdsFile binFile)
            {
                // Combines two option bits, with weights 1 and 2, into a value from 0 to 3.
                var dic = new Dictionary<ConfigTypes, byte>
                {
                    { ConfigTypes.Sut0, 1 },
                    { ConfigTypes.Sut1, 2 }
                };
                // Runs only if both bits are present and non-null; otherwise StartupTime keeps
                // whatever it already held.
                if (dic.All(data => binFile.Config.ContainsKey(data.Key) && binFile.Config[data.Key] != null))
                {
                    // Each value must be a boxed byte for the cast. Example: Sut0 = 1 and Sut1 = 0
                    // give 1·1 + 0·2 = 1, which selects MS288. A sum above 3, from bytes other
                    // than 0 or 1, matches no case and sets nothing.
                    switch (dic.Sum(data => (byte)binFile.Config[data.Key] * data.Value))
                    {
                        case 0:
                            binFile.Config[ConfigTypes.StartupTime] = TimeType.MS72;
                            break;

                        case 1:
                            binFile.Config[ConfigTypes.StartupTime] = TimeType.MS288;
                            break;

                        case 2:
                            binFile.Config[ConfigTypes.StartupTime] = TimeType.MS4_5;
                            break;

                        case 3:
                            binFile.Config[ConfigTypes.StartupTime] = TimeType.MS18;
                            break;
                    }
                }
            }

            /// <summary>
            /// 晶片振動頻率設定
            /// </summary>
            /// <param name="binFile">目前的 cdx 檔案</param>
            private static void Frequency(CdsFile binFile)
            {
                // Uses the same weighted two-bit scheme as StartupTime, with Rcm0 at weight 1 and
                // Rcm1 at weight 2. The result goes to IRC_Frequency rather than back to the
                // source keys.
                var dic = new Dictionary<ConfigTypes, byte>
                {
                    { ConfigTypes.Rcm0, 1 },
                    { ConfigTypes.Rcm1, 2 }
                };
                if (dic.All(data => binFile.Config.ContainsKey(data.Key) && binFile.Config[data.Key] != null))
                {
                    // Example: Rcm0 = 1 and Rcm1 = 1 give 3, which selects Hz_4M; Rcm0 = 0 and
                    // Rcm1 = 1 give 2, which selects Hz_16M.
                    switch (dic.Sum(data => (byte)binFile.Config[data.Key] * data.Value))
                    {
                        case 0:
                            binFile.Config[ConfigTypes.IRC_Frequency] = OscillatorClockType.Hz_1M;
                            break;

                        case 1:
                            binFile.Config[ConfigTypes.IRC_Frequency] = OscillatorClockType.Hz_8M;
                            break;

                        case 2:
                            binFile.Config[ConfigTypes.IRC_Frequency] = OscillatorClockType.Hz_16M;
                            break;

                        case 3:
                            binFile.Config[ConfigTypes.IRC_Frequency] = OscillatorClockType.Hz_4M;
                            break;
                    }
                }
            }

            /// <summary>
            /// 指令腳輸出設定
            /// </summary>
            /// <param name="binFile">目前的 cdx 檔案</param>
            protected virtual void InstClockOutput(CdsFile binFile)
            {
            }

            /// <summary>
            /// 指令周期設定
            /// </summary>
            /// <param name="binFile">目前的 cdx 檔案</param>
            private static void SetInstructionClock(CdsFile binFile)
            {
                // Replaces the raw byte with its enum under the same key. The cast needs a null or
                // a boxed byte, as ReadConfig stores. A null matches no case and stays null.
                switch ((byte?)binFile.Config[ConfigTypes.InstructionClock])
                {
                    case 0:
                        binFile.Config[ConfigTypes.InstructionClock] = InstructionClockType.T2;
                        break;

                    case 1:
                        binFile.Config[ConfigTypes.InstructionClock] = InstructionClockType.T4;
                        break;
                }
            }

            /// <summary>
            /// 腳位 9 功能設定
            /// </summary>
            /// <param name="binFile">目前的 cdx 檔案</param>
            private static void SetReset(CdsFile binFile)
            {
                // Raw 0 means Enable and raw 1 means Disable, and any other byte is left
                // untouched. SetConfig later acts only on Enable.
                switch ((byte?)binFile.Config[ConfigTypes.Reset])
                {
                    case 0:
                        binFile.Config[ConfigTypes.Reset] = SwitchType.Enable;
                        break;

                    case 1:
                        binFile.Config[ConfigTypes.Reset] = SwitchType.Disable;
                        break;
                }
            }

            /// <summary>
            /// 設定看門狗
            /// </summary>
            /// <param name="binFile">含有看門狗設定的 cdx 檔案</param>
            private static void SetWatchDog(CdsFile binFile)
            {
                // Uses the same inverted mapping as SetReset: raw 0 turns the watchdog on and raw
                // 1 turns it off.
                switch ((byte?)binFile.Config[ConfigTypes.WDT])
                {
                    case 0:
                        binFile.Config[ConfigTypes.WDT] = SwitchType.Enable;
                        break;

                    case 1:
                        binFile.Config[ConfigTypes.WDT] = SwitchType.Disable;
                        break;
                }
            }
        }

        /// <summary>
        /// Body with a 0x0200-word (512) instruction area. It inherits the converter and
        /// recommended mask ROM of EM78P153K_BodySetting but decodes no oscillator or startup-time
        /// bits.
        /// </summary>
        private class EM78P153_BodySetting : EM78P153K_BodySetting
        {
            protected override void Oscillator(CdsFile binFile)
            {
            }

            protected override void StartupTime(CdsFile binFile)
            {
            }

            protected internal override ushort InstructionSize => 0x0200;
        }

        /// <summary>
        /// Provides two-bit oscillator decoding and a 0x0400-word (1024) instruction area, shared
        /// by the body settings derived from it.
        /// </summary>
        private class EM78P153K_BodySetting : AbstractBodySetting
        {
            protected override void Oscillator(CdsFile binFile)
            {
                // The bit pair depends on which keys the file supplied. When Osc0 is present, Osc0
                // and Osc1 carry weights 1 and 2; otherwise Osc1 and Osc2 do.
                var dic = binFile.Config[ConfigTypes.Osc0] != null
                        ? new Dictionary<ConfigTypes, byte>
                        {
                            { ConfigTypes.Osc0, 1 },
                            { ConfigTypes.Osc1, 2 }
                        }
                        : new Dictionary<ConfigTypes, byte>
                        {
                            { ConfigTypes.Osc1, 1 },
                            { ConfigTypes.Osc2, 2 }
                        };

                if (dic.All(data => binFile.Config.ContainsKey(data.Key) && binFile.Config[data.Key] != null))
                {
                    // Example: Osc0 = 0 and Osc1 = 1 give 0·1 + 1·2 = 2, which selects LXT; with
                    // both bits set the sum is 3, which selects HXT.
                    switch (dic.Sum(data => (byte)binFile.Config[data.Key] * data.Value))
                    {
                        case 0:
                            binFile.Config[ConfigTypes.Oscillator] = OscillatorType.ERC;
                            break;

                        case 1:
                            binFile.Config[ConfigTypes.Oscillator] = OscillatorType.IRC;
                            break;

                        case 2:
                            binFile.Config[ConfigTypes.Oscillator] = OscillatorType.LXT;
                            break;

                        case 3:
                            binFile.Config[ConfigTypes.Oscillator] = OscillatorType.HXT;
                            break;
                    }
                }
            }

            protected internal override ushort InstructionSize => 0x0400;

            protected internal override MaskRomId RecommendedIc => MaskRomId.EM78P153K;

            protected internal override IcBody ConvertBody => new EM78P153K();
        }

        /// <summary>
        /// Differs from its base only in the converter it returns.
        /// </summary>
        private class EM78P153S_BodySetting : EM78P153K_BodySetting
        {
            protected internal override IcBody ConvertBody => new EM78P153S();
        }

        private class EM78P156K_BodySetting : EM78P153K_BodySetting
        {
            /// <summary>
            /// Here the oscillator is a single raw byte stored in the Oscillator key itself: 0
            /// becomes IRC and 1 becomes XTAL. Any other byte is left as it is.
            /// </summary>
            protected override void Oscillator(CdsFile binFile)
            {
                switch ((byte?)binFile.Config[ConfigTypes.Oscillator])
                {
                    case 0:
                        binFile.Config[ConfigTypes.Oscillator] = OscillatorType.IRC;
                        break;

                    case 1:
                        binFile.Config[ConfigTypes.Oscillator] = OscillatorType.XTAL;
                        break;
                }
            }

            protected override void StartupTime(CdsFile binFile)
            {
            }

            protected internal override IcBody ConvertBody => new EM78P156K();

            /// <summary>
            /// Recommends the mask ROM named by an OptionFactory constant instead of the one from
            /// its base class.
            /// </summary>
            protected internal override MaskRomId RecommendedIc => OptionFactory.NY8A056_RECOMMENDED_BODY;
        }

        /// <summary>
        /// Provides four-bit oscillator decoding with a 0x0400-word instruction area, plus a
        /// clock-output option taken from the same bits.
        /// </summary>
        private class EM78P173N_BodySetting : AbstractBodySetting
        {
            protected override void Oscillator(CdsFile binFile)
            {
                // Weights 1, 2, 4 and 8 make Osc0 the lowest bit of a value from 0 to 15.
                var dic = new Dictionary<ConfigTypes, byte>
                {
                    { ConfigTypes.Osc0, 1 },
                    { ConfigTypes.Osc1, 2 },
                    { ConfigTypes.Osc2, 4 },
                    { ConfigTypes.Osc3, 8 }
                };
                if (dic.All(data => binFile.Config.ContainsKey(data.Key) && binFile.Config[data.Key] != null))
                {
                    // Paired cases differ only in Osc0, so for sums 0 to 7 the oscillator depends
                    // on Osc1 and Osc2 alone, and all four bits set (15) selects XT. Example: Osc0
                    // = 1, Osc1 = 1, Osc2 = 0 and Osc3 = 0 give 3, which selects IRC. Sums from 8
                    // to 14 match nothing and leave the key unchanged.
                    switch (dic.Sum(data => (byte)binFile.Config[data.Key] * data.Value))
                    {
                        case 0:
                        case 1:
                            binFile.Config[ConfigTypes.Oscillator] = OscillatorType.ERC;
                            break;

                        case 2:
                        case 3:
                            binFile.Config[ConfigTypes.Oscillator] = OscillatorType.IRC;
                            break;

                        case 4:
                        case 5:
                            binFile.Config[ConfigTypes.Oscillator] = OscillatorType.LXT;
                            break;

                        case 6:
                        case 7:
                            binFile.Config[ConfigTypes.Oscillator] = OscillatorType.HXT;
                            break;

                        case 15:
                            binFile.Config[ConfigTypes.Oscillator] = OscillatorType.XT;
                            break;
                    }
                }
            }

            protected override void InstClockOutput(CdsFile binFile)
            {
                // Reads the same four Osc bits as Oscillator. This works because Oscillator writes
                // only the Oscillator key and leaves these bytes raw.
                var dic = new Dictionary<ConfigTypes, byte>
                {
                    { ConfigTypes.Osc0, 1 },
                    { ConfigTypes.Osc1, 2 },
                    { ConfigTypes.Osc2, 4 },
                    { ConfigTypes.Osc3, 8 }
                };
                if (dic.All(data => binFile.Config.ContainsKey(data.Key) && binFile.Config[data.Key] != null))
                {
                    // Only sums 0 to 3, where Osc2 and Osc3 are both clear, set the output, and
                    // within them Osc0 decides. Example: sums 1 and 3 enable the output, while 0
                    // and 2 disable it.
                    switch ((dic.Sum(data => (byte)binFile.Config[data.Key] * data.Value)))
                    {
                        case 0:
                            binFile.Config[ConfigTypes.Inst_Clock_Output] = SwitchType.Disable;
                            break;

                        case 1:
                            binFile.Config[ConfigTypes.Inst_Clock_Output] = SwitchType.Enable;
                            break;

                        case 2:
                            binFile.Config[ConfigTypes.Inst_Clock_Output] = SwitchType.Disable;
                            break;

                        case 3:
                            binFile.Config[ConfigTypes.Inst_Clock_Output] = SwitchType.Enable;
                            break;
                    }
                }
            }

            protected internal override ushort InstructionSize => 0x0400;

            protected internal override MaskRomId RecommendedIc => MaskRomId.EM78P153K;

            protected internal override IcBody ConvertBody => new EM78P173N();
        }

        /// <summary>
        /// Decodes the oscillator in two stages and uses a 0x1000-word (4096) instruction area.
        /// Bodies mapped here also get vector-jump swapping in UpdateOriginalInstructions.
        /// </summary>
        private class EM78P447S_BodySetting : AbstractBodySetting
        {
            protected override void Oscillator(CdsFile binFile)
            {
                // The first stage turns the raw Oscillator byte into IRC or XTAL in place.
                switch ((byte?)binFile.Config[ConfigTypes.Oscillator])
                {
                    case 0:
                        binFile.Config[ConfigTypes.Oscillator] = OscillatorType.IRC;
                        break;

                    case 1:
                        binFile.Config[ConfigTypes.Oscillator] = OscillatorType.XTAL;
                        break;
                }

                // When the result is XTAL, the raw Frequency byte refines it: 0 gives LXT and 1
                // gives HXT. Any other Frequency value leaves XTAL, which SetConfig does not map.
                if (OscillatorType.XTAL.Equals(binFile.Config[ConfigTypes.Oscillator]))
                {
                    switch ((byte?)binFile.Config[ConfigTypes.Frequency])
                    {
                        case 0:
                            binFile.Config[ConfigTypes.Oscillator] = OscillatorType.LXT;
                            break;

                        case 1:
                            binFile.Config[ConfigTypes.Oscillator] = OscillatorType.HXT;
                            break;
                    }
                }
            }

            protected override void StartupTime(CdsFile binFile)
            {
            }

            protected internal override MaskRomId RecommendedIc => OptionFactory.NY8A056_RECOMMENDED_BODY;

            protected internal override ushort InstructionSize => 0x1000;

            protected internal override IcBody ConvertBody => new EM78P447S();
        }

        /// <summary>
        /// 獲取檔案中讀出的指令資料
        /// </summary>
        protected List<ushort> DecodeDatas { get; private set; }

        /// <summary>
        /// 獲取 疊代檔頭的 Inst 數量
        /// </summary>
        protected ushort FileInstructionSize { get; private set; }

        /// <summary>
        /// Returns a new comparer on each call, ranking body names in the same order the
        /// constructor uses to choose a default body.
        /// </summary>
        public override IComparer<string> BodyComparer => new BodySortComparer();

        /// <summary>
        /// Set to true by ReadConfig as soon as one text entry matches either entry pattern.
        /// </summary>
        public sealed override bool HasConfig { get; protected set; }

        /// <summary>
        /// True only when the constructor built a non-empty candidate list, which happens only when
        /// the file named no body.
        /// </summary>
        public override bool SelectBody => IcBodys?.Count > 0;

        /// <summary>
        /// Exposes the current body as its first string and lets a caller switch between candidate
        /// bodies.
        /// </summary>
        public override string IcBody
        {
            get
            {
                // An empty name sets DecodeFailed on ErrorCode as a side effect of reading this
                // property.
                if (!string.IsNullOrEmpty(IConstant.ToFirstString((Enum)Config[ConfigTypes.IcBody])))
                {
                    return IConstant.ToFirstString((Enum)Config[ConfigTypes.IcBody]);
                }

                ErrorCode = Bin.Core.BinBufferErrorCode.DecodeFailed;

                return string.Empty;
            }
            set
            {
                // Does nothing unless candidates exist and a name was given, and a name that
                // matches no body type also changes nothing.
                if (SelectBody && !string.IsNullOrEmpty(value))
                {
                    // Takes only the first enum member whose first string equals value, then
                    // breaks out of the loop.
                    foreach (var icBody in Enum.GetValues(typeof(IcBodyTypes)).Cast<IcBodyTypes>().Where(type => IConstant.ToFirstString(type) == value))
                    {
                        Config[ConfigTypes.IcBody] = icBody;
                        // Rebuilds the instruction list for the new body from the words already
                        // read. checkconfig is false, so Execute does not run again over Config
                        // values that have already been turned into enums.
                        if (DecodeDatas?.Count > 0)
                        {
                            UpdateOriginalInstructions(checkconfig: false);
                        }
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Returns the recommended mask ROM of the current body. When the body is null or has no
        /// settings, it returns (MaskRomId)(-1) and sets DecodeFailed.
        /// </summary>
        public override MaskRomId RecommendedIc
        {
            get
            {
                if (Config[ConfigTypes.IcBody] != null && Collection.ContainsKey((IcBodyTypes)Config[ConfigTypes.IcBody]))
                {
                    return Collection[(IcBodyTypes)Config[ConfigTypes.IcBody]].RecommendedIc;
                }

                ErrorCode = Bin.Core.BinBufferErrorCode.DecodeFailed;

                return (MaskRomId)(-1);
            }
        }

        /// <summary>
        /// Returns the instruction-word count of the current body, or 0 with DecodeFailed when the
        /// body has no settings. UpdateDecodeData reads exactly this many words, and the
        /// constructor stops before decoding when it is 0.
        /// </summary>
        internal sealed override ushort InstructionSize
        {
            get
            {
                if (Config[ConfigTypes.IcBody] != null && Collection.ContainsKey((IcBodyTypes)Config[ConfigTypes.IcBody]))
                {
                    return Collection[(IcBodyTypes)Config[ConfigTypes.IcBody]].InstructionSize;
                }

                ErrorCode = Bin.Core.BinBufferErrorCode.DecodeFailed;

                return 0;
            }
        }

        /// <summary>
        /// Pairs the display value of one option with its title for the current body. The body key
        /// is cast to IcBodyTypes, so a body is expected to be set.
        /// </summary>
        internal Config ConfigString(ConfigTypes type)
        {
            return new Config()
            {
                Value = Constant.GetValueString(Config[type], type),
                Title = Constant.GetTitleString(type, (IcBodyTypes)Config[ConfigTypes.IcBody])
            };
        }

        /// <summary>
        /// 載入 cds 檔案
        /// </summary>
        /// <param name="fileName">cds 檔路徑</param>
        internal CdsFile(string fileName)
        {
            ErrorCode = Bin.Core.BinBufferErrorCode.Success;
            HasConfig = false;

            // Every ConfigTypes key is added with a null value so that later reads by key do not
            // throw KeyNotFoundException. Null then means the option did not appear in the file.
            Config = new Dictionary<Enum, object>();
            foreach (ConfigTypes type in Enum.GetValues(typeof(ConfigTypes)))
            {
                Config.Add(type, null);
            }

            // A read or parse failure has already set DataChange, and nothing else is loaded.
            if (!ReadConfig(fileName))
            {
                return;
            }

            // Candidates are gathered only when the file named no body. The body is UNKNOWN when
            // the file ended right after the instructions, or null when the text block had no body
            // entry.
            IcBodys = new List<string>();
            if (Config.ContainsKey(ConfigTypes.IcBody) && (Config[ConfigTypes.IcBody] as IcBodyTypes? ?? IcBodyTypes.UNKNOWN) == IcBodyTypes.UNKNOWN)
            {
                // Keeps each body that has settings whose instruction size equals the header
                // count, adding each name only once. Example: a header of 0x1000 admits only the
                // two types mapped to EM78P447S_BodySetting, while 0x0200 admits only the type
                // mapped to EM78P153_BodySetting.
                foreach (var type in Enum.GetValues(typeof(IcBodyTypes)).Cast<IcBodyTypes>()
                    .Where(type => Collection.ContainsKey(type) && Collection[type].InstructionSize == FileInstructionSize && !IcBodys.Contains(IConstant.ToFirstString(type))))
                {
                    IcBodys.Add(IConstant.ToFirstString(type));
                }
                // Sorts the candidates into BodySortComparer's order so that the first one becomes
                // the default body.
                IcBodys.Sort(new BodySortComparer());

                // Looks up the enum member for each candidate name in turn and stops at the first
                // name that yields a body other than UNKNOWN.
                foreach (var icBodyString in IcBodys)
                {
                    foreach (var type in Enum.GetValues(typeof(IcBodyTypes)).OfType<IcBodyTypes>())
                    {
                        if (IConstant.ToFirstString(type) == icBodyString)
                        {
                            Config[ConfigTypes.IcBody] = type;
                            break;
                        }
                    }

                    if ((IcBodyTypes)Config[ConfigTypes.IcBody] != IcBodyTypes.UNKNOWN)
                    {
                        break;
                    }
                }

                // When there is no candidate, nothing is decoded and OriginalInstructions stays
                // unset.
                if (IcBodys.Count == 0 || (IcBodyTypes)Config[ConfigTypes.IcBody] == IcBodyTypes.UNKNOWN)
                {
                    return;
                }

                try
                {
                    // Loads the words now using the chosen body's size. A failure marks DataChange
                    // but still falls through to the InstructionSize check below.
                    UpdateDecodeData(fileName);
                }
                catch
                {
                    ErrorCode = Bin.Core.BinBufferErrorCode.DataChange;
                }
            }

            // A size of 0 means the body has no settings, so no instructions are built.
            if (InstructionSize == 0)
            {
                return;
            }

            // Reads the words again and builds OriginalInstructions, this time also running the
            // body's option decoding.
            Instructions(fileName);
        }

        /// <summary>
        /// 更新原始指令清單
        /// </summary>
        private void UpdateOriginalInstructions(bool checkconfig = true)
        {
            // EM78P153K/EM78P153S
            var icBody = this.Config.ContainsKey(ConfigTypes.IcBody) ? this.Config[ConfigTypes.IcBody] as IcBodyTypes? : null;
            // Register limit passed to Instructions; it stays null for every body except the two
            // listed below. The unsupported instruction passed alongside it is TBL for EM78P173N
            // and BANK for all other bodies.
            var version = new byte?();
            if (new[] { IcBodyTypes.EM78P153K, IcBodyTypes.EM78P153S }.Any(body => body == icBody))
            {
                version = 0x30; // segment[10:08]
            }

            // EM78P153K/EM78P156K/EM78P153S/EM78P156E/EM78P156EL/EM78P156N_1ST/EM78P156N_2ND/EM78P173N 只有 BANK指令 (2020/08/18 新加一個，主要原因網頁 IDE 跟 EHMICEO 不匹配)
            //      BODY 要增加 TBL 的特性 (2020/12/5)
            //                  EM78156E
            //                  EM78156EL
            //                  EM78P156E
            //                  EM78P156EL
            //                  EM78P156K
            //                  EM78P156N_1ST
            //                  EM78P156N_2ND
            //                  EM78P173N
            this.OriginalInstructions = new Instructions(
                datas: this.DecodeDatas,
                family: this.Family,
                notSupoortInstruction: new[] { icBody is IcBodyTypes.EM78P173N ? IrType.TBL : IrType.BANK },
                irsMaxRegister: version
            );

            // Option decoding runs here only on the initial load; the IcBody setter passes false
            // to skip it.
            if (checkconfig)
            {
                this.CheckConfig();
            }

            // EM78P447S
            // 部份程式碼要置換掉
            if (icBody is IcBodyTypes.EM78P447N || icBody is IcBodyTypes.EM78P447S)
            {
                // Each call exchanges two instructions only if the one at the first address is a
                // jump. The order matters: the last instruction swaps with address 0, then 1 swaps
                // with 8, then 2 swaps with 1. So when both checked instructions are jumps, the
                // instruction first held at 8 ends up at 2.
                this.ModifyVectorJump(this.OriginalInstructions.Count - 1, 0);
                this.ModifyVectorJump(1, 8);
                this.ModifyVectorJump(2, 1);
            }
        }

        /// <summary>
        /// Reads the header word and then exactly InstructionSize words for the current body, not
        /// the header count, so the body must be set first. A shorter file throws
        /// EndOfStreamException, which the callers turn into DataChange.
        /// </summary>
        private void UpdateDecodeData(string filePath)
        {
            using (var fs = new FileStream(filePath, FileMode.Open, FileAccess.Read))
            {
                var br = new BinaryReader(fs);
                // The header word is read little-endian by BinaryReader, as in ReadConfig.
                this.FileInstructionSize = br.ReadUInt16();

                // 取得 InstructionSize 長度的 2Byte 資料, 之後字串處理器直接用 Word 做辨認
                DecodeDatas = new List<ushort>();
                for (ushort i = 0; i < InstructionSize; i++)
                {
                    DecodeDatas.Add(br.ReadUInt16());
                }

                // Clears trailing 0x1FFF words, working back from the end until the first other
                // word. Example: ..., 0x0123, 0x1FFF, 0x1FFF becomes ..., 0x0123, 0x0000, 0x0000.
                // A 0x1FFF that comes before a different word is kept.
                for (var i = InstructionSize - 1; i >= 0; i--)
                {
                    if (DecodeDatas[i] == 0x1FFF)
                    {
                        DecodeDatas[i] = 0x0;
                    }
                    else
                    {
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Exchanges the instructions at the two addresses using Clone copies. It does nothing if
        /// the instruction at oldAddress is not one of the listed jump types.
        /// </summary>
        private void ModifyVectorJump(int oldAddress, int newddress)
        {
            if (new[] { IrType.JMP_K, IrType.GOTO, IrType.LGOTO, IrType.FGOTO, IrType.GOTOA }.Any(ir => ir == this.OriginalInstructions[oldAddress].IrType))
            {
                var ins = this.OriginalInstructions[oldAddress].Clone();
                this.OriginalInstructions[oldAddress] = this.OriginalInstructions[newddress].Clone();
                this.OriginalInstructions[newddress] = ins;
            }
        }

        /// <summary>
        /// Any failure, including a short file, sets DataChange instead of throwing to the caller.
        /// </summary>
        protected sealed override void Instructions(string fileName)
        {
            try
            {
                UpdateDecodeData(fileName);

                UpdateOriginalInstructions(checkconfig: true);
            }
            catch
            {
                ErrorCode = Bin.Core.BinBufferErrorCode.DataChange;
            }
        }

        /// <summary>
        /// Fills the file metadata and Config from the text block. It returns false only when an
        /// exception occurs, after setting DataChange.
        /// </summary>
        protected sealed override bool ReadConfig(string fileName)
        {
            try
            {
                FolderFileName = fileName;
                FileName = Path.GetFileName(fileName);
                FileSize = (uint)new FileInfo(fileName).Length;
                // Collects the raw bytes of the text block, which are then split into entries.
                InfoData = new List<byte>();

                /* cds
                 * 分為兩個區段
                 * 1.指令檔
                 *    紀錄轉換後的指令資訊
                 * 2.備註文字 
                 *    在指令之後，記錄能被顯示的指令資訊
                 * 3.燒錄資訊(非必備，為新規格製作程式後面的部分資料也要提供)
                 */
                using (var fs = new FileStream(fileName, FileMode.Open, FileAccess.Read))
                {
                    var br = new BinaryReader(fs);
                    // Instruction count from the header; the instruction words themselves are
                    // skipped here.
                    this.FileInstructionSize = br.ReadUInt16();

                    // 超過指令大小
                    br.BaseStream.Position += this.FileInstructionSize * 2;

                    // 最後
                    if (br.BaseStream.Position == br.BaseStream.Length)
                    {
                        // With no text block, the body is marked UNKNOWN so that the constructor
                        // searches for candidates, and the load still counts as successful.
                        Config[ConfigTypes.IcBody] = IcBodyTypes.UNKNOWN;
                        return true;
                    }

                    // The four-byte field is read and its bytes reversed, and the first two
                    // reversed bytes are taken as a UInt16. On a little-endian platform this
                    // yields the field's third and fourth bytes read big-endian. The text block
                    // runs from the current position up to that value minus 2.
                    var length = BitConverter.GetBytes(br.ReadUInt32()).ToList();
                    length.Reverse();
                    // Example: a header of 0x0400 leaves the stream at 2 + 0x800 + 4 = 0x806. A
                    // field value of 0x0900 then gives 0x0900 − 2 − 0x806 = 0xF8, so 248 bytes are
                    // read.
                    var memoBytes = new byte[(ushort)(BitConverter.ToUInt16(length.ToArray(), 0) - 2) - br.BaseStream.Position];
                    br.Read(memoBytes, 0, memoBytes.Length);
                    InfoData.AddRange(memoBytes);

                    // Each entry is tried as key:value first and as [key]value second. In both
                    // patterns group 1 is the key and group 2 is the value.
                    var regex = new Regex("^(.*):(.*)");
                    var legacyRegex = new Regex(@"^\[(.*)\](.*)");
                    // Set by the first entry that does not match the key:value form, and it stays
                    // set for the rest of the block.
                    var legacy = false;
                    var strData = new List<byte>();
                    // Bytes accumulate until a NUL, which ends one entry. Bytes after the last NUL
                    // never form an entry.
                    foreach (var charByte in this.InfoData)
                    {
                        if (charByte == 0) // null
                        {
                            var data = Encoding.UTF8.GetString(strData.ToArray());
                            var match = regex.Match(data);
                            if (!match.Success)
                            {
                                match = legacyRegex.Match(data);
                                legacy = true;
                            }
                            if (match.Success)
                            {
                                this.HasConfig = true;
                                // Underscores in the key become spaces before lookup. The current
                                // body, which may still be null, is passed in, so entries that
                                // come after the body entry are resolved against that body.
                                var config = Constant.Parse(match.Groups[1].Value.Replace("_", " "), (IcBodyTypes?)this.Config[ConfigTypes.IcBody]);
                                if (config != null)
                                {
                                    if (config == ConfigTypes.IcBody)
                                    {
                                        // Strips a trailing SO followed by one or two digits
                                        // before comparing with each body's description; for
                                        // example, "ABCSO14" becomes "ABC".
                                        var icBody = Regex.Replace(match.Groups[2].Value, @"(SO\d{1,2})$", string.Empty); // 部分 cds 檔案會出現 xxxxx_SO08 包號
                                        foreach (var body in Enum.GetValues(typeof(IcBodyTypes)).OfType<IcBodyTypes>())
                                        {
                                            if (body.GetDescription() == icBody)
                                            {
                                                if (legacy && body == IcBodyTypes.EM78P156N_1ST)
                                                {
                                                    // Config[IcBody]=EM78P156N 但是卻是註記為 "N_1ST"
                                                    this.Config[config.Value] = IcBodyTypes.EM78P156N_2ND;
                                                }
                                                else
                                                {
                                                    this.Config[config.Value] = body;
                                                }
                                                break;
                                            }
                                        }
                                    }
                                    else
                                    {
                                        // Other values must be decimal text that fits in a byte.
                                        // Anything else throws, and the catch below turns that
                                        // into DataChange and a false result.
                                        this.Config[config.Value] = System.Convert.ToByte(match.Groups[2].Value);
                                    }
                                }
                            }

                            // The buffer is cleared after every entry, whether or not the entry
                            // matched.
                            strData.Clear();
                        }
                        else
                        {
                            strData.Add(charByte);
                        }
                    }
                }
            }
            catch
            {
                ErrorCode = Bin.Core.BinBufferErrorCode.DataChange;
                return false;
            }

            return true;
        }

        /// <summary>
        /// 設定內容
        /// </summary>
        private void CheckConfig()
        {
            // Runs the body's option decoding. The cast expects the body key to hold a value.
            if (this.Collection.ContainsKey((IcBodyTypes)this.Config[ConfigTypes.IcBody]))
            {
                this.Collection[(IcBodyTypes)this.Config[ConfigTypes.IcBody]].Execute(this);
            }
        }

        /// <summary>
        /// Converts OriginalInstructions for config.TargetIcBody, reusing an earlier result when
        /// the target has not changed.
        /// </summary>
        internal override Tuple<bool, List<MessageInformation>> Convert(ConvertConfig config)
        {
            OriginalInstructions.ChangeMaxRegister(config.UnlimitedRegisterOfSourceBody);

            // A nonzero count means an earlier conversion already exists.
            var count = OriginalInstructions.QuanenoInstructionCount;
            OriginalInstructions.DeleteLastJump = config.DeleteLastJump;
            var icBodyFactory = GetIcBodyFactory((IcBodyTypes)Config[ConfigTypes.IcBody]);

            // A different target discards the earlier result, forcing a fresh conversion below.
            if (count != 0 && this.ConvertBody != config.TargetIcBody) // 已轉換過但晶片型號不一樣
            {
                count = 0;
                OriginalInstructions.ClearQuanenoInstruction();
            }

            // 轉檔換晶片時 只要轉檔一次就好，之後輸出不需要執行演算方式
            if (count == 0)
            {
                OriginalInstructions.ClearQuanenoInstruction();

                OriginalInstructions.TargetIcBody = config.TargetIcBody;

                // Uses the source body's converter. On failure the partial output is cleared and
                // false is returned with an empty message list.
                if (!icBodyFactory.Convert(OriginalInstructions, config))
                {
                    OriginalInstructions.ClearQuanenoInstruction(false);
                    return Tuple.Create(false, new List<MessageInformation>());
                }
            }

            // Records the target so that the next call with the same target skips conversion.
            this.ConvertBody = config.TargetIcBody;

            return Tuple.Create(true, new List<MessageInformation>());
        }

        /// <summary>
        /// Copies the typed options onto a mask ROM, doing nothing unless it is an NY8MaskRom whose
        /// Id is known.
        /// </summary>
        public override void SetConfig(IMaskRom maskRom)
        {
            if (maskRom is NY8MaskRom mask && mask.Id != MaskRomId.UNKNOWN)
            {
                // Turned off for every accepted mask ROM, before any option is mapped.
                mask.Timer10BitMode = OptionSwitch.Disable;

                // 情報的設定檔沒有 LXT Body
                if (this.Config.ContainsKey(ConfigTypes.Oscillator) && this.Config[ConfigTypes.Oscillator] != null)
                {
                    // ERC and XTAL have no case here, so they leave the oscillator settings
                    // unchanged. The external modes are set only if some pin supports OSC1.
                    switch ((OscillatorType?)this.Config[ConfigTypes.Oscillator])
                    {
                        case OscillatorType.IRC:
                            mask.HighOsc = OscMode.IRC;
                            break;

                        case OscillatorType.LXT:
                            if (mask.Pins.Any(item => item.Supports(MicronPinFunction.OSC1)))
                            {
                                mask.LowOsc = OscMode.LXT;
                            }
                            break;

                        case OscillatorType.HXT:
                            if (mask.Pins.Any(item => item.Supports(MicronPinFunction.OSC1)))
                            {
                                // HXT maps to EHXT only for mask ROMs not listed in NOT_EHXT_BODY;
                                // otherwise HighOsc keeps its value.
                                if (OptionFactory.NOT_EHXT_BODY.All(item => item != mask.Id))
                                {
                                    mask.HighOsc = OscMode.EHXT;
                                }
                            }
                            break;

                        // XT follows the same rule, using the NOT_EXT_BODY list.
                        case OscillatorType.XT:
                            if (mask.Pins.Any(item => item.Supports(MicronPinFunction.OSC1)))
                            {
                                if (OptionFactory.NOT_EXT_BODY.All(item => item != mask.Id))
                                {
                                    mask.HighOsc = OscMode.XT; // 預設為高速模式
                                }
                            }
                            break;
                    }
                }

                if (this.Config.ContainsKey(ConfigTypes.InstructionClock) && this.Config[ConfigTypes.InstructionClock] != null)
                {
                    switch ((InstructionClockType?)this.Config[ConfigTypes.InstructionClock])
                    {
                        case InstructionClockType.T2:
                            mask.InstructionClock = InstructionClockSelection.TwoClocksPerInstruction;
                            break;

                        case InstructionClockType.T4:
                            mask.InstructionClock = InstructionClockSelection.FourClocksPerInstruction;
                            break;
                    }
                }

                if (this.Config.ContainsKey(ConfigTypes.WDT) && this.Config[ConfigTypes.WDT] != null)
                {
                    switch ((SwitchType?)this.Config[ConfigTypes.WDT])
                    {
                        case SwitchType.Enable:
                            mask.Wdt = OptionSwitch.Enable;
                            break;

                        case SwitchType.Disable:
                            mask.Wdt = OptionSwitch.Disable;
                            break;
                    }
                }

                // 主時震
                if (this.Config.ContainsKey(ConfigTypes.StartupTime) && this.Config[ConfigTypes.StartupTime] != null)
                {
                    // Startup time sets WdtTimeBase: MS72 gives 16 ms, MS4_5 gives 3 ms, MS288
                    // gives 128 ms and MS18 gives 4 ms.
                    switch ((TimeType?)this.Config[ConfigTypes.StartupTime])
                    {
                        case TimeType.MS72:
                            mask.WdtTimeBase = TimeBase.SixteenMillisecond;
                            break;
                        case TimeType.MS4_5:
                            mask.WdtTimeBase = TimeBase.ThreeMillisecond;
                            break;
                        case TimeType.MS288:
                            mask.WdtTimeBase = TimeBase.OneHundredTwentyEightMillisecond;
                            break;
                        case TimeType.MS18:
                            mask.WdtTimeBase = TimeBase.FourMillisecond;
                            break;
                    }
                }

                // 內部震盪
                if (this.Config.ContainsKey(ConfigTypes.IRC_Frequency) && this.Config[ConfigTypes.IRC_Frequency] != null)
                {
                    switch ((OscillatorClockType?)this.Config[ConfigTypes.IRC_Frequency])
                    {
                        case OscillatorClockType.Hz_1M:
                            mask.IrcFreq = IrcFreq.OneMHz;
                            break;
                        case OscillatorClockType.Hz_4M:
                            mask.IrcFreq = IrcFreq.FourMHz;
                            break;
                        case OscillatorClockType.Hz_8M:
                            mask.IrcFreq = IrcFreq.EightMHz;
                            break;
                        case OscillatorClockType.Hz_16M:
                            mask.IrcFreq = IrcFreq.SixteenMHz;
                            break;
                    }
                }

                // 重置按鈕
                if (this.Config.ContainsKey(ConfigTypes.Reset) && this.Config[ConfigTypes.Reset] != null)
                {
                    // Only Enable acts: every RESET-capable pin becomes INPUT_HIZ and IrCurrect is
                    // set to zero. Disable leaves the pins as they are.
                    switch ((SwitchType?)this.Config[ConfigTypes.Reset])
                    {
                        case SwitchType.Enable:
                            foreach (var pin in mask.Pins.Cast<NY8MicronPin>().Where(pin => pin.Supports(MicronPinFunction.RESET)))
                            {
                                mask.IrCurrect = 0;
                                pin.Type = MicronPinType.INPUT_HIZ;
                            }
                            break;
                    }
                }

                // 指令腳輸出
                if (this.Config.ContainsKey(ConfigTypes.Inst_Clock_Output) && this.Config[ConfigTypes.Inst_Clock_Output] != null)
                {
                    switch ((SwitchType?)this.Config[ConfigTypes.Inst_Clock_Output])
                    {
                        case SwitchType.Enable:
                            // Runs after the oscillator block, so HighOsc and LowOsc already
                            // reflect this file. Clock output goes to PORT_B7 pins only when no
                            // external crystal mode was chosen.
                            if (mask.HighOsc != OscMode.EHXT && mask.HighOsc != OscMode.XT && mask.LowOsc != OscMode.LXT) // 外震盡可能的不輸出
                            {
                                foreach (var pin in mask.Pins.Cast<NY8MicronPin>().Where(pin => pin.Supports(MicronPinFunction.PORT_B7)))
                                {
                                    pin.Type = MicronPinType.T2_T0_CKO;
                                }
                            }
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Returns null when the body has no settings; otherwise each call returns a new converter
        /// object from ConvertBody.
        /// </summary>
        private IcBody GetIcBodyFactory(IcBodyTypes type)
        {
            return Collection.ContainsKey(type) ? Collection[type].ConvertBody : null;
        }

        /// <summary>
        /// The family value is fixed and does not depend on the body.
        /// </summary>
        public override FamilyType Family => FamilyType.Elan;

        public override string Client => string.Empty;

        /// <summary>
        /// Returns an empty list of warnings for every target.
        /// </summary>
        public override List<MessageInformation> GenerateConvertWarningMessage(MaskRomId targetIcBody) => new List<MessageInformation>();
    }
}
