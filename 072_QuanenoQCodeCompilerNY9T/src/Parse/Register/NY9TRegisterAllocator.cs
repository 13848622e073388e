/*
 * Works out which fixed NY9T registers a compiled QCode program needs, then reserves them in the
 * page contexts given at construction, together with as many user register pairs as still fit.
 * Allocate first takes the groups produced by RegisterCollectorCollection. It then reads the chip
 * body, the pin mapping, the program options and the ProgramConfig flags, and calls addRegs once
 * for each register page it needs. addRegs keeps only the first group seen for a page. alloc then
 * orders the groups with sortGroups, reserves each group in the first context that accepts it,
 * records that context's index in prog.RegisterPages, fills user register pairs, and finally sorts
 * prog.Registers and builds prog.registerMap.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Quaneno.Core;
using Quaneno.QCode;
using Quaneno.QCode.Compiler.NY9T.Model;
using Quaneno.QCode.Compiler.NY9T.Services;
using Quaneno.Action;
using Quaneno.QFile;
using BodyId = Quaneno.Core.MaskRomId;

namespace Quaneno.QCode.Compiler.NY9T.Parse.Register
{
    using Register = Quaneno.QCode.Compiler.NY9T.Register;

    /// <summary>
    /// NY9T的寄存器分配算法
    /// </summary>
    class NY9TRegisterAllocator : IRegisterAllocator
    {
        #region Fields
        /// <summary>
        /// Page contexts that registers are reserved from. An array index is the page number alloc
        /// writes into prog.RegisterPages, and index 0 is the only context tried for groups with
        /// PAGE0 priority.
        /// </summary>
        private PageRegisterContext[] contexts;
        /// <summary>
        /// Register groups waiting for alloc, one per RegisterPage, in registration order. Nothing
        /// in this class removes entries, so groups stay for the lifetime of the instance.
        /// </summary>
        private List<RegisterGroupNY9T> regGroups = new List<RegisterGroupNY9T>();
        #endregion

        #region Constructor
        /// <summary>
        /// Keeps the caller's array as it is. Because PAGE0 groups index contexts[0] directly,
        /// alloc throws on an empty array as soon as such a group exists.
        /// </summary>
        public NY9TRegisterAllocator(PageRegisterContext[] contexts)
        {
            this.contexts = contexts;
        }
        #endregion

        #region IRegisterAllocator Members

        /// <summary>
        /// Each addRegs call below only records a group; nothing is reserved until alloc runs at
        /// the end. Because addRegs ignores a page that is already registered, the order of the
        /// blocks below decides which register list a shared page ends up with. The method returns
        /// alloc's result: false when some fixed group found no room in any context.
        /// </summary>
        public bool Allocate(QCodeProgram prog)
        {
            // The service is read only for its VdxPins, inside the CALL0 block below, to decide
            // which port pages also get an AIO register.
            IVdxService service = prog.Context.ServiceProvider.GetService<IVdxService>();

            //收集所有的依赖寄存器并分组
            RegisterCollectorCollection collector = new RegisterCollectorCollection();
            // These collected groups enter regGroups before any addRegs call, so for any page they
            // cover, the later addRegs calls below are ignored.
            foreach (RegisterGroupNY9T group in collector.Collect(prog.Context.ServiceProvider))
            {
                regGroups.Add(group);
            }

            //NY9T打开代码优化
            bool optimize = true;

            var acm = prog.Option.ChipFamily;
            var ncm = prog.Option.ChipSeries;

            //获得计算用到的一些中间变量
            int bg1count = prog.Bg1Paths.Count;
            int bg2count = prog.Bg2Paths.Count;
            // isNY9TN is true for both the TN body and the TN_DUO body. Both then take the
            // three-register RPT sets with a shared RPT3 page.
            bool isNY9TN = prog.Option.Body.Id == BodyId.NY9_TN || prog.Option.Body.Id == BodyId.NY9_TN_DUO;
            bool isNY9TA = prog.Option.Body.Id == BodyId.NY9_TA;
            // A positive vdxPinCount gates the touch, calibration and bypass registers. A positive
            // vixPinCount gates the scan ID, debounce and KEYTEMP registers.
            int vdxPinCount = prog.IOPinMapping.Pins.Count(o => o.Usage == NY9TSpecialUsage.TOUCH);
            int vixPinCount = prog.IOPinMapping.Pins.Count(o => o.Usage == NY9TSpecialUsage.DIRECT_INPUT);
            int maxActionState = 0;
            foreach (var state in prog.ActionMarkStates)
            {
                if (state.Value.Paths.Count > maxActionState)
                    maxActionState = state.Value.Paths.Count;
            }
            //DuoQ2.0用的PWM输出端口掩码
            int peioMask = 0;
            int pfioMask = 0;
            // Sets one bit per PWM_OUTPUT pin, shifted by its Feet, in the mask of its port. For
            // example, PWM pins on PortE feet 1 and 3 give peioMask = 2 | 8 = 0x0A. Feet 0 to 3
            // all used give 0x0F, which later suppresses the PE_STATE or PF_STATE register.
            foreach (NY9TPin pin in prog.IOPinMapping.Pins.Where(o => o.Usage == NY9TSpecialUsage.PWM_OUTPUT))
            {
                if (pin.Port == MicronPort.PortE)
                    peioMask |= (1 << pin.Feet);
                else if (pin.Port == MicronPort.PortF)
                    pfioMask |= (1 << pin.Feet);
            }
            //时钟基底使用timer2c
            if (ClockTimeBase2.Use1K.Equals(prog.Option.GetValue(OptionId.TIME_BASE)))
            {
                // The 1K time base needs TIMER2C, and it clears optimize. That flag is read only
                // at the end, where it decides whether BYPASS_AUTOJUDGE1 is added for touch keys.
                addRegs(RegisterPage.TIMER2C_PAGE, RegisterName.TIMER2C);
                optimize = false;
            }

            //Begin
            if ( //有游戏，就使用自动暂停，则要包含以下寄存器
                 prog.Bg1Paths.Count > 0
                 || prog.Bg2Paths.Count > 0
                 || prog.Macros.Count > 0
                 || prog.Sentences.Count > 0
                 || prog.Subroutines.Count > 0
                 || prog.Paths.Count > 1
                 || prog.Paths.ContainsKey("poweron"))
            {
                // TN bodies keep RPT0–RPT2 on CALL0_PAGE and put RPT3 on the separate
                // CALL0_3_RPT3_PAGE. Other non-TA bodies hold all four RPT registers on
                // CALL0_PAGE.
                if (isNY9TN)
                {
                    addRegs(RegisterPage.CALL0_PAGE, RegisterName.CALL0_RPT0, RegisterName.CALL0_RPT1, RegisterName.CALL0_RPT2);
                    addRegs(RegisterPage.CALL0_3_RPT3_PAGE, RegisterName.CALL0_3_RPT3);
                }
                else if (isNY9TA)//NY9TA的RPT值只能是0,32,64,96
                {
                    addRegs(RegisterPage.CALL0_PAGE, RegisterName.CALL0_RPT0, RegisterName.CALL0_RPT1, RegisterName.CALL0_RPT2);
                }
                else
                {
                    addRegs(RegisterPage.CALL0_PAGE, RegisterName.CALL0_RPT0, RegisterName.CALL0_RPT1, RegisterName.CALL0_RPT2, RegisterName.CALL0_RPT3);
                }

                // Collects, per port page, the state register name and optionally the AIO name, so
                // that each port ends up with a single addRegs call listing all of its names.
                Dictionary<RegisterPage, List<RegisterName>> ap = new Dictionary<RegisterPage, List<RegisterName>>();
                // The body must implement IMicronMaskRom: the as-cast otherwise gives null and the
                // foreach throws. The loop walks the body's physical pins, not the mapping.
                foreach (var pin in (prog.Option.Body as IMicronMaskRom).Pins)
                {
                    //触控引脚以及未定义的引脚，不需要这些引脚寄存器
                    var p = prog.IOPinMapping.Pins.FirstOrDefault(o => o.Port == pin.Port && o.Feet == pin.Feet);
                    // A pin counts only if the mapping has an entry with the same Port and Feet
                    // and that entry's usage is not TOUCH.
                    if (p == null || p.Usage == NY9TSpecialUsage.TOUCH)
                        continue;

                    //确定引脚的态
                    RegisterPage rp = null;
                    RegisterName rn = null;
                    // Ports other than A to F leave rp null, so such pins are dropped by the check
                    // below.
                    switch (pin.Port)
                    {
                        case MicronPort.PortA:
                            rp = RegisterPage.PA_PAGE;
                            rn = RegisterName.PA_STATE;
                            break;
                        case MicronPort.PortB:
                            rp = RegisterPage.PB_PAGE;
                            rn = RegisterName.PB_STATE;
                            break;
                        case MicronPort.PortC:
                            rp = RegisterPage.PC_PAGE;
                            rn = RegisterName.PC_STATE;
                            break;
                        case MicronPort.PortD:
                            rp = RegisterPage.PD_PAGE;
                            rn = RegisterName.PD_STATE;
                            break;
                        case MicronPort.PortE:
                            rp = RegisterPage.PE_PAGE;
                            rn = RegisterName.PE_STATE;
                            break;
                        case MicronPort.PortF:
                            rp = RegisterPage.PF_PAGE;
                            rn = RegisterName.PF_STATE;
                            break;
                    }

                    // Only the first qualifying pin of a port creates its entry. For PortE and
                    // PortF with a mask of 0x0F the continue leaves no entry, and every later pin
                    // of that port hits the same test again, so that port gets no state register
                    // at all.
                    if (rp != null && !ap.ContainsKey(rp))
                    {
                        //如果PWM引脚用作DuoQ2.0操作，则不需要分配该态寄存器
                        if (pin.Port == MicronPort.PortE && peioMask == 0x0F)
                            continue;
                        if (pin.Port == MicronPort.PortF && pfioMask == 0x0F)
                            continue;

                        // The list starts with the port's single state name; an AIO name may be
                        // appended below.
                        ap[rp] = new List<RegisterName>();
                        ap[rp].AddRange(new RegisterName[] { rn });
                    }
                }

                //如果是指令输出端口，则需要输出端口数据
                if (service.VdxPins.Any(o => o.Port == MicronPort.PortA) && ap.ContainsKey(RegisterPage.PA_PAGE))
                    ap[RegisterPage.PA_PAGE].Add(RegisterName.PA_AIO);

                // An AIO name is appended only when the port already has an entry. A port whose
                // pins are all touch or unmapped, or that is skipped for full PWM use, gets no AIO
                // register even if a VdxPin lies on it.
                if (service.VdxPins.Any(o => o.Port == MicronPort.PortB) && ap.ContainsKey(RegisterPage.PB_PAGE))
                    ap[RegisterPage.PB_PAGE].Add(RegisterName.PB_AIO);

                if (service.VdxPins.Any(o => o.Port == MicronPort.PortC) && ap.ContainsKey(RegisterPage.PC_PAGE))
                    ap[RegisterPage.PC_PAGE].Add(RegisterName.PC_AIO);

                if (service.VdxPins.Any(o => o.Port == MicronPort.PortD) && ap.ContainsKey(RegisterPage.PD_PAGE))
                    ap[RegisterPage.PD_PAGE].Add(RegisterName.PD_AIO);

                if (service.VdxPins.Any(o => o.Port == MicronPort.PortE) && ap.ContainsKey(RegisterPage.PE_PAGE))
                    ap[RegisterPage.PE_PAGE].Add(RegisterName.PE_AIO);

                if (service.VdxPins.Any(o => o.Port == MicronPort.PortF) && ap.ContainsKey(RegisterPage.PF_PAGE))
                    ap[RegisterPage.PF_PAGE].Add(RegisterName.PF_AIO);

                // One group per port page. The order in which the dictionary yields the pages sets
                // the registration order, and the stable sort in sortGroups keeps that order among
                // groups of equal priority.
                foreach (var pageList in ap)
                {
                    addRegs(pageList.Key, pageList.Value.ToArray());
                }
            }

            if (vdxPinCount > 0)
            {
                // True only with a touch key file that scans single keys with an enlarged scan
                // time. A null TouchkeyFile gives false through the short-circuit &&.
                bool highErrRate = prog.TouchkeyFile != null &&
                                   prog.TouchkeyFile.ScanMode == ScanMode.SINGLE_KEY &&
                                   prog.TouchkeyFile.IsScanTimeEnlarged;

                //DuoQ2.0有触控时，使用touch扫描win分频
                if (isNY9TA || highErrRate)
                {
                    addRegs(RegisterPage.TOUCH_PAGE, RegisterName.TOUCHF, RegisterName.TOUCHF2);
                    optimize = false; //不打开代码优化，因为代码生成时，触控代码生成比较滞后
                }
                else
                {
                    // Without NY9TA or highErrRate, only TOUCHF is needed and optimize keeps its
                    // current value.
                    addRegs(RegisterPage.TOUCH_PAGE, RegisterName.TOUCHF);
                }

                // Every program with touch pins gets TOUCH_KEYTEMP. The NY9_TB and NY9_TC bodies
                // also get a touch scan ID register.
                addRegs(RegisterPage.TOUCH_KEYTEMP_PAGE, RegisterName.TOUCH_KEYTEMP);
                if (prog.Option.Body.Id == BodyId.NY9_TB || prog.Option.Body.Id == BodyId.NY9_TC)
                {
                    addRegs(RegisterPage.TOUCH_SCANID_PAGE, RegisterName.TOUCH_SCANID);
                }
            }



            //充电电阻调节
            if (prog.Config.IsSet(ConfigId.RADJ))
            {
                // Added only when the RADJ config flag is set.
                addRegs(RegisterPage.RADJ_PAGE, RegisterName.RADJ);
            }

            //播放动作时需要动作通道相关寄存器
            if (prog.Config.IsSet(ConfigId.FG_PLAYA) ||
                 prog.Config.IsSet(ConfigId.BG1_PLAYA) ||
                 prog.Config.IsSet(ConfigId.BG2_PLAYA) ||
                 prog.Config.IsSet(ConfigId.FG_PLAYAS) ||
                 prog.Config.IsSet(ConfigId.BG1_PLAYAS) ||
                 prog.Config.IsSet(ConfigId.BG2_PLAYAS) ||
                 prog.Config.IsSet(ConfigId.FG_PLAYA_VIO) ||
                 prog.Config.IsSet(ConfigId.BG1_PLAYA_VIO) ||
                 prog.Config.IsSet(ConfigId.BG2_PLAYA_VIO) ||
                 prog.Config.IsSet(ConfigId.FG_PLAYAS_VIO) ||
                 prog.Config.IsSet(ConfigId.BG1_PLAYAS_VIO) ||
                 prog.Config.IsSet(ConfigId.BG2_PLAYAS_VIO))
            {
                // Any of the twelve PLAYA variants turns on per-channel action registers. TN
                // bodies give each channel RPT0–RPT2 and share one RPT3 register per block of four
                // channels, while other bodies keep RPT3 inside each channel's group.
                if (isNY9TN)
                {
                    // Each channel number selects its own page through the
                    // ACTIONCH_*_PAGE(channel) helpers, so every channel adds separate groups. The
                    // Contains checks below show the channel numbers run from 1 to 8.
                    foreach (int channel in prog.actionChannels)
                    {
                        addRegs(RegisterPage.ACTIONCH_RPT_PAGE(channel), RegisterName.ACTIONCH_RPT0(channel), RegisterName.ACTIONCH_RPT1(channel), RegisterName.ACTIONCH_RPT2(channel));
                        // With HOLDA the port page holds PORT1 and PORT2; without it, only PORT1.
                        if (prog.Config.IsSet(ConfigId.HOLDA))
                        {
                            addRegs(RegisterPage.ACTIONCH_PORT_PAGE(channel), RegisterName.ACTIONCH_PORT1(channel), RegisterName.ACTIONCH_PORT2(channel));
                        }
                        else
                        {
                            addRegs(RegisterPage.ACTIONCH_PORT_PAGE(channel), RegisterName.ACTIONCH_PORT1(channel));
                        }
                        addRegs(RegisterPage.ACTIONCH_PAGE(channel), RegisterName.ACTIONCH(channel));
                        // The period register exists only when action compression is switched ON.
                        if (prog.Option.ActionCompression == OptionSwitch.ON)
                        {
                            addRegs(RegisterPage.ACTIONCH_PERIOD_PAGE(channel), RegisterName.ACTIONCH_PERIOD(channel));
                        }
                        if (prog.Config.IsSet(ConfigId.HOLDA))
                        {
                            // With HOLDA, backups of C1 and C2 share the counter page with them.
                            addRegs(RegisterPage.ACTIONCHC_PAGE(channel), RegisterName.ACTIONCH_C1(channel), RegisterName.ACTIONCH_C2(channel), RegisterName.ACTIONCH_C1_BACKUP(channel), RegisterName.ACTIONCH_C2_BACKUP(channel));
                        }
                        else
                        {
                            addRegs(RegisterPage.ACTIONCHC_PAGE(channel), RegisterName.ACTIONCH_C1(channel), RegisterName.ACTIONCH_C2(channel));
                        }
                    }

                    // Shared RPT3 registers: channels 1–4 use ACTION1_4_RPT3 and channels 5–8 use
                    // ACTION5_8_RPT3. For example, channels {2, 6} add both, and channels {1, 3}
                    // add only the first.
                    if (prog.actionChannels.Contains(1) ||
                         prog.actionChannels.Contains(2) ||
                         prog.actionChannels.Contains(3) ||
                         prog.actionChannels.Contains(4))
                    {
                        addRegs(RegisterPage.ACTION1_4_RPT3_PAGE, RegisterName.ACTION1_4_RPT3);
                    }
                    if (prog.actionChannels.Contains(5) ||
                         prog.actionChannels.Contains(6) ||
                         prog.actionChannels.Contains(7) ||
                         prog.actionChannels.Contains(8))
                    {
                        addRegs(RegisterPage.ACTION5_8_RPT3_PAGE, RegisterName.ACTION5_8_RPT3);
                    }

                    // A channel's extension counter page is needed when either its VDX or its VIX
                    // extension flag is set.
                    if (prog.Config.IsSet(ConfigId.ACTION_VDX_EXTENSION_CH1) || prog.Config.IsSet(ConfigId.ACTION_VIX_EXTENSION_CH1))
                    {
                        addRegs(RegisterPage.ACTION1_EXTENSION_PAGE, RegisterName.ACTION1_EXTENSION_C);
                    }
                    if (prog.Config.IsSet(ConfigId.ACTION_VDX_EXTENSION_CH2) || prog.Config.IsSet(ConfigId.ACTION_VIX_EXTENSION_CH2))
                    {
                        addRegs(RegisterPage.ACTION2_EXTENSION_PAGE, RegisterName.ACTION2_EXTENSION_C);
                    }
                    if (prog.Config.IsSet(ConfigId.ACTION_VDX_EXTENSION_CH3) || prog.Config.IsSet(ConfigId.ACTION_VIX_EXTENSION_CH3))
                    {
                        addRegs(RegisterPage.ACTION3_EXTENSION_PAGE, RegisterName.ACTION3_EXTENSION_C);
                    }
                    if (prog.Config.IsSet(ConfigId.ACTION_VDX_EXTENSION_CH4) || prog.Config.IsSet(ConfigId.ACTION_VIX_EXTENSION_CH4))
                    {
                        addRegs(RegisterPage.ACTION4_EXTENSION_PAGE, RegisterName.ACTION4_EXTENSION_C);
                    }

                    if (prog.Config.IsSet(ConfigId.ACTION_VDX_EXTENSION_CH5) || prog.Config.IsSet(ConfigId.ACTION_VIX_EXTENSION_CH5))
                    {
                        addRegs(RegisterPage.ACTION5_EXTENSION_PAGE, RegisterName.ACTION5_EXTENSION_C);
                    }
                    if (prog.Config.IsSet(ConfigId.ACTION_VDX_EXTENSION_CH6) || prog.Config.IsSet(ConfigId.ACTION_VIX_EXTENSION_CH6))
                    {
                        addRegs(RegisterPage.ACTION6_EXTENSION_PAGE, RegisterName.ACTION6_EXTENSION_C);
                    }

                    if (prog.Config.IsSet(ConfigId.ACTION_VDX_EXTENSION_CH7) || prog.Config.IsSet(ConfigId.ACTION_VIX_EXTENSION_CH7))
                    {
                        addRegs(RegisterPage.ACTION7_EXTENSION_PAGE, RegisterName.ACTION7_EXTENSION_C);
                    }
                    if (prog.Config.IsSet(ConfigId.ACTION_VDX_EXTENSION_CH8) || prog.Config.IsSet(ConfigId.ACTION_VIX_EXTENSION_CH8))
                    {
                        addRegs(RegisterPage.ACTION8_EXTENSION_PAGE, RegisterName.ACTION8_EXTENSION_C);
                    }

                    // The extension RPT page holds the extension register and RPT0–RPT2. On TN,
                    // RPT3 comes from the two shared pages added after these blocks.
                    if (prog.Config.IsSet(ConfigId.ACTION_VDX_EXTENSION_CH1) || prog.Config.IsSet(ConfigId.ACTION_VIX_EXTENSION_CH1))
                    {
                        addRegs(RegisterPage.ACTION1_EXTENSION_RPT_PAGE, RegisterName.ACTION1_EXTENSION, RegisterName.ACTION1_EXTENSION_RPT0, RegisterName.ACTION1_EXTENSION_RPT1, RegisterName.ACTION1_EXTENSION_RPT2);
                    }
                    if (prog.Config.IsSet(ConfigId.ACTION_VDX_EXTENSION_CH2) || prog.Config.IsSet(ConfigId.ACTION_VIX_EXTENSION_CH2))
                    {
                        addRegs(RegisterPage.ACTION2_EXTENSION_RPT_PAGE, RegisterName.ACTION2_EXTENSION, RegisterName.ACTION2_EXTENSION_RPT0, RegisterName.ACTION2_EXTENSION_RPT1, RegisterName.ACTION2_EXTENSION_RPT2);
                    }
                    if (prog.Config.IsSet(ConfigId.ACTION_VDX_EXTENSION_CH3) || prog.Config.IsSet(ConfigId.ACTION_VIX_EXTENSION_CH3))
                    {
                        addRegs(RegisterPage.ACTION3_EXTENSION_RPT_PAGE, RegisterName.ACTION3_EXTENSION, RegisterName.ACTION3_EXTENSION_RPT0, RegisterName.ACTION3_EXTENSION_RPT1, RegisterName.ACTION3_EXTENSION_RPT2);
                    }
                    if (prog.Config.IsSet(ConfigId.ACTION_VDX_EXTENSION_CH4) || prog.Config.IsSet(ConfigId.ACTION_VIX_EXTENSION_CH4))
                    {
                        addRegs(RegisterPage.ACTION4_EXTENSION_RPT_PAGE, RegisterName.ACTION4_EXTENSION, RegisterName.ACTION4_EXTENSION_RPT0, RegisterName.ACTION4_EXTENSION_RPT1, RegisterName.ACTION4_EXTENSION_RPT2);
                    }

                    if (prog.Config.IsSet(ConfigId.ACTION_VDX_EXTENSION_CH5) || prog.Config.IsSet(ConfigId.ACTION_VIX_EXTENSION_CH5))
                    {
                        addRegs(RegisterPage.ACTION5_EXTENSION_RPT_PAGE, RegisterName.ACTION5_EXTENSION, RegisterName.ACTION5_EXTENSION_RPT0, RegisterName.ACTION5_EXTENSION_RPT1, RegisterName.ACTION5_EXTENSION_RPT2);
                    }
                    if (prog.Config.IsSet(ConfigId.ACTION_VDX_EXTENSION_CH6) || prog.Config.IsSet(ConfigId.ACTION_VIX_EXTENSION_CH6))
                    {
                        addRegs(RegisterPage.ACTION6_EXTENSION_RPT_PAGE, RegisterName.ACTION6_EXTENSION, RegisterName.ACTION6_EXTENSION_RPT0, RegisterName.ACTION6_EXTENSION_RPT1, RegisterName.ACTION6_EXTENSION_RPT2);
                    }

                    if (prog.Config.IsSet(ConfigId.ACTION_VDX_EXTENSION_CH7) || prog.Config.IsSet(ConfigId.ACTION_VIX_EXTENSION_CH7))
                    {
                        addRegs(RegisterPage.ACTION7_EXTENSION_RPT_PAGE, RegisterName.ACTION7_EXTENSION, RegisterName.ACTION7_EXTENSION_RPT0, RegisterName.ACTION7_EXTENSION_RPT1, RegisterName.ACTION7_EXTENSION_RPT2);
                    }
                    if (prog.Config.IsSet(ConfigId.ACTION_VDX_EXTENSION_CH8) || prog.Config.IsSet(ConfigId.ACTION_VIX_EXTENSION_CH8))
                    {
                        addRegs(RegisterPage.ACTION8_EXTENSION_RPT_PAGE, RegisterName.ACTION8_EXTENSION, RegisterName.ACTION8_EXTENSION_RPT0, RegisterName.ACTION8_EXTENSION_RPT1, RegisterName.ACTION8_EXTENSION_RPT2);
                    }

                    // Any extension among channels 1–4, VDX or VIX, adds the shared extension RPT3
                    // for that block; the next condition does the same for channels 5–8.
                    if (prog.Config.IsSet(ConfigId.ACTION_VDX_EXTENSION_CH1)
                        || prog.Config.IsSet(ConfigId.ACTION_VDX_EXTENSION_CH2)
                        || prog.Config.IsSet(ConfigId.ACTION_VDX_EXTENSION_CH3)
                        || prog.Config.IsSet(ConfigId.ACTION_VDX_EXTENSION_CH4)
                        || prog.Config.IsSet(ConfigId.ACTION_VIX_EXTENSION_CH1)
                        || prog.Config.IsSet(ConfigId.ACTION_VIX_EXTENSION_CH2)
                        || prog.Config.IsSet(ConfigId.ACTION_VIX_EXTENSION_CH3)
                        || prog.Config.IsSet(ConfigId.ACTION_VIX_EXTENSION_CH4))
                    {
                        addRegs(RegisterPage.ACTION1_4_EXTENSION_RPT3_PAGE, RegisterName.ACTION1_4_EXTENSION_RPT3);
                    }
                    if (prog.Config.IsSet(ConfigId.ACTION_VDX_EXTENSION_CH5)
                        || prog.Config.IsSet(ConfigId.ACTION_VDX_EXTENSION_CH6)
                        || prog.Config.IsSet(ConfigId.ACTION_VDX_EXTENSION_CH7)
                        || prog.Config.IsSet(ConfigId.ACTION_VDX_EXTENSION_CH8)
                        || prog.Config.IsSet(ConfigId.ACTION_VIX_EXTENSION_CH5)
                        || prog.Config.IsSet(ConfigId.ACTION_VIX_EXTENSION_CH6)
                        || prog.Config.IsSet(ConfigId.ACTION_VIX_EXTENSION_CH7)
                        || prog.Config.IsSet(ConfigId.ACTION_VIX_EXTENSION_CH8))
                    {
                        addRegs(RegisterPage.ACTION5_8_EXTENSION_RPT3_PAGE, RegisterName.ACTION5_8_EXTENSION_RPT3);
                    }


                }
                else
                {
                    // Non-TN branch: there are no shared RPT3 pages, and PORT2 is always added,
                    // whatever HOLDA says.
                    foreach (int channel in prog.actionChannels)
                    {
                        // NY9TA gets no RPT3 for a channel at all, and other bodies carry RPT3 in
                        // the channel's own RPT page.
                        if (isNY9TA)//NY9TA的RPT值只能是0,32,64,96
                        {
                            addRegs(RegisterPage.ACTIONCH_RPT_PAGE(channel), RegisterName.ACTIONCH_RPT0(channel), RegisterName.ACTIONCH_RPT1(channel), RegisterName.ACTIONCH_RPT2(channel));
                        }
                        else
                        {
                            addRegs(RegisterPage.ACTIONCH_RPT_PAGE(channel), RegisterName.ACTIONCH_RPT0(channel), RegisterName.ACTIONCH_RPT1(channel), RegisterName.ACTIONCH_RPT2(channel), RegisterName.ACTIONCH_RPT3(channel));
                        }
                        // Unlike the TN branch, both port registers are added whether or not HOLDA
                        // is set.
                        addRegs(RegisterPage.ACTIONCH_PORT_PAGE(channel), RegisterName.ACTIONCH_PORT1(channel), RegisterName.ACTIONCH_PORT2(channel));
                        addRegs(RegisterPage.ACTIONCH_PAGE(channel), RegisterName.ACTIONCH(channel));
                        if (prog.Option.ActionCompression == OptionSwitch.ON)
                        {
                            addRegs(RegisterPage.ACTIONCH_PERIOD_PAGE(channel), RegisterName.ACTIONCH_PERIOD(channel));
                        }
                        // HOLDA again decides whether the C1 and C2 backups join the counter page.
                        if (prog.Config.IsSet(ConfigId.HOLDA))
                        {
                            addRegs(RegisterPage.ACTIONCHC_PAGE(channel), RegisterName.ACTIONCH_C1(channel), RegisterName.ACTIONCH_C2(channel), RegisterName.ACTIONCH_C1_BACKUP(channel), RegisterName.ACTIONCH_C2_BACKUP(channel));
                        }
                        else
                        {
                            addRegs(RegisterPage.ACTIONCHC_PAGE(channel), RegisterName.ACTIONCH_C1(channel), RegisterName.ACTIONCH_C2(channel));
                        }
                    }

                    // The extension counter pages match the TN branch: one per channel whose VDX
                    // or VIX extension flag is set.
                    if (prog.Config.IsSet(ConfigId.ACTION_VDX_EXTENSION_CH1) || prog.Config.IsSet(ConfigId.ACTION_VIX_EXTENSION_CH1))
                    {
                        addRegs(RegisterPage.ACTION1_EXTENSION_PAGE, RegisterName.ACTION1_EXTENSION_C);
                    }
                    if (prog.Config.IsSet(ConfigId.ACTION_VDX_EXTENSION_CH2) || prog.Config.IsSet(ConfigId.ACTION_VIX_EXTENSION_CH2))
                    {
                        addRegs(RegisterPage.ACTION2_EXTENSION_PAGE, RegisterName.ACTION2_EXTENSION_C);
                    }
                    if (prog.Config.IsSet(ConfigId.ACTION_VDX_EXTENSION_CH3) || prog.Config.IsSet(ConfigId.ACTION_VIX_EXTENSION_CH3))
                    {
                        addRegs(RegisterPage.ACTION3_EXTENSION_PAGE, RegisterName.ACTION3_EXTENSION_C);
                    }
                    if (prog.Config.IsSet(ConfigId.ACTION_VDX_EXTENSION_CH4) || prog.Config.IsSet(ConfigId.ACTION_VIX_EXTENSION_CH4))
                    {
                        addRegs(RegisterPage.ACTION4_EXTENSION_PAGE, RegisterName.ACTION4_EXTENSION_C);
                    }

                    if (prog.Config.IsSet(ConfigId.ACTION_VDX_EXTENSION_CH5) || prog.Config.IsSet(ConfigId.ACTION_VIX_EXTENSION_CH5))
                    {
                        addRegs(RegisterPage.ACTION5_EXTENSION_PAGE, RegisterName.ACTION5_EXTENSION_C);
                    }
                    if (prog.Config.IsSet(ConfigId.ACTION_VDX_EXTENSION_CH6) || prog.Config.IsSet(ConfigId.ACTION_VIX_EXTENSION_CH6))
                    {
                        addRegs(RegisterPage.ACTION6_EXTENSION_PAGE, RegisterName.ACTION6_EXTENSION_C);
                    }

                    if (prog.Config.IsSet(ConfigId.ACTION_VDX_EXTENSION_CH7) || prog.Config.IsSet(ConfigId.ACTION_VIX_EXTENSION_CH7))
                    {
                        addRegs(RegisterPage.ACTION7_EXTENSION_PAGE, RegisterName.ACTION7_EXTENSION_C);
                    }
                    if (prog.Config.IsSet(ConfigId.ACTION_VDX_EXTENSION_CH8) || prog.Config.IsSet(ConfigId.ACTION_VIX_EXTENSION_CH8))
                    {
                        addRegs(RegisterPage.ACTION8_EXTENSION_PAGE, RegisterName.ACTION8_EXTENSION_C);
                    }

                    // Extension RPT pages follow the same rule as the channel RPT pages: three RPT
                    // registers on NY9TA, four on other non-TN bodies.
                    if (prog.Config.IsSet(ConfigId.ACTION_VDX_EXTENSION_CH1) || prog.Config.IsSet(ConfigId.ACTION_VIX_EXTENSION_CH1))
                    {
                        if (isNY9TA)
                            addRegs(RegisterPage.ACTION1_EXTENSION_RPT_PAGE, RegisterName.ACTION1_EXTENSION, RegisterName.ACTION1_EXTENSION_RPT0, RegisterName.ACTION1_EXTENSION_RPT1, RegisterName.ACTION1_EXTENSION_RPT2);
                        else
                            addRegs(RegisterPage.ACTION1_EXTENSION_RPT_PAGE, RegisterName.ACTION1_EXTENSION, RegisterName.ACTION1_EXTENSION_RPT0, RegisterName.ACTION1_EXTENSION_RPT1, RegisterName.ACTION1_EXTENSION_RPT2, RegisterName.ACTION1_EXTENSION_RPT3);
                    }
                    if (prog.Config.IsSet(ConfigId.ACTION_VDX_EXTENSION_CH2) || prog.Config.IsSet(ConfigId.ACTION_VIX_EXTENSION_CH2))
                    {
                        if (isNY9TA)
                            addRegs(RegisterPage.ACTION2_EXTENSION_RPT_PAGE, RegisterName.ACTION2_EXTENSION, RegisterName.ACTION2_EXTENSION_RPT0, RegisterName.ACTION2_EXTENSION_RPT1, RegisterName.ACTION2_EXTENSION_RPT2);
                        else
                            addRegs(RegisterPage.ACTION2_EXTENSION_RPT_PAGE, RegisterName.ACTION2_EXTENSION, RegisterName.ACTION2_EXTENSION_RPT0, RegisterName.ACTION2_EXTENSION_RPT1, RegisterName.ACTION2_EXTENSION_RPT2, RegisterName.ACTION2_EXTENSION_RPT3);
                    }
                    if (prog.Config.IsSet(ConfigId.ACTION_VDX_EXTENSION_CH3) || prog.Config.IsSet(ConfigId.ACTION_VIX_EXTENSION_CH3))
                    {
                        if (isNY9TA)
                            addRegs(RegisterPage.ACTION3_EXTENSION_RPT_PAGE, RegisterName.ACTION3_EXTENSION, RegisterName.ACTION3_EXTENSION_RPT0, RegisterName.ACTION3_EXTENSION_RPT1, RegisterName.ACTION3_EXTENSION_RPT2);
                        else
                            addRegs(RegisterPage.ACTION3_EXTENSION_RPT_PAGE, RegisterName.ACTION3_EXTENSION, RegisterName.ACTION3_EXTENSION_RPT0, RegisterName.ACTION3_EXTENSION_RPT1, RegisterName.ACTION3_EXTENSION_RPT2, RegisterName.ACTION3_EXTENSION_RPT3);
                    }
                    if (prog.Config.IsSet(ConfigId.ACTION_VDX_EXTENSION_CH4) || prog.Config.IsSet(ConfigId.ACTION_VIX_EXTENSION_CH4))
                    {
                        if (isNY9TA)
                            addRegs(RegisterPage.ACTION4_EXTENSION_RPT_PAGE, RegisterName.ACTION4_EXTENSION, RegisterName.ACTION4_EXTENSION_RPT0, RegisterName.ACTION4_EXTENSION_RPT1, RegisterName.ACTION4_EXTENSION_RPT2);
                        else
                            addRegs(RegisterPage.ACTION4_EXTENSION_RPT_PAGE, RegisterName.ACTION4_EXTENSION, RegisterName.ACTION4_EXTENSION_RPT0, RegisterName.ACTION4_EXTENSION_RPT1, RegisterName.ACTION4_EXTENSION_RPT2, RegisterName.ACTION4_EXTENSION_RPT3);
                    }

                    if (prog.Config.IsSet(ConfigId.ACTION_VDX_EXTENSION_CH5) || prog.Config.IsSet(ConfigId.ACTION_VIX_EXTENSION_CH5))
                    {
                        if (isNY9TA)
                            addRegs(RegisterPage.ACTION5_EXTENSION_RPT_PAGE, RegisterName.ACTION5_EXTENSION, RegisterName.ACTION5_EXTENSION_RPT0, RegisterName.ACTION5_EXTENSION_RPT1, RegisterName.ACTION5_EXTENSION_RPT2);
                        else
                            addRegs(RegisterPage.ACTION5_EXTENSION_RPT_PAGE, RegisterName.ACTION5_EXTENSION, RegisterName.ACTION5_EXTENSION_RPT0, RegisterName.ACTION5_EXTENSION_RPT1, RegisterName.ACTION5_EXTENSION_RPT2, RegisterName.ACTION5_EXTENSION_RPT3);
                    }
                    if (prog.Config.IsSet(ConfigId.ACTION_VDX_EXTENSION_CH6) || prog.Config.IsSet(ConfigId.ACTION_VIX_EXTENSION_CH6))
                    {
                        if (isNY9TA)
                            addRegs(RegisterPage.ACTION6_EXTENSION_RPT_PAGE, RegisterName.ACTION6_EXTENSION, RegisterName.ACTION6_EXTENSION_RPT0, RegisterName.ACTION6_EXTENSION_RPT1, RegisterName.ACTION6_EXTENSION_RPT2);
                        else
                            addRegs(RegisterPage.ACTION6_EXTENSION_RPT_PAGE, RegisterName.ACTION6_EXTENSION, RegisterName.ACTION6_EXTENSION_RPT0, RegisterName.ACTION6_EXTENSION_RPT1, RegisterName.ACTION6_EXTENSION_RPT2, RegisterName.ACTION6_EXTENSION_RPT3);
                    }

                    if (prog.Config.IsSet(ConfigId.ACTION_VDX_EXTENSION_CH7) || prog.Config.IsSet(ConfigId.ACTION_VIX_EXTENSION_CH7))
                    {

                        if (isNY9TA)
                            addRegs(RegisterPage.ACTION7_EXTENSION_RPT_PAGE, RegisterName.ACTION7_EXTENSION, RegisterName.ACTION7_EXTENSION_RPT0, RegisterName.ACTION7_EXTENSION_RPT1, RegisterName.ACTION7_EXTENSION_RPT2);
                        else
                            addRegs(RegisterPage.ACTION7_EXTENSION_RPT_PAGE, RegisterName.ACTION7_EXTENSION, RegisterName.ACTION7_EXTENSION_RPT0, RegisterName.ACTION7_EXTENSION_RPT1, RegisterName.ACTION7_EXTENSION_RPT2, RegisterName.ACTION7_EXTENSION_RPT3);
                    }
                    if (prog.Config.IsSet(ConfigId.ACTION_VDX_EXTENSION_CH8) || prog.Config.IsSet(ConfigId.ACTION_VIX_EXTENSION_CH8))
                    {

                        if (isNY9TA)
                            addRegs(RegisterPage.ACTION8_EXTENSION_RPT_PAGE, RegisterName.ACTION8_EXTENSION, RegisterName.ACTION8_EXTENSION_RPT0, RegisterName.ACTION8_EXTENSION_RPT1, RegisterName.ACTION8_EXTENSION_RPT2);
                        else
                            addRegs(RegisterPage.ACTION8_EXTENSION_RPT_PAGE, RegisterName.ACTION8_EXTENSION, RegisterName.ACTION8_EXTENSION_RPT0, RegisterName.ACTION8_EXTENSION_RPT1, RegisterName.ACTION8_EXTENSION_RPT2, RegisterName.ACTION8_EXTENSION_RPT3);
                    }
                }
            }

            //自动暂停时，要包含CALL1~3的RPT寄存器
            if (prog.Config.IsSet(ConfigId.FG_DELAY) ||
                 prog.Config.IsSet(ConfigId.FG_PLAYA) ||
                 prog.Config.IsSet(ConfigId.FG_PLAYAS) ||
                 prog.Config.IsSet(ConfigId.FG_PLAYPWM) ||
                 prog.Config.IsSet(ConfigId.FG_PLAYPWMS) ||
                 prog.Config.IsSet(ConfigId.FG_WAITA_N) ||
                 prog.Config.IsSet(ConfigId.FG_WAITD_N) ||
                 prog.Config.IsSet(ConfigId.FG_WAITPN))
            {
                // Foreground delay, action, PWM or wait flags need CALL1's RPT registers. TN,
                // TN_DUO and TA bodies take RPT0–RPT2, and the others also take RPT3.
                if (isNY9TN || isNY9TA)
                {
                    addRegs(RegisterPage.CALL1_PAGE, RegisterName.CALL1_RPT0, RegisterName.CALL1_RPT1, RegisterName.CALL1_RPT2);
                }
                else
                {
                    addRegs(RegisterPage.CALL1_PAGE, RegisterName.CALL1_RPT0, RegisterName.CALL1_RPT1, RegisterName.CALL1_RPT2, RegisterName.CALL1_RPT3);
                }
            }
            // The same rule for background 1, which maps to CALL2.
            if (prog.Config.IsSet(ConfigId.BG1_DELAY) ||
                 prog.Config.IsSet(ConfigId.BG1_PLAYA) ||
                 prog.Config.IsSet(ConfigId.BG1_PLAYAS) ||
                 prog.Config.IsSet(ConfigId.BG1_PLAYPWM) ||
                 prog.Config.IsSet(ConfigId.BG1_PLAYPWMS) ||
                 prog.Config.IsSet(ConfigId.BG1_WAITA_N) ||
                 prog.Config.IsSet(ConfigId.BG1_WAITD_N) ||
                 prog.Config.IsSet(ConfigId.BG1_WAITPN))
            {
                if (isNY9TN || isNY9TA)
                {
                    addRegs(RegisterPage.CALL2_PAGE, RegisterName.CALL2_RPT0, RegisterName.CALL2_RPT1, RegisterName.CALL2_RPT2);
                }
                else
                {
                    addRegs(RegisterPage.CALL2_PAGE, RegisterName.CALL2_RPT0, RegisterName.CALL2_RPT1, RegisterName.CALL2_RPT2, RegisterName.CALL2_RPT3);
                }
            }
            // The same rule for background 2, which maps to CALL3.
            if (prog.Config.IsSet(ConfigId.BG2_DELAY) ||
                 prog.Config.IsSet(ConfigId.BG2_PLAYA) ||
                 prog.Config.IsSet(ConfigId.BG2_PLAYAS) ||
                 prog.Config.IsSet(ConfigId.BG2_PLAYPWM) ||
                 prog.Config.IsSet(ConfigId.BG2_PLAYPWMS) ||
                 prog.Config.IsSet(ConfigId.BG2_WAITA_N) ||
                 prog.Config.IsSet(ConfigId.BG2_WAITD_N) ||
                 prog.Config.IsSet(ConfigId.BG2_WAITPN))
            {
                if (isNY9TN || isNY9TA)
                {
                    addRegs(RegisterPage.CALL3_PAGE, RegisterName.CALL3_RPT0, RegisterName.CALL3_RPT1, RegisterName.CALL3_RPT2);
                }
                else
                {
                    addRegs(RegisterPage.CALL3_PAGE, RegisterName.CALL3_RPT0, RegisterName.CALL3_RPT1, RegisterName.CALL3_RPT2, RegisterName.CALL3_RPT3);
                }
            }

            // True when any sound, delay, action, PWM, 1 kHz, wait or serial-trigger flag is set
            // on any of the foreground, BG1 or BG2 layers. It decides whether CALL6's RPT
            // registers are needed.
            bool needBackupCall = //如果播放声音或者延迟符合条件
                prog.Config.IsSet(ConfigId.FG_PLAYS) ||
                 prog.Config.IsSet(ConfigId.BG1_PLAYS) ||
                 prog.Config.IsSet(ConfigId.BG2_PLAYS) ||
                 prog.Config.IsSet(ConfigId.FG_DELAY) ||
                 prog.Config.IsSet(ConfigId.BG1_DELAY) ||
                 prog.Config.IsSet(ConfigId.BG2_DELAY) ||
                 prog.Config.IsSet(ConfigId.FG_PLAYA) ||
                 prog.Config.IsSet(ConfigId.BG1_PLAYA) ||
                 prog.Config.IsSet(ConfigId.BG2_PLAYA) ||
                 prog.Config.IsSet(ConfigId.FG_PLAYAS) ||
                 prog.Config.IsSet(ConfigId.BG1_PLAYAS) ||
                 prog.Config.IsSet(ConfigId.BG2_PLAYAS) ||
                 prog.Config.IsSet(ConfigId.FG_PLAYPWM) ||
                 prog.Config.IsSet(ConfigId.BG1_PLAYPWM) ||
                 prog.Config.IsSet(ConfigId.BG2_PLAYPWM) ||
                 prog.Config.IsSet(ConfigId.FG_PLAYPWMS) ||
                 prog.Config.IsSet(ConfigId.BG1_PLAYPWMS) ||
                 prog.Config.IsSet(ConfigId.BG2_PLAYPWMS) ||
                 prog.Config.IsSet(ConfigId.USE_1KHZ) ||
                 prog.Config.IsSet(ConfigId.FG_WAITA_N) ||
                 prog.Config.IsSet(ConfigId.FG_WAITD_N) ||
                 prog.Config.IsSet(ConfigId.BG1_WAITA_N) ||
                 prog.Config.IsSet(ConfigId.BG1_WAITD_N) ||
                 prog.Config.IsSet(ConfigId.BG2_WAITA_N) ||
                 prog.Config.IsSet(ConfigId.BG2_WAITD_N) ||
                 prog.Config.IsSet(ConfigId.FG_WAITPN) ||
                 prog.Config.IsSet(ConfigId.BG1_WAITPN) ||
                 prog.Config.IsSet(ConfigId.BG2_WAITPN) ||
                 prog.Config.IsSet(ConfigId.FG_SERIAL_TRIGGER) ||
                 prog.Config.IsSet(ConfigId.BG1_SERIAL_TRIGGER) ||
                 prog.Config.IsSet(ConfigId.BG2_SERIAL_TRIGGER)
                 ;
            // The serial interrupt test is computed here once. The same option is compared again
            // further down for the serial backups and the action INT_RET registers.
            bool useSerial = InterruptService.SERIAL.Equals(prog.Option.GetValue(OptionId.INTERRUPT_SERVICE));
            bool needRptReg = false;
            //中断、播放声音必须使用CALL4/5/6/7

            if (prog.Option.Body.Id == BodyId.NY9_TN || prog.Option.Body.Id == BodyId.NY9_TN_DUO || prog.Option.Body.Id == BodyId.NY9_TA)
            {
                // This body list equals isNY9TN || isNY9TA. On these bodies, needRptReg follows
                // useSerial.
                if (useSerial)
                {
                    needRptReg = true;
                }
                if (needBackupCall)
                {
                    // CALL6 keeps RPT0–RPT2 on its own page here. Its RPT3 sits on the shared
                    // CALL4_7_RPT3_PAGE, which is added below when either backup calls or serial
                    // are in use.
                    addRegs(RegisterPage.CALL6_PAGE, RegisterName.CALL6_RPT0, RegisterName.CALL6_RPT1, RegisterName.CALL6_RPT2);
                }
                if (needBackupCall || useSerial)//需要增加RPT3
                {
                    addRegs(RegisterPage.CALL4_7_RPT3_PAGE, RegisterName.CALL4_7_RPT3);
                }

            }
            else
            {
                // On other bodies CALL6 holds all four RPT registers on one page, and no CALL4_7
                // RPT3 group is added.
                needRptReg = useSerial;
                if (needBackupCall)
                {
                    addRegs(RegisterPage.CALL6_PAGE, RegisterName.CALL6_RPT0, RegisterName.CALL6_RPT1, RegisterName.CALL6_RPT2, RegisterName.CALL6_RPT3);
                }
            }
            // The serial interrupt service needs backup copies of the RPT, ROD and TEMP1/TEMP2
            // registers.
            if (InterruptService.SERIAL.Equals(prog.Option.GetValue(OptionId.INTERRUPT_SERVICE)))
            {
                if (needRptReg)
                {
                    // RPT3_BACKUP joins the RPT backups only when needRptReg is true.
                    addRegs(RegisterPage.RPT_PAGE, RegisterName.RPT0_BACKUP, RegisterName.RPT1_BACKUP, RegisterName.RPT2_BACKUP, RegisterName.RPT3_BACKUP);
                }
                else
                {
                    addRegs(RegisterPage.RPT_PAGE, RegisterName.RPT0_BACKUP, RegisterName.RPT1_BACKUP, RegisterName.RPT2_BACKUP);
                }
                // ROD backups and the two TEMP backups are added whenever serial is in use, on
                // every body.
                addRegs(RegisterPage.ROD_PAGE, RegisterName.ROD1_BACKUP, RegisterName.ROD2_BACKUP);
                addRegs(RegisterPage.TEMP1_BACKUP_PAGE, RegisterName.TEMP1_BACKUP);
                addRegs(RegisterPage.TEMP2_BACKUP_PAGE, RegisterName.TEMP2_BACKUP);
            }

            //背景1数据地址存储区，16个及以上的内容是高阶地址存储，整体文件存储也在高阶
            if (bg1count >= 16)
            {
                // A background count of 16 or more needs both high and low address registers. For
                // example, bg1count 20 adds BGROUND1H and BGROUND1L here. A count from 1 to 15 is
                // handled further down with BGROUND1L only, and 0 adds neither.
                addRegs(RegisterPage.BG1_PAGE, RegisterName.BGROUND1H, RegisterName.BGROUND1L);
            }
            //背景2数据地址存储区，16个及以上的内容是高阶地址存储，整体文件存储也在高阶
            if (bg2count >= 16)
            {
                addRegs(RegisterPage.BG2_PAGE, RegisterName.BGROUND2H, RegisterName.BGROUND2L);
            }

            //前景延迟寄存器
            if (prog.Config.IsSet(ConfigId.FG_DELAY))
            {
                // The OVER1S flag adds a third delay register to the layer's delay page. The BG1
                // and BG2 blocks below follow the same pattern.
                if (prog.Config.IsSet(ConfigId.FG_DELAY_OVER1S))
                {
                    addRegs(RegisterPage.FG_DELAY_PAGE, RegisterName.FG_DELAY1, RegisterName.FG_DELAY2, RegisterName.FG_DELAY3);
                }
                else
                {
                    addRegs(RegisterPage.FG_DELAY_PAGE, RegisterName.FG_DELAY1, RegisterName.FG_DELAY2);
                }
            }
            //背景1延迟寄存器
            if (prog.Config.IsSet(ConfigId.BG1_DELAY))
            {
                if (prog.Config.IsSet(ConfigId.BG1_DELAY_OVER1S))
                {
                    addRegs(RegisterPage.BG1_DELAY_PAGE, RegisterName.BG1_DELAY1, RegisterName.BG1_DELAY2, RegisterName.BG1_DELAY3);
                }
                else
                {
                    addRegs(RegisterPage.BG1_DELAY_PAGE, RegisterName.BG1_DELAY1, RegisterName.BG1_DELAY2);
                }
            }
            //背景2延迟寄存器
            if (prog.Config.IsSet(ConfigId.BG2_DELAY))
            {
                if (prog.Config.IsSet(ConfigId.BG2_DELAY_OVER1S))
                {
                    addRegs(RegisterPage.BG2_DELAY_PAGE, RegisterName.BG2_DELAY1, RegisterName.BG2_DELAY2, RegisterName.BG2_DELAY3);
                }
                else
                {
                    addRegs(RegisterPage.BG2_DELAY_PAGE, RegisterName.BG2_DELAY1, RegisterName.BG2_DELAY2);
                }
            }

            //暂停相关寄存器
            if (prog.Option.Body.Supports(HardwareFunction.RESUME_UP))
            {
                // The three-byte pause counter is added only when the body supports RESUME_UP and
                // either the PAUSE_DOWN or the RESUME_UP flag is set.
                if (prog.Config.IsSet(ConfigId.PAUSE_DOWN) || prog.Config.IsSet(ConfigId.RESUME_UP))
                {
                    addRegs(RegisterPage.PAUSEDOWN_PAGE, RegisterName.PauseCount_L, RegisterName.PauseCount_M, RegisterName.PauseCount_H);
                }
            }


            //触发器相关的寄存器
            if (prog.trValues.Count > 0)
            {
                // Maps a pin to a 1-based index with four feet per port. For a pin whose port is 1
                // above PortA, at Feet 2, the index is 1*4 + 2 + 1 = 7, which selects the TR5_8
                // register below.
                Func<Pin, int> ConvertPinToIndex = o => (o.Port - MicronPort.PortA) * 4 + o.Feet + 1;
                List<int> vixPinIndices = new List<int>();
                List<int> vdxPinIndices = new List<int>();
                // Indices are de-duplicated, so several mappings of one physical pin count once.
                foreach (NY9TPin pin in prog.IOPinMapping.Pins.Where(o => o.Usage == NY9TSpecialUsage.DIRECT_INPUT))
                {
                    int pinIndex = ConvertPinToIndex(pin);
                    if (!vixPinIndices.Contains(pinIndex))
                        vixPinIndices.Add(pinIndex);
                }

                foreach (NY9TPin pin in prog.IOPinMapping.Pins.Where(o => o.Usage == NY9TSpecialUsage.TOUCH))
                {
                    int pinIndex = ConvertPinToIndex(pin);
                    if (!vdxPinIndices.Contains(pinIndex))
                        vdxPinIndices.Add(pinIndex);
                }

                // Each block of four input indices, (index-1)/4, needs one trigger register.
                // Direct-input indices from 1 to 84 are covered; an index above 84 gets no TR
                // register.
                if (vixPinIndices.Contains(1) || vixPinIndices.Contains(2) || vixPinIndices.Contains(3) || vixPinIndices.Contains(4))
                {
                    addRegs(RegisterPage.TR1_4_PAGE, RegisterName.TR1_4);
                }
                if (vixPinIndices.Contains(5) || vixPinIndices.Contains(6) || vixPinIndices.Contains(7) || vixPinIndices.Contains(8))
                {
                    addRegs(RegisterPage.TR5_8_PAGE, RegisterName.TR5_8);
                }
                if (vixPinIndices.Contains(9) || vixPinIndices.Contains(10) || vixPinIndices.Contains(11) || vixPinIndices.Contains(12))
                {
                    addRegs(RegisterPage.TR9_12_PAGE, RegisterName.TR9_12);
                }
                if (vixPinIndices.Contains(13) || vixPinIndices.Contains(14) || vixPinIndices.Contains(15) || vixPinIndices.Contains(16))
                {
                    addRegs(RegisterPage.TR13_16_PAGE, RegisterName.TR13_16);
                }
                if (vixPinIndices.Contains(17) || vixPinIndices.Contains(18) || vixPinIndices.Contains(19) || vixPinIndices.Contains(20))
                {
                    addRegs(RegisterPage.TR17_20_PAGE, RegisterName.TR17_20);
                }
                if (vixPinIndices.Contains(21) || vixPinIndices.Contains(22) || vixPinIndices.Contains(23) || vixPinIndices.Contains(24))
                {
                    addRegs(RegisterPage.TR21_24_PAGE, RegisterName.TR21_24);
                }
                if (vixPinIndices.Contains(25) || vixPinIndices.Contains(26) || vixPinIndices.Contains(27) || vixPinIndices.Contains(28))
                {
                    addRegs(RegisterPage.TR25_28_PAGE, RegisterName.TR25_28);
                }
                if (vixPinIndices.Contains(29) || vixPinIndices.Contains(30) || vixPinIndices.Contains(31) || vixPinIndices.Contains(32))
                {
                    addRegs(RegisterPage.TR29_32_PAGE, RegisterName.TR29_32);
                }
                if (vixPinIndices.Contains(33) || vixPinIndices.Contains(34) || vixPinIndices.Contains(35) || vixPinIndices.Contains(36))
                {
                    addRegs(RegisterPage.TR33_36_PAGE, RegisterName.TR33_36);
                }
                if (vixPinIndices.Contains(37) || vixPinIndices.Contains(38) || vixPinIndices.Contains(39) || vixPinIndices.Contains(40))
                {
                    addRegs(RegisterPage.TR37_40_PAGE, RegisterName.TR37_40);
                }
                if (vixPinIndices.Contains(41) || vixPinIndices.Contains(42) || vixPinIndices.Contains(43) || vixPinIndices.Contains(44))
                {
                    addRegs(RegisterPage.TR41_44_PAGE, RegisterName.TR41_44);
                }
                if (vixPinIndices.Contains(45) || vixPinIndices.Contains(46) || vixPinIndices.Contains(47) || vixPinIndices.Contains(48))
                {
                    addRegs(RegisterPage.TR45_48_PAGE, RegisterName.TR45_48);
                }
                if (vixPinIndices.Contains(49) || vixPinIndices.Contains(50) || vixPinIndices.Contains(51) || vixPinIndices.Contains(52))
                {
                    addRegs(RegisterPage.TR49_52_PAGE, RegisterName.TR49_52);
                }
                if (vixPinIndices.Contains(53) || vixPinIndices.Contains(54) || vixPinIndices.Contains(55) || vixPinIndices.Contains(56))
                {
                    addRegs(RegisterPage.TR53_56_PAGE, RegisterName.TR53_56);
                }
                if (vixPinIndices.Contains(57) || vixPinIndices.Contains(58) || vixPinIndices.Contains(59) || vixPinIndices.Contains(60))
                {
                    addRegs(RegisterPage.TR57_60_PAGE, RegisterName.TR57_60);
                }
                if (vixPinIndices.Contains(61) || vixPinIndices.Contains(62) || vixPinIndices.Contains(63) || vixPinIndices.Contains(64))
                {
                    addRegs(RegisterPage.TR61_64_PAGE, RegisterName.TR61_64);
                }
                if (vixPinIndices.Contains(65) || vixPinIndices.Contains(66) || vixPinIndices.Contains(67) || vixPinIndices.Contains(68))
                {
                    addRegs(RegisterPage.TR65_68_PAGE, RegisterName.TR65_68);
                }
                if (vixPinIndices.Contains(69) || vixPinIndices.Contains(70) || vixPinIndices.Contains(71) || vixPinIndices.Contains(72))
                {
                    addRegs(RegisterPage.TR69_72_PAGE, RegisterName.TR69_72);
                }
                if (vixPinIndices.Contains(73) || vixPinIndices.Contains(74) || vixPinIndices.Contains(75) || vixPinIndices.Contains(76))
                {
                    addRegs(RegisterPage.TR73_76_PAGE, RegisterName.TR73_76);
                }
                if (vixPinIndices.Contains(77) || vixPinIndices.Contains(78) || vixPinIndices.Contains(79) || vixPinIndices.Contains(80))
                {
                    addRegs(RegisterPage.TR77_80_PAGE, RegisterName.TR77_80);
                }
                if (vixPinIndices.Contains(81) || vixPinIndices.Contains(82) || vixPinIndices.Contains(83) || vixPinIndices.Contains(84))
                {
                    addRegs(RegisterPage.TR81_84_PAGE, RegisterName.TR81_84);
                }
                // Touch pins use their own trigger registers and cover indices 1 to 16 only.
                if (vdxPinIndices.Contains(1) || vdxPinIndices.Contains(2) || vdxPinIndices.Contains(3) || vdxPinIndices.Contains(4))
                {
                    addRegs(RegisterPage.TOUCH_TR1_4_PAGE, RegisterName.TOUCH_TR1_4);
                }
                if (vdxPinIndices.Contains(5) || vdxPinIndices.Contains(6) || vdxPinIndices.Contains(7) || vdxPinIndices.Contains(8))
                {
                    addRegs(RegisterPage.TOUCH_TR5_8_PAGE, RegisterName.TOUCH_TR5_8);
                }
                if (vdxPinIndices.Contains(9) || vdxPinIndices.Contains(10) || vdxPinIndices.Contains(11) || vdxPinIndices.Contains(12))
                {
                    addRegs(RegisterPage.TOUCH_TR9_12_PAGE, RegisterName.TOUCH_TR9_12);
                }
                if (vdxPinIndices.Contains(13) || vdxPinIndices.Contains(14) || vdxPinIndices.Contains(15) || vdxPinIndices.Contains(16))
                {
                    addRegs(RegisterPage.TOUCH_TR13_16_PAGE, RegisterName.TOUCH_TR13_16);
                }
            }

            //如果存在VIX引脚
            if (vixPinCount > 0)
            {
                List<MicronPort> ports = new List<MicronPort>();
                // Direct-input pins spread over more than one distinct port need the scan ID
                // register.
                ports.AddRange(prog.IOPinMapping.Pins.Where(o => o.Usage == NY9TSpecialUsage.DIRECT_INPUT).Select(o => o.Port).Distinct());
                //扫描ID寄存器
                if (ports.Count > 1)
                    addRegs(RegisterPage.SCANID_PAGE, RegisterName.SCANID1);

                //去抖动寄存器，去抖动较大时，需要使用去抖动寄存器2
                if (prog.Config.IsSet(ConfigId.DEBOUNCE_TIME))
                {
                    // With the DEBOUNCE_TIME flag, a DebounceUnit of 16 or more adds DEBOC2 (15
                    // gives DEBOC1 alone). Without the flag, an Option.Debounce of 64 or more does
                    // the same.
                    if (prog.DebounceUnit > 15)
                        addRegs(RegisterPage.DEBOC_PAGE, RegisterName.DEBOC1, RegisterName.DEBOC2);
                    else
                        addRegs(RegisterPage.DEBOC_PAGE, RegisterName.DEBOC1);
                }
                else if (prog.Option.Debounce >= 64)
                    addRegs(RegisterPage.DEBOC_PAGE, RegisterName.DEBOC1, RegisterName.DEBOC2);
                else
                    addRegs(RegisterPage.DEBOC_PAGE, RegisterName.DEBOC1);

                //键值寄存器
                addRegs(RegisterPage.KEYTEMP_PAGE, RegisterName.KEYTEMP);
            }

            //使用延迟需包含延迟标志、暂停计数器
            if (prog.Config.IsSet(ConfigId.FG_DELAY) ||
                 prog.Config.IsSet(ConfigId.BG1_DELAY) ||
                 prog.Config.IsSet(ConfigId.BG2_DELAY) ||
                 prog.Config.IsSet(ConfigId.STOP_DELAY))
            {
                // Delays need the flag and counter registers, and they clear optimize, which later
                // keeps BYPASS_AUTOJUDGE1 out.
                addRegs(RegisterPage.DELAY_PAGE, RegisterName.DELAY_FLAG, RegisterName.DELAY);
                optimize = false;
            }

            //使用静态扫描的情况下，需要给VIX状态1/2赋值
            if (prog.InputStates.Count > 0)
            {
                addRegs(RegisterPage.INPUT_STATE1_PAGE, RegisterName.INPUT_STATE1);
                // INPUT_STATE1 is needed for any input states; a count of 16 or more adds
                // INPUT_STATE2.
                if (prog.InputStates.Count >= 16)
                {
                    addRegs(RegisterPage.INPUT_STATE2_PAGE, RegisterName.INPUT_STATE2);
                }
            }

            //使用前景循环模式时，需要前景循环模式寄存器
            if (prog.Config.IsSet(ConfigId.FG_LOOP))
            {
                // Each loop flag (FG, BG1, BG2) adds its own single-register page.
                addRegs(RegisterPage.FG_LOOP_PAGE, RegisterName.FG_LOOP);
            }
            //使用背景1循环模式时，需要背景1循环模式寄存器
            if (prog.Config.IsSet(ConfigId.BG1_LOOP))
            {
                addRegs(RegisterPage.BG1_LOOP_PAGE, RegisterName.BG1_LOOP);
            }
            //使用背景2循环模式时，需要背景2循环模式寄存器
            if (prog.Config.IsSet(ConfigId.BG2_LOOP))
            {
                addRegs(RegisterPage.BG2_LOOP_PAGE, RegisterName.BG2_LOOP);
            }

            //使用了等待时的相关寄存器
            if (prog.Config.IsSet(ConfigId.FG_WAITD_N) ||
                 prog.Config.IsSet(ConfigId.BG1_WAITD_N) ||
                 prog.Config.IsSet(ConfigId.BG2_WAITD_N) ||
                 prog.Config.IsSet(ConfigId.FG_WAITA_N) ||
                 prog.Config.IsSet(ConfigId.BG1_WAITA_N) ||
                 prog.Config.IsSet(ConfigId.BG2_WAITA_N) ||
                 prog.Config.IsSet(ConfigId.FG_WAITPN) ||
                 prog.Config.IsSet(ConfigId.BG1_WAITPN) ||
                 prog.Config.IsSet(ConfigId.BG2_WAITPN))
            {
                // Any wait flag needs WAIT_FLAG. WAITDN, WAITAN1 with WAITAN2, and WAITPN are then
                // added only for the wait kinds actually used.
                addRegs(RegisterPage.WAIT_PAGE, RegisterName.WAIT_FLAG);
                if (prog.Config.IsSet(ConfigId.FG_WAITD_N) ||
                     prog.Config.IsSet(ConfigId.BG1_WAITD_N) ||
                     prog.Config.IsSet(ConfigId.BG2_WAITD_N))
                {
                    addRegs(RegisterPage.WAITDN_PAGE, RegisterName.WAITDN);
                }
                if (prog.Config.IsSet(ConfigId.FG_WAITA_N) ||
                     prog.Config.IsSet(ConfigId.BG1_WAITA_N) ||
                     prog.Config.IsSet(ConfigId.BG2_WAITA_N))
                {
                    addRegs(RegisterPage.WAITAN_PAGE, RegisterName.WAITAN1, RegisterName.WAITAN2);
                }
                if (prog.Config.IsSet(ConfigId.FG_WAITPN) ||
                     prog.Config.IsSet(ConfigId.BG1_WAITPN) ||
                     prog.Config.IsSet(ConfigId.BG2_WAITPN))
                {
                    addRegs(RegisterPage.WAITPN_PAGE, RegisterName.WAITPN);
                }
            }

            //串口使用58us以上分频时
            if (prog.Config.IsSet(ConfigId.SHIFT8_INTERRUPT))
            {
                // The SHIFT8_INTERRUPT flag adds the TEMP3 and TEMP4 backup registers, each on its
                // own page.
                addRegs(RegisterPage.TEMP3_BACKUP_PAGE, RegisterName.TEMP3_BACKUP);
                addRegs(RegisterPage.TEMP4_BACKUP_PAGE, RegisterName.TEMP4_BACKUP);
            }

            //背景文件最后nn位数据寄存器
            if (bg1count < 16 && bg1count > 0)
            {
                // Counts from 1 to 15 need only the low register. Counts of 16 or more were
                // already handled above with both registers.
                addRegs(RegisterPage.BG1_PAGE, RegisterName.BGROUND1L);
            }
            if (bg2count < 16 && bg2count > 0)
            {
                addRegs(RegisterPage.BG2_PAGE, RegisterName.BGROUND2L);
            }

            //使用串口时，有些寄存器需要备份
            if (InterruptService.SERIAL.Equals(prog.Option.GetValue(OptionId.INTERRUPT_SERVICE)))
            {
                // With serial, action channels 1–4 and 5–8 each need an interrupt-return register
                // when any channel of that block is in use.
                if (prog.actionChannels.Contains(1) ||
                     prog.actionChannels.Contains(2) ||
                     prog.actionChannels.Contains(3) ||
                     prog.actionChannels.Contains(4))
                {
                    addRegs(RegisterPage.ACTION1_4_INT_RET_PAGE, RegisterName.ACTION1_4_INT_RET);
                }
                if (prog.actionChannels.Contains(5) ||
                     prog.actionChannels.Contains(6) ||
                     prog.actionChannels.Contains(7) ||
                     prog.actionChannels.Contains(8))
                {
                    addRegs(RegisterPage.ACTION5_8_INT_RET_PAGE, RegisterName.ACTION5_8_INT_RET);
                }
            }

            //使用了动作循环模式
            var loop1_4 = prog.ActionLoop[0] || prog.ActionLoop[1] || prog.ActionLoop[2] || prog.ActionLoop[3];
            // ActionLoop is indexed 0–7, so it must hold at least eight entries. Indices 0–3
            // belong to the block 1–4 and indices 4–7 to the block 5–8.
            var loop5_8 = prog.ActionLoop[4] || prog.ActionLoop[5] || prog.ActionLoop[6] || prog.ActionLoop[7];
            // Both loop registers share Action_Loop_Page. A separate call for the second one would
            // be ignored by addRegs, so the three cases each pass the full name list in a single
            // call.
            if (loop1_4 && loop5_8)
            {
                addRegs(RegisterPage.Action_Loop_Page, RegisterName.Action1_4_Loop, RegisterName.Action5_8_Loop);
            }
            else if (loop1_4)
            {
                addRegs(RegisterPage.Action_Loop_Page, RegisterName.Action1_4_Loop);
            }
            else if (loop5_8)
            {
                addRegs(RegisterPage.Action_Loop_Page, RegisterName.Action5_8_Loop);
            }

            //使用了时间路径
            int count = 0;
            // A time path counts only if it exists and has at least one step, except "1sec", which
            // counts as soon as its key exists. Only whether the count is above zero matters
            // below.
            Func<string, bool> containsTimePath = o => prog.Paths.ContainsKey(o) && prog.Paths[o].Steps.Count > 0;
            if (prog.Paths.ContainsKey("1sec"))
                count++;
            if (containsTimePath("4ms"))
                count++;
            if (containsTimePath("2ms"))
                count++;
            if (containsTimePath("1ms"))
                count++;
            if (containsTimePath("500ms"))
                count++;
            if (containsTimePath("256us"))
                count++;
            if (containsTimePath("512us"))
                count++;
            if (containsTimePath("Enforce_Calibrate"))
                count++;

            if (count > 0)
            {
                addRegs(RegisterPage.TIME_PATH_PAGE, RegisterName.TIME_PATH);
            }

            //去抖动寄存器，去抖动较大时，需要使用去抖动寄存器2
            if (prog.Config.IsSet(ConfigId.DEBOUNCE_TIME))
            {
                // This also targets DEBOC_PAGE. Since addRegs keeps the first group for a page,
                // these names are recorded only when DEBOC_PAGE was not registered by the
                // collector or by the direct-input block above.
                if (prog.DebounceUnit > 15)
                    addRegs(RegisterPage.DEBOC_PAGE, RegisterName.DEBOUNCE_L, RegisterName.DEBOUNCE_H);
                else
                    addRegs(RegisterPage.DEBOC_PAGE, RegisterName.DEBOUNCE_L);
            }


            //使用PWM时，需要PWM中转寄存器
            if (prog.Config.IsSet(ConfigId.FG_PLAYPWM) ||
                 prog.Config.IsSet(ConfigId.FG_PLAYPWMS) ||
                 prog.Config.IsSet(ConfigId.BG1_PLAYPWM) ||
                 prog.Config.IsSet(ConfigId.BG1_PLAYPWMS) ||
                 prog.Config.IsSet(ConfigId.BG2_PLAYPWM) ||
                 prog.Config.IsSet(ConfigId.BG2_PLAYPWMS))
            {
                // Any PLAYPWM or PLAYPWMS flag on any layer needs the PWMIO transfer register.
                addRegs(RegisterPage.PWMIO_PAGE, RegisterName.PWMIO);
            }

            //使用乘/除时，需要TEMP5/6 注：NY9T 按数据寄存器，DuoQ按page型寄存器
            if (prog.Config.IsSet(ConfigId.MULTIPLY) ||
                prog.Config.IsSet(ConfigId.DIVIDE))
            {
                // Multiply or divide needs TEMP5 and TEMP6 together on TEMP56_PAGE.
                addRegs(RegisterPage.TEMP56_PAGE, RegisterName._TEMP5, RegisterName._TEMP6);
            }

            //包含了自动判断或强制校准的情况下，需要增加校准计数器
            if (vdxPinCount > 0)
            {
                // Each calibration timer is added only with touch pins present and a nonzero
                // interval in milliseconds for that kind of calibration.
                if (prog.Option.AutoJudgeCalibrateIntervalInMs != 0)
                    addRegs(RegisterPage.AUTOJUDGE_CALIBRATION_TIMER_PAGE, RegisterName.AUTOJUDGE_CALIBRATION_TIMER);

                if (prog.Option.EnforceCalibrateIntervalInMs != 0)
                    addRegs(RegisterPage.ENFORCE_CALIBRATION_TIMER_PAGE, RegisterName.ENFORCE_CALIBRATION_TIMER);
            }


            //暂停PWM功能，或使用PWM时按下暂停
            bool isPlayPWM = prog.Config.IsSet(ConfigId.FG_PLAYPWM) ||
                prog.Config.IsSet(ConfigId.FG_PLAYPWMR) ||
                 prog.Config.IsSet(ConfigId.FG_PLAYPWMS) ||
                 prog.Config.IsSet(ConfigId.BG1_PLAYPWM) ||
                 prog.Config.IsSet(ConfigId.BG1_PLAYPWMR) ||
                 prog.Config.IsSet(ConfigId.BG1_PLAYPWMS) ||
                 prog.Config.IsSet(ConfigId.BG2_PLAYPWM) ||
                 prog.Config.IsSet(ConfigId.BG2_PLAYPWMR) ||
                 prog.Config.IsSet(ConfigId.BG2_PLAYPWMS) ||
                 prog.Config.IsSet(ConfigId.PWMOUT_XI);

            // The PE and PF backups are added when PAUSEPWM is set, or when a pause flag is
            // combined with any PWM play or PWMOUT_XI. Each is added only if its port has PWM
            // output pins, that is, a nonzero mask.
            if (prog.Config.IsSet(ConfigId.PAUSEPWM)
                || ((prog.Config.IsSet(ConfigId.PAUSE_FG)
                 || prog.Config.IsSet(ConfigId.PAUSE_BG1)
                 || prog.Config.IsSet(ConfigId.PAUSE_BG2)) && isPlayPWM))
            {
                if (peioMask > 0)
                    addRegs(RegisterPage.PEIO_BACKUP_PAGE, RegisterName.PEIO_BACKUP);
                if (pfioMask > 0)
                    addRegs(RegisterPage.PFIO_BACKUP_PAGE, RegisterName.PFIO_BACKUP);
            }

            //使用串口功能
            var value = prog.Option.GetValue(OptionId.SERIAL_MODE);
            // The option value must be a List<SerialControlMode> when it is not null, since the
            // cast throws otherwise. A non-empty list adds the four SI_TX registers, and a DISABLE
            // entry also adds SC_MODE.
            if (value != null && ((List<SerialControlMode>)value).Count > 0)
            {
                if (((List<SerialControlMode>)prog.Option.GetValue(OptionId.SERIAL_MODE)).Contains(SerialControlMode.DISABLE))
                {
                    addRegs(RegisterPage.SC_MODE_PAGE, RegisterName.SC_MODE);
                }
                addRegs(RegisterPage.SI_TX_PAGE, RegisterName.SI_TX1, RegisterName.SI_TX2, RegisterName.SI_TX3, RegisterName.SI_TX4);
            }

            //存在触控KEY，并且之前的优化能继续时，增加反跳过滤开关
            if (vdxPinCount > 0 & optimize)
            {
                // This register is added only with touch pins present and optimize still true,
                // meaning none of the 1K time base, the TA or high-error-rate touch case, or
                // delays cleared it. Both operands are plain bools, so & gives the same result as
                // &&.
                addRegs(RegisterPage.BYPASS_AUTOJUDGE1_PAGE, RegisterName.BYPASS_AUTOJUDGE1);
            }


            //增加OPS寄存器
            addRegs(RegisterPage.OPS_PAGE, RegisterName.OPS);

            //动作态相关
            if (prog.ActionMarkStates.Count > 0)
            {
                // Any action mark state needs STATE1 and MARK1. More than 15 states adds STATE2,
                // and a MaxActionMark above 15 adds MARK2.
                addRegs(RegisterPage.ACTIONMARK_STATE1_PAGE, RegisterName.ACTIONMARK_STATE1);
                addRegs(RegisterPage.ACTIONMARK1_PAGE, RegisterName.ACTIONMARK1);
            }
            if (prog.ActionMarkStates.Count > 15)
            {
                addRegs(RegisterPage.ACTIONMARK_STATE2_PAGE, RegisterName.ACTIONMARK_STATE2);
            }
            if (prog.MaxActionMark > 15)
            {
                addRegs(RegisterPage.ACTIONMARK2_PAGE, RegisterName.ACTIONMARK2);
            }

            //如果有临时变量，则需要包含临时变量寄存器
            IProgramConfig config = prog.Context.ServiceProvider.GetService<IProgramConfig>();
            // Each VAROP temp uses its own page. Setting the H flag adds both H and L, in that
            // order; setting only the L flag adds L alone.
            if (config.IsSet(ConfigId.VAROP_TEMP1L) || config.IsSet(ConfigId.VAROP_TEMP1H))
            {
                addRegs(RegisterPage.VAROP_TEMP1_PAGE,
                         config.IsSet(ConfigId.VAROP_TEMP1H) ?new RegisterName[]{RegisterName.VAROP_TEMP1H,RegisterName.VAROP_TEMP1L}
                         : new RegisterName[]{RegisterName.VAROP_TEMP1L});
            }
            if (config.IsSet(ConfigId.VAROP_TEMP2L) || config.IsSet(ConfigId.VAROP_TEMP2H))
            {
                addRegs(RegisterPage.VAROP_TEMP2_PAGE,
                         config.IsSet(ConfigId.VAROP_TEMP2H) ?new RegisterName[]{RegisterName.VAROP_TEMP2H,RegisterName.VAROP_TEMP2L}
                         : new RegisterName[]{RegisterName.VAROP_TEMP2L});
            }
            if (config.IsSet(ConfigId.VAROP_TEMP3L) || config.IsSet(ConfigId.VAROP_TEMP3H))
            {
                addRegs(RegisterPage.VAROP_TEMP3_PAGE,
                         config.IsSet(ConfigId.VAROP_TEMP3H) ?new RegisterName[]{RegisterName.VAROP_TEMP3H,RegisterName.VAROP_TEMP3L}
                         : new RegisterName[]{RegisterName.VAROP_TEMP3L});
            }

            // Reservation happens only now, after every group has been recorded.
            if (!alloc(ref prog))
                return false;

            return true;
        }
        /// <summary>
        /// Registers a group for the page only if no group with that page exists yet, whether it
        /// came from the collector or from an earlier call. Names passed for an existing page are
        /// dropped, not merged.
        /// </summary>
        private void addRegs(RegisterPage page, params RegisterName[] names)
        {
            if (regGroups.FirstOrDefault(o => o.Page == page) == null)
            {
                regGroups.Add(new RegisterGroupNY9T(page, names));
            }
        }
        /// <summary>
        /// Reserves the fixed groups in priority order, then user register pairs, then sorts and
        /// indexes prog.Registers. It returns false at the first fixed group that no context
        /// accepts.
        /// </summary>
        private bool alloc(ref QCodeProgram prog)
        {
            // Sorting first puts groups with higher Priority values ahead, so they claim context
            // space before the rest.
            sortGroups(regGroups);
            foreach (RegisterGroupNY9T rg in regGroups)
            {
                bool succeed = false;
                List<Register> regs = null;
                // A PAGE0 group tries only contexts[0] with priority reservation. If that fails,
                // it still falls through to the general search over all contexts below.
                if (rg.Priority == RegisterGroupPriority.PAGE0)//有page0优先特性时，只能从第0页分配
                {
                    if (contexts[0].reservePriorityRegister(rg.Registers, rg.PriorityRegisters, out regs))
                    {
                        succeed = true;
                        prog.RegisterPages[rg.Page] = 0;
                    }
                }
                else if (rg.Priority != RegisterGroupPriority.NONE)//优先页不是page0时
                {
                    // Other prioritised groups try priority reservation in each context in array
                    // order and stop at the first success.
                    for (int i = 0; i < contexts.Length; i++)
                    {
                        if (contexts[i].reservePriorityRegister(rg.Registers, rg.PriorityRegisters, out regs))
                        {
                            succeed = true;
                            prog.RegisterPages[rg.Page] = i;
                            break;
                        }
                    }
                }

                // Groups with NONE priority, and prioritised groups that found no priority slot,
                // use plain reservation in the first context that has room. The index of that
                // context is recorded as the group's page.
                if (!succeed)//总量分配
                {
                    for (int i = 0; i < contexts.Length; i++)
                    {
                        if (contexts[i].reserveRegister(rg.Registers, rg.PriorityRegisters, out regs))
                        {
                            succeed = true;
                            prog.RegisterPages[rg.Page] = i;
                            break;
                        }
                    }
                }

                // On failure, prog.Registers and prog.RegisterPages keep whatever earlier groups
                // already added, and user registers are not allocated.
                if (!succeed)
                    return false;
                //将寄存器加入到QCode寄存器列表中
                prog.Registers.AddRange(regs.ToArray());
            }

            //用户寄存器成对分配
            int userIndex = 0;
            // Keeps reserving pairs (0,1), (2,3) and so on, each pair inside one context, until no
            // context can take the next pair. The space left after the fixed groups therefore
            // decides how many user registers exist.
            while (true)
            {
                List<Register> regs = null;
                List<RegisterName> temps = new List<RegisterName>();
                temps.Add(RegisterName.UserRegister(userIndex));
                temps.Add(RegisterName.UserRegister(userIndex + 1));

                bool succeed = false;
                for (int i = 0; i < contexts.Length; i++)
                {
                    // An empty priority list is passed, so each pair uses plain reservation in the
                    // first context with room for both registers.
                    if (contexts[i].reserveRegister(temps, new List<RegisterName>(), out regs))
                    {//用户寄存器也不设优先权，因为是成对分配
                        succeed = true;
                        regs.ForEach(reg => { reg.IsUserRegister = true; });//设置为用户寄存器
                        prog.Registers.AddRange(regs.ToArray());
                        prog.RegisterPages[RegisterPage.UserRegisterPage(userIndex)] = i;
                        prog.RegisterPages[RegisterPage.UserRegisterPage((userIndex + 1))] = i;
                        // Holds the higher index of the last pair placed. For example, if pairs
                        // (0,1) and (2,3) fit and (4,5) does not, maxRegister ends at 3. If even
                        // the first pair fails, it is not touched here.
                        prog.maxRegister = userIndex + 1;
                        break;
                    }
                }

                if (!succeed)
                    break;
                else
                {
                    userIndex += 2;
                }
            }

            //寄存器分配后排序
            prog.Registers.Sort(delegate (Register lhs, Register rhs)
            {
                // Orders registers by Page, then by Address within a page, both ascending.
                return (lhs.Page > rhs.Page) ? 1 :
                        (lhs.Page < rhs.Page) ? -1 :
                        (lhs.Address > rhs.Address) ? 1 :
                        (lhs.Address < rhs.Address) ? -1 :
                        0;
            }
            );

            foreach (Register reg in prog.Registers)
            {
                // Keys are the lower-cased register names. If two registers share a name, the
                // later one in sorted order overwrites the earlier.
                prog.registerMap[reg.Name.ToLower()] = reg;
            }

            return true;
        }

        /// <summary>
        /// 对寄存器组进行排序
        /// </summary>
        /// <param name="regGroups"></param>
        private void sortGroups(List<RegisterGroupNY9T> regGroups)
        {
            bool changed;
            do
            {
                changed = false;
                // A bubble sort that makes repeated passes until one pass swaps nothing, leaving
                // Priority values in descending order.
                for (int i = 0; i < regGroups.Count - 1; i++)
                {
                    // Swapping only on a strict less-than keeps groups of equal Priority in their
                    // registration order, so collector groups and earlier addRegs groups stay
                    // ahead of later ones.
                    if (regGroups[i].Priority < regGroups[i + 1].Priority)
                    {
                        RegisterGroupNY9T temp = regGroups[i];
                        regGroups[i] = regGroups[i + 1];
                        regGroups[i + 1] = temp;
                        changed = true;
                    }
                }
            } while (changed);
        }
        #endregion
    }
}
