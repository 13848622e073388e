namespace Quaneno.Core
{
    /// <summary>
    /// Defines the MicronPort type.
    /// </summary>
    /// <remarks>
    /// Names the tools use: one that respells or restates a port shares its value. ToString looks a
    /// name up by a binary search over the values in declaration order, so the members stand in
    /// value order (UNKNOWN, -1, last as an unsigned value) and each first name (PA..PH, EXPn_Pn,
    /// UNKNOWN, ...) stands where that search lands: ToString gives it, whatever alias set the value.
    /// </remarks>
    public enum MicronPort
    {
        /// <summary>Another name for PA.</summary>
        Port0 = PA,
        /// <summary>Another name for PA.</summary>
        A = PA,
        /// <summary>Another name for PA.</summary>
        IOPortA = PA,
        /// <summary>Another name for PA.</summary>
        P0 = PA,
        /// <summary>Another name for PA.</summary>
        P00 = PA,
        /// <summary>Another name for PA.</summary>
        PORT0 = PA,
        /// <summary>Another name for PA.</summary>
        PORTA = PA,
        /// <summary>Another name for PA.</summary>
        PORT_0 = PA,
        /// <summary>Another name for PA.</summary>
        PORT_A = PA,
        /// <summary>Another name for PA.</summary>
        Pa = PA,
        /// <summary>Another name for PA.</summary>
        PorA = PA,
        /// <summary>
        /// Port A
        /// </summary>
        PA = 0,
        /// <summary>Another name for PA.</summary>
        PortA = PA,
        /// <summary>Another name for PA.</summary>
        p0 = PA,
        /// <summary>Another name for PB.</summary>
        PorB = PB,
        /// <summary>Another name for PB.</summary>
        B = PB,
        /// <summary>Another name for PB.</summary>
        IoPortB = PB,
        /// <summary>Another name for PB.</summary>
        P01 = PB,
        /// <summary>Another name for PB.</summary>
        P1 = PB,
        /// <summary>Another name for PB.</summary>
        PORT1 = PB,
        /// <summary>Another name for PB.</summary>
        PORTB = PB,
        /// <summary>Another name for PB.</summary>
        PORT_B = PB,
        /// <summary>Another name for PB.</summary>
        Pb = PB,
        /// <summary>
        /// Port B
        /// </summary>
        PB = 1,
        /// <summary>Another name for PB.</summary>
        Port1 = PB,
        /// <summary>Another name for PB.</summary>
        PortB = PB,
        /// <summary>Another name for PB.</summary>
        Port_B = PB,
        /// <summary>Another name for PB.</summary>
        p1 = PB,
        /// <summary>Another name for PORT1.</summary>
        PORT_1 = PORT1,
        /// <summary>Another name for PC.</summary>
        Pc = PC,
        /// <summary>Another name for PC.</summary>
        C = PC,
        /// <summary>Another name for PC.</summary>
        P02 = PC,
        /// <summary>Another name for PC.</summary>
        P2 = PC,
        /// <summary>Another name for PC.</summary>
        PORT2 = PC,
        /// <summary>Another name for PC.</summary>
        PORTC = PC,
        /// <summary>
        /// Port C
        /// </summary>
        PC = 2,
        /// <summary>Another name for PC.</summary>
        PorC = PC,
        /// <summary>Another name for PC.</summary>
        Port2 = PC,
        /// <summary>Another name for PC.</summary>
        PortC = PC,
        /// <summary>Another name for PC.</summary>
        p2 = PC,
        /// <summary>Another name for PD.</summary>
        Port3 = PD,
        /// <summary>Another name for PD.</summary>
        D = PD,
        /// <summary>Another name for PD.</summary>
        P03 = PD,
        /// <summary>Another name for PD.</summary>
        P3 = PD,
        /// <summary>Another name for PD.</summary>
        PORT3 = PD,
        /// <summary>Another name for PD.</summary>
        PORTD = PD,
        /// <summary>Another name for PD.</summary>
        Pd = PD,
        /// <summary>Another name for PD.</summary>
        PorD = PD,
        /// <summary>
        /// Port D
        /// </summary>
        PD = 3,
        /// <summary>Another name for PD.</summary>
        PortD = PD,
        /// <summary>Another name for PD.</summary>
        p3 = PD,
        /// <summary>Another name for PE.</summary>
        PortE = PE,
        /// <summary>Another name for PE.</summary>
        E = PE,
        /// <summary>Another name for PE.</summary>
        P04 = PE,
        /// <summary>Another name for PE.</summary>
        P4 = PE,
        /// <summary>Another name for PE.</summary>
        PORT4 = PE,
        /// <summary>Another name for PE.</summary>
        PORTE = PE,
        /// <summary>Another name for PE.</summary>
        Pe = PE,
        /// <summary>Another name for PE.</summary>
        PorE = PE,
        /// <summary>Another name for PE.</summary>
        Port4 = PE,
        /// <summary>
        /// Port E
        /// </summary>
        PE = 4,
        /// <summary>Another name for PE.</summary>
        p4 = PE,
        /// <summary>Another name for PF.</summary>
        p5 = PF,
        /// <summary>Another name for PF.</summary>
        F = PF,
        /// <summary>Another name for PF.</summary>
        P05 = PF,
        /// <summary>Another name for PF.</summary>
        P5 = PF,
        /// <summary>Another name for PF.</summary>
        PORT5 = PF,
        /// <summary>Another name for PF.</summary>
        PORTF = PF,
        /// <summary>Another name for PF.</summary>
        Pf = PF,
        /// <summary>Another name for PF.</summary>
        PorF = PF,
        /// <summary>Another name for PF.</summary>
        Port5 = PF,
        /// <summary>Another name for PF.</summary>
        PortF = PF,
        /// <summary>
        /// Port F
        /// </summary>
        PF = 5,
        /// <summary>Another name for PG.</summary>
        Pg = PG,
        /// <summary>Another name for PG.</summary>
        G = PG,
        /// <summary>Another name for PG.</summary>
        P06 = PG,
        /// <summary>Another name for PG.</summary>
        P6 = PG,
        /// <summary>Another name for PG.</summary>
        PORT6 = PG,
        /// <summary>
        /// Port G
        /// </summary>
        PG = 6,
        /// <summary>Another name for PG.</summary>
        Port6 = PG,
        /// <summary>Another name for PG.</summary>
        PortG = PG,
        /// <summary>Another name for PH.</summary>
        P7 = PH,
        /// <summary>Another name for PH.</summary>
        H = PH,
        /// <summary>Another name for PH.</summary>
        P07 = PH,
        /// <summary>
        /// Port H
        /// </summary>
        PH = 7,
        /// <summary>Another name for PH.</summary>
        PORT7 = PH,
        /// <summary>Another name for PH.</summary>
        Ph = PH,
        /// <summary>Another name for PH.</summary>
        Port7 = PH,
        /// <summary>Another name for PH.</summary>
        PortH = PH,
        /// <summary>
        /// Expansion 0, port 0
        /// </summary>
        EXP0_P0 = 8,
        /// <summary>
        /// Expansion 0, port 1
        /// </summary>
        EXP0_P1 = 9,
        /// <summary>
        /// Expansion 1, port 0
        /// </summary>
        EXP1_P0 = 10,
        /// <summary>
        /// Expansion 1, port 1
        /// </summary>
        EXP1_P1 = 11,
        /// <summary>
        /// Expansion 2, port 0
        /// </summary>
        EXP2_P0 = 12,
        /// <summary>
        /// Expansion 2, port 1
        /// </summary>
        EXP2_P1 = 13,
        /// <summary>
        /// Expansion 3, port 0
        /// </summary>
        EXP3_P0 = 14,
        /// <summary>
        /// Expansion 3, port 1
        /// </summary>
        EXP3_P1 = 15,
        /// <summary>ALL</summary>
        ALL = 16,
        /// <summary>ASSP0</summary>
        ASSP0 = 17,
        /// <summary>ASSP5</summary>
        ASSP5 = 18,
        /// <summary>EXPC_P0M</summary>
        EXPC_P0M = 19,
        /// <summary>EXPC_P1M</summary>
        EXPC_P1M = 20,
        /// <summary>FIO_PORT4</summary>
        FIO_PORT4 = 21,
        /// <summary>INVALID</summary>
        INVALID = 22,
        /// <summary>Another name for INVALID.</summary>
        Invalid = INVALID,
        /// <summary>L</summary>
        L = 23,
        /// <summary>M</summary>
        M = 24,
        /// <summary>M1</summary>
        M1 = 25,
        /// <summary>M3</summary>
        M3 = 26,
        /// <summary>MICRON_PORT_UNDEF</summary>
        MICRON_PORT_UNDEF = 27,
        /// <summary>Mp604</summary>
        Mp604 = 28,
        /// <summary>Mp605</summary>
        Mp605 = 29,
        /// <summary>Mp606</summary>
        Mp606 = 30,
        /// <summary>Mp607</summary>
        Mp607 = 31,
        /// <summary>N</summary>
        N = 32,
        /// <summary>NONE</summary>
        NONE = 33,
        /// <summary>Another name for NONE.</summary>
        None = NONE,
        /// <summary>NY4_2M</summary>
        NY4_2M = 34,
        /// <summary>NonPort</summary>
        NonPort = 35,
        /// <summary>P</summary>
        P = 36,
        /// <summary>P08</summary>
        P08 = 45,
        /// <summary>P09</summary>
        P09 = 46,
        /// <summary>P0A</summary>
        P0A = 47,
        /// <summary>P0M</summary>
        P0M = 48,
        /// <summary>P10</summary>
        P10 = 49,
        /// <summary>Another name for P10.</summary>
        PORT10 = P10,
        /// <summary>Another name for P11.</summary>
        PORT11 = P11,
        /// <summary>P11</summary>
        P11 = 50,
        /// <summary>P12</summary>
        P12 = 51,
        /// <summary>Another name for P12.</summary>
        PORT12 = P12,
        /// <summary>P13</summary>
        P13 = 52,
        /// <summary>Another name for P13.</summary>
        PORT13 = P13,
        /// <summary>Another name for P14.</summary>
        PORT14 = P14,
        /// <summary>P14</summary>
        P14 = 53,
        /// <summary>P15</summary>
        P15 = 54,
        /// <summary>Another name for P15.</summary>
        PORT15 = P15,
        /// <summary>P1M</summary>
        P1M = 55,
        /// <summary>P2M</summary>
        P2M = 56,
        /// <summary>P3M</summary>
        P3M = 57,
        /// <summary>P40</summary>
        P40 = 58,
        /// <summary>P4M</summary>
        P4M = 59,
        /// <summary>P5M</summary>
        P5M = 60,
        /// <summary>PA0</summary>
        PA0 = 61,
        /// <summary>PA1</summary>
        PA1 = 62,
        /// <summary>PA2</summary>
        PA2 = 63,
        /// <summary>PA3</summary>
        PA3 = 64,
        /// <summary>PA4</summary>
        PA4 = 65,
        /// <summary>PA5</summary>
        PA5 = 66,
        /// <summary>PA6</summary>
        PA6 = 67,
        /// <summary>PA7</summary>
        PA7 = 68,
        /// <summary>PI</summary>
        PI = 69,
        /// <summary>PJ</summary>
        PJ = 70,
        /// <summary>PK</summary>
        PK = 71,
        /// <summary>PORT8</summary>
        PORT8 = 72,
        /// <summary>PORT9</summary>
        PORT9 = 73,
        /// <summary>P_NULL</summary>
        P_NULL = 74,
        /// <summary>Pam</summary>
        Pam = 75,
        /// <summary>Pbm</summary>
        Pbm = 76,
        /// <summary>PcSmall</summary>
        PcSmall = 77,
        /// <summary>Pcm</summary>
        Pcm = 78,
        /// <summary>Pdm</summary>
        Pdm = 79,
        /// <summary>Pem</summary>
        Pem = 80,
        /// <summary>Pfm</summary>
        Pfm = 81,
        /// <summary>Port04</summary>
        Port04 = 82,
        /// <summary>PortBOut</summary>
        PortBOut = 83,
        /// <summary>PortI</summary>
        PortI = 84,
        /// <summary>PortJ</summary>
        PortJ = 85,
        /// <summary>PortK</summary>
        PortK = 86,
        /// <summary>PortL</summary>
        PortL = 87,
        /// <summary>PortM</summary>
        PortM = 88,
        /// <summary>PortN</summary>
        PortN = 89,
        /// <summary>PortO</summary>
        PortO = 90,
        /// <summary>PortP</summary>
        PortP = 91,
        /// <summary>Q</summary>
        Q = 92,
        /// <summary>R</summary>
        R = 93,
        /// <summary>RB</summary>
        RB = 94,
        /// <summary>REG_P1D</summary>
        REG_P1D = 95,
        /// <summary>S</summary>
        S = 96,
        /// <summary>SP1</summary>
        SP1 = 97,
        /// <summary>T</summary>
        T = 98,
        /// <summary>U</summary>
        U = 99,
        /// <summary>UNDEFINED</summary>
        UNDEFINED = 100,
        /// <summary>Another name for UNDEFINED.</summary>
        Undefined = UNDEFINED,
        /// <summary>Unused</summary>
        Unused = 101,
        /// <summary>ZeroB</summary>
        ZeroB = 102,
        /// <summary>Micron2</summary>
        Micron2 = 103,
        /// <summary>Micron3</summary>
        Micron3 = 104,
        /// <summary>Micron4</summary>
        Micron4 = 105,
        /// <summary>Micron5</summary>
        Micron5 = 106,
        /// <summary>Micron6</summary>
        Micron6 = 107,
        /// <summary>Micron7</summary>
        Micron7 = 108,
        /// <summary>Micron8</summary>
        Micron8 = 109,
        /// <summary>Micron9</summary>
        Micron9 = 110,
        /// <summary>Another name for UNKNOWN.</summary>
        Unknown = UNKNOWN,
        /// <summary>
        /// The unknown
        /// </summary>
        UNKNOWN = -1,
        /// <summary>Another name for UNKNOWN.</summary>
        _UNKNOWN_ = UNKNOWN
    }
}
