using System.ComponentModel;

namespace Quaneno.Core
{
    /// <summary>
    /// LVR voltage.
    /// </summary>
    public enum LvrVoltage
    {
        /// <summary>
        /// 1.8V.
        /// </summary>
        [Description("1.8V")]
        V18 = 0,
        /// <summary>
        /// 2.0V.
        /// </summary>
        [Description("2.0V")]
        V20 = 1,
        /// <summary>
        /// 2.2V.
        /// </summary>
        [Description("2.2V")]
        V22 = 2,
        /// <summary>
        /// 2.4V.
        /// </summary>
        [Description("2.4V")]
        V24 = 3,
        /// <summary>
        /// 2.7V.
        /// </summary>
        [Description("2.7V")]
        V27 = 4,
        /// <summary>
        /// 3.0V.
        /// </summary>
        [Description("3.0V")]
        V30 = 5,
        /// <summary>
        /// 3.2V.
        /// </summary>
        [Description("3.2V")]
        V32 = 6,
        /// <summary>
        /// 3.3V.
        /// </summary>
        [Description("3.3V")]
        V33 = 9,
        /// <summary>
        /// 3.4V.
        /// </summary>
        [Description("3.4V")]
        V34 = 24,
        /// <summary>
        /// 3.5V.
        /// </summary>
        [Description("3.5V")]
        V35 = 7,
        /// <summary>
        /// 3.6V.
        /// </summary>
        [Description("3.6V")]
        V36 = 10,
        /// <summary>
        /// 4.2V.
        /// </summary>
        [Description("4.2V")]
        V42 = 8,
        /// <summary>
        /// 1.6V.
        /// </summary>
        [Description("1.6V")]
        V16 = 11,
        /// <summary>
        /// 1.9V.
        /// </summary>
        [Description("1.9V")]
        V19 = 12,        
        /// <summary>
        /// 1.4V.
        /// </summary>
        [Description("1.4V")]
        V14 = 13,
        /// <summary>
        /// 2.1V.
        /// </summary>
        [Description("2.1V")]
        V21 = 14,
        /// <summary>
        /// 2.5V.
        /// </summary>
        [Description("2.5V")]
        V25 = 15,
        /// <summary>
        /// 2.6V.
        /// </summary>
        [Description("2.6V")]
        V26 = 16,
        /// <summary>
        /// 2.8V.
        /// </summary>
        [Description("2.8V")]
        V28 = 17,
        /// <summary>
        /// 2.9V.
        /// </summary>
        [Description("2.9V")]
        V29 = 18,
        /// <summary>
        /// 1.5V.
        /// </summary>
        [Description("1.5V")]
        V15 = 19,
        /// <summary>
        /// 1.7V.
        /// </summary>
        [Description("1.7V")]
        V17 = 20,
        /// <summary>
        /// 2.3V.
        /// </summary>
        [Description("2.3V")]
        V23 = 21,
        /// <summary>
        /// 1.55V.
        /// </summary>
        [Description("1.55V")]
        V155 = 22,
        /// <summary>
        /// 1.65V.
        /// </summary>
        [Description("1.65V")]
        V165 = 23,
        /// <summary>
        /// Not set.
        /// </summary>
        [Description("Not set")]
        UNKNOWN = -1,

        // Names the tools use: one that respells or restates a member above shares its value.
        /// <summary>Auto</summary>
        [Description("Auto")]
        Auto = 25,
        /// <summary>Disable</summary>
        [Description("Disable")]
        Disable = 26,
        /// <summary>ForceOldVdd</summary>
        [Description("ForceOldVdd")]
        ForceOldVdd = 27,
        /// <summary>Another name for V17.</summary>
        LVR1_7 = V17,
        /// <summary>LVRLEVEL_NOSUPPORT</summary>
        [Description("LVRLEVEL_NOSUPPORT")]
        LVRLEVEL_NOSUPPORT = 28,
        /// <summary>Another name for V20.</summary>
        LVR_20 = V20,
        /// <summary>LVR_39</summary>
        [Description("LVR_39")]
        LVR_39 = 29,
        /// <summary>Lvr12</summary>
        [Description("Lvr12")]
        Lvr12 = 30,
        /// <summary>Another name for V16.</summary>
        Lvr16 = V16,
        /// <summary>Another name for V17.</summary>
        Lvr17 = V17,
        /// <summary>Another name for V18.</summary>
        Lvr18 = V18,
        /// <summary>Another name for V19.</summary>
        Lvr19 = V19,
        /// <summary>Another name for V14.</summary>
        Lvr1P4V = V14,
        /// <summary>Another name for V15.</summary>
        Lvr1P5V = V15,
        /// <summary>Another name for V16.</summary>
        Lvr1P6V = V16,
        /// <summary>Another name for V18.</summary>
        Lvr1P8V = V18,
        /// <summary>Another name for V20.</summary>
        Lvr20 = V20,
        /// <summary>Another name for V21.</summary>
        Lvr21 = V21,
        /// <summary>Another name for V22.</summary>
        Lvr22 = V22,
        /// <summary>Another name for V23.</summary>
        Lvr23 = V23,
        /// <summary>Another name for V24.</summary>
        Lvr24 = V24,
        /// <summary>Another name for V25.</summary>
        Lvr25 = V25,
        /// <summary>Another name for V26.</summary>
        Lvr26 = V26,
        /// <summary>Another name for V27.</summary>
        Lvr27 = V27,
        /// <summary>Lvr276V</summary>
        [Description("Lvr276V")]
        Lvr276V = 31,
        /// <summary>Another name for V28.</summary>
        Lvr28 = V28,
        /// <summary>Another name for V28.</summary>
        Lvr28V = V28,
        /// <summary>Another name for V29.</summary>
        Lvr29 = V29,
        /// <summary>Another name for V20.</summary>
        Lvr2P0V = V20,
        /// <summary>Another name for V21.</summary>
        Lvr2P1V = V21,
        /// <summary>Another name for V22.</summary>
        Lvr2P2V = V22,
        /// <summary>Another name for V24.</summary>
        Lvr2P4V = V24,
        /// <summary>Another name for V28.</summary>
        Lvr2P8V = V28,
        /// <summary>Another name for V30.</summary>
        Lvr30 = V30,
        /// <summary>Another name for V32.</summary>
        Lvr32 = V32,
        /// <summary>Another name for V30.</summary>
        Lvr3P0V = V30,
        /// <summary>Another name for V15.</summary>
        LvrVoltage15V = V15,
        /// <summary>Another name for V165.</summary>
        LvrVoltage165V = V165,
        /// <summary>LvrXP0V</summary>
        [Description("LvrXP0V")]
        LvrXP0V = 32,
        /// <summary>LvrXP2V</summary>
        [Description("LvrXP2V")]
        LvrXP2V = 33,
        /// <summary>LvrXP4V</summary>
        [Description("LvrXP4V")]
        LvrXP4V = 34,
        /// <summary>Another name for V22.</summary>
        Lvr_2_2V = V22,
        /// <summary>Another name for V24.</summary>
        Lvr_2_4 = V24,
        /// <summary>Another name for V27.</summary>
        Lvr_2_7 = V27,
        /// <summary>Another name for V36.</summary>
        Lvr_3P6 = V36,
        /// <summary>Another name for V24.</summary>
        Lvr_D2_4V = V24,
        /// <summary>Another name for V25.</summary>
        Lvr_D2_5V = V25,
        /// <summary>Another name for V26.</summary>
        Lvr_D2_6V = V26,
        /// <summary>Another name for V27.</summary>
        Lvr_D2_7V = V27,
        /// <summary>Another name for V28.</summary>
        Lvr_D2_8V = V28,
        /// <summary>Another name for V29.</summary>
        Lvr_D2_9V = V29,
        /// <summary>Another name for V33.</summary>
        Lvr_D3_3V = V33,
        /// <summary>Another name for V35.</summary>
        Lvr_D3_5V = V35,
        /// <summary>Another name for V36.</summary>
        Lvr_D3_6V = V36,
        /// <summary>Another name for V42.</summary>
        Lvr_D4_2V = V42,
        /// <summary>Lvr_No_Limit</summary>
        [Description("Lvr_No_Limit")]
        Lvr_No_Limit = 35,
        /// <summary>Another name for V24.</summary>
        MinLvr2_4 = V24,
        /// <summary>Another name for V27.</summary>
        MinLvr2_7 = V27,
        /// <summary>Another name for V33.</summary>
        MinLvr3_3 = V33,
        /// <summary>NA</summary>
        [Description("NA")]
        NA = 36,
        /// <summary>NoSupport</summary>
        [Description("NoSupport")]
        NoSupport = 37,
        /// <summary>None</summary>
        [Description("None")]
        None = 38,
        /// <summary>Another name for UNKNOWN.</summary>
        NotSet = UNKNOWN,
        /// <summary>NotSupport</summary>
        [Description("NotSupport")]
        NotSupport = 39,
        /// <summary>PC0Value</summary>
        [Description("PC0Value")]
        PC0Value = 40,
        /// <summary>T0V33</summary>
        [Description("T0V33")]
        T0V33 = 41,
        /// <summary>T0V50</summary>
        [Description("T0V50")]
        T0V50 = 42,
        /// <summary>T0V52</summary>
        [Description("T0V52")]
        T0V52 = 43,
        /// <summary>T0V53</summary>
        [Description("T0V53")]
        T0V53 = 44,
        /// <summary>T0V54</summary>
        [Description("T0V54")]
        T0V54 = 45,
        /// <summary>T0V55</summary>
        [Description("T0V55")]
        T0V55 = 46,
        /// <summary>T0V60</summary>
        [Description("T0V60")]
        T0V60 = 47,
        /// <summary>T0V63</summary>
        [Description("T0V63")]
        T0V63 = 48,
        /// <summary>T0V65</summary>
        [Description("T0V65")]
        T0V65 = 49,
        /// <summary>T0V66</summary>
        [Description("T0V66")]
        T0V66 = 50,
        /// <summary>T0V67</summary>
        [Description("T0V67")]
        T0V67 = 51,
        /// <summary>T0V68</summary>
        [Description("T0V68")]
        T0V68 = 52,
        /// <summary>T1V6</summary>
        [Description("T1V6")]
        T1V6 = 53,
        /// <summary>T1V7</summary>
        [Description("T1V7")]
        T1V7 = 54,
        /// <summary>T2V25</summary>
        [Description("T2V25")]
        T2V25 = 55,
        /// <summary>Another name for V20.</summary>
        TwoPointZeroV = V20,
        /// <summary>Another name for UNKNOWN.</summary>
        Unknown = UNKNOWN,
        /// <summary>Another name for V14.</summary>
        V1_4 = V14,
        /// <summary>Another name for V15.</summary>
        V1_5 = V15,
        /// <summary>Another name for V16.</summary>
        V1_6 = V16,
        /// <summary>Another name for V17.</summary>
        V1_7 = V17,
        /// <summary>Another name for V18.</summary>
        V1_8 = V18,
        /// <summary>Another name for V19.</summary>
        V1_9 = V19,
        /// <summary>Another name for V20.</summary>
        V2_0 = V20,
        /// <summary>Another name for V21.</summary>
        V2_1 = V21,
        /// <summary>V2_11</summary>
        [Description("V2_11")]
        V2_11 = 56,
        /// <summary>V2_16</summary>
        [Description("V2_16")]
        V2_16 = 57,
        /// <summary>Another name for V22.</summary>
        V2_2 = V22,
        /// <summary>V2_27</summary>
        [Description("V2_27")]
        V2_27 = 58,
        /// <summary>V2_29</summary>
        [Description("V2_29")]
        V2_29 = 59,
        /// <summary>Another name for V23.</summary>
        V2_3 = V23,
        /// <summary>V2_33</summary>
        [Description("V2_33")]
        V2_33 = 60,
        /// <summary>V2_39</summary>
        [Description("V2_39")]
        V2_39 = 61,
        /// <summary>Another name for V24.</summary>
        V2_4 = V24,
        /// <summary>Another name for V25.</summary>
        V2_5 = V25,
        /// <summary>Another name for V26.</summary>
        V2_6 = V26,
        /// <summary>Another name for V27.</summary>
        V2_7 = V27,
        /// <summary>Another name for V28.</summary>
        V2_8 = V28,
        /// <summary>Another name for V29.</summary>
        V2_9 = V29,
        /// <summary>Another name for V20.</summary>
        V2p0 = V20,
        /// <summary>Another name for V24.</summary>
        V2p4 = V24,
        /// <summary>Another name for V27.</summary>
        V2p7 = V27,
        /// <summary>Another name for V20.</summary>
        V2r0 = V20,
        /// <summary>Another name for V22.</summary>
        V2r2 = V22,
        /// <summary>Another name for V23.</summary>
        V2r3 = V23,
        /// <summary>Another name for V24.</summary>
        V2r4 = V24,
        /// <summary>Another name for V25.</summary>
        V2r5 = V25,
        /// <summary>Another name for V30.</summary>
        V3_0 = V30,
        /// <summary>Another name for V32.</summary>
        V3_2 = V32,
        /// <summary>Another name for V33.</summary>
        V3_3 = V33,
        /// <summary>Another name for V35.</summary>
        V3_5 = V35,
        /// <summary>Another name for V36.</summary>
        V3_6 = V36,
        /// <summary>Another name for V30.</summary>
        V3p0 = V30,
        /// <summary>Another name for V32.</summary>
        V3r2 = V32,
        /// <summary>Another name for V33.</summary>
        V3r3 = V33,
        /// <summary>Another name for V34.</summary>
        V3r4 = V34,
        /// <summary>Another name for V35.</summary>
        V3r5 = V35,
        /// <summary>Another name for V36.</summary>
        V3r6 = V36,
        /// <summary>V3r7</summary>
        [Description("V3r7")]
        V3r7 = 62,
        /// <summary>V3r8</summary>
        [Description("V3r8")]
        V3r8 = 63,
        /// <summary>Another name for LVR_39.</summary>
        V3r9 = LVR_39,
        /// <summary>V4_1</summary>
        [Description("V4_1")]
        V4_1 = 64,
        /// <summary>Another name for V42.</summary>
        V4_2 = V42,
        /// <summary>V4p0</summary>
        [Description("V4p0")]
        V4p0 = 65,
        /// <summary>Another name for V42.</summary>
        V4p2 = V42,
        /// <summary>Another name for V4p0.</summary>
        V4r0 = V4p0,
        /// <summary>Another name for V4_1.</summary>
        V4r1 = V4_1,
        /// <summary>V4r8</summary>
        [Description("V4r8")]
        V4r8 = 66,
        /// <summary>V5r0</summary>
        [Description("V5r0")]
        V5r0 = 67,
        /// <summary>V5r1</summary>
        [Description("V5r1")]
        V5r1 = 68,
        /// <summary>V5r3</summary>
        [Description("V5r3")]
        V5r3 = 69,
        /// <summary>V5r4</summary>
        [Description("V5r4")]
        V5r4 = 70,
        /// <summary>V6r6</summary>
        [Description("V6r6")]
        V6r6 = 71,
        /// <summary>VDefault</summary>
        [Description("VDefault")]
        VDefault = 72,
        /// <summary>VIL_2_0V</summary>
        [Description("VIL_2_0V")]
        VIL_2_0V = 73,
        /// <summary>VUserDefine</summary>
        [Description("VUserDefine")]
        VUserDefine = 74,
        /// <summary>V_08</summary>
        [Description("V_08")]
        V_08 = 75,
        /// <summary>V_09</summary>
        [Description("V_09")]
        V_09 = 76,
        /// <summary>V_10</summary>
        [Description("V_10")]
        V_10 = 77,
        /// <summary>Another name for V22.</summary>
        V_2_2 = V22,
        /// <summary>Another name for V24.</summary>
        V_2_4 = V24,
        /// <summary>Another name for V27.</summary>
        V_2_7 = V27,
        /// <summary>Another name for V29.</summary>
        V_2_9 = V29,
        /// <summary>Another name for V32.</summary>
        V_3_2 = V32,
        /// <summary>Another name for V35.</summary>
        V_3_5 = V35,
        /// <summary>Another name for V4p0.</summary>
        V_4_0 = V4p0,
        /// <summary>V_4_3</summary>
        [Description("V_4_3")]
        V_4_3 = 78,
        /// <summary>V_4_5</summary>
        [Description("V_4_5")]
        V_4_5 = 79,
        /// <summary>Another name for V4r8.</summary>
        V_4_8 = V4r8,
        /// <summary>Another name for V5r1.</summary>
        V_5_1 = V5r1,
        /// <summary>V_5_5</summary>
        [Description("V_5_5")]
        V_5_5 = 80,
        /// <summary>VlvrEnd</summary>
        [Description("VlvrEnd")]
        VlvrEnd = 81,
        /// <summary>Another name for V_10.</summary>
        Voltage100V = V_10,
        /// <summary>Voltage31V</summary>
        [Description("Voltage31V")]
        Voltage31V = 82,
        /// <summary>Another name for LVR_39.</summary>
        Voltage39V = LVR_39,
        /// <summary>Voltage80V</summary>
        [Description("Voltage80V")]
        Voltage80V = 83,
        /// <summary>Warning</summary>
        [Description("Warning")]
        Warning = 84
    }
}
