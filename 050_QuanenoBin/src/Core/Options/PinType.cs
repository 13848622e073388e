/*
 * Names the package pins: each described member pairs a pin label with a number, and the bare
 * members from 77 up name further pins and roles with no Description. No two members here share a
 * number, so every value maps back to exactly one name. The numbers do not follow the listing
 * order: the low port bits take the first numbers, and supply pins, upper port bits and test pins
 * take numbers above them.
 */
using System.ComponentModel;

namespace Quaneno.Bin.Core.Options;

public enum PinType
{
    /// <summary>
    /// VDD and GND are listed first but hold 45 and 46, the numbers right after PF3 (44); the
    /// default value 0 is OKY1, not VDD.
    /// </summary>
    [Description("VDD")]
    VDD = 45,

    [Description("GND")]
    GND = 46,

    /// <summary>
    /// OKY1 shows as OKY, while the separate member named OKY further down is 264, so that display
    /// text and that member name stand for different values.
    /// </summary>
    [Description("OKY")]
    OKY1 = 0,

    [Description("IO1")]
    IO1 = 1,

    [Description("IO2")]
    IO2 = 2,

    [Description("IO3")]
    IO3 = 3,

    [Description("IO4")]
    IO4 = 4,

    /// <summary>
    /// OKY2 is 5 and IO5 is 7, so no member here holds 6.
    /// </summary>
    [Description("OKY2")]
    OKY2 = 5,

    [Description("IO5")]
    IO5 = 7,

    [Description("IO6")]
    IO6 = 8,

    /// <summary>
    /// PA0 to PA7 take 9 to 16 in order, and each following port block continues from there: PB0 at
    /// 17, PC0 at 25, PD0 at 33, PE0 at 37, PF0 at 41.
    /// </summary>
    [Description("PA0")]
    PA0 = 9,

    [Description("PA1")]
    PA1 = 10,

    [Description("PA2")]
    PA2 = 11,

    [Description("PA3")]
    PA3 = 12,

    [Description("PA4")]
    PA4 = 13,

    [Description("PA5")]
    PA5 = 14,

    [Description("PA6")]
    PA6 = 15,

    [Description("PA7")]
    PA7 = 16,

    /// <summary>
    /// PA8 to PA15 are 47 to 54, after GND, so port A is split over two number ranges and a range
    /// check for port A has to cover both.
    /// </summary>
    [Description("PA8")]
    PA8 = 47,

    [Description("PA9")]
    PA9 = 48,

    [Description("PA10")]
    PA10 = 49,

    [Description("PA11")]
    PA11 = 50,

    [Description("PA12")]
    PA12 = 51,

    [Description("PA13")]
    PA13 = 52,

    [Description("PA14")]
    PA14 = 53,

    [Description("PA15")]
    PA15 = 54,

    [Description("PB0")]
    PB0 = 17,

    [Description("PB1")]
    PB1 = 18,

    [Description("PB2")]
    PB2 = 19,

    [Description("PB3")]
    PB3 = 20,

    [Description("PB4")]
    PB4 = 21,

    [Description("PB5")]
    PB5 = 22,

    [Description("PB6")]
    PB6 = 23,

    [Description("PB7")]
    PB7 = 24,

    /// <summary>
    /// PB8 to PB15 continue at 55 to 62, right after PA15.
    /// </summary>
    [Description("PB8")]
    PB8 = 55,

    [Description("PB9")]
    PB9 = 56,

    [Description("PB10")]
    PB10 = 57,

    [Description("PB11")]
    PB11 = 58,

    [Description("PB12")]
    PB12 = 59,

    [Description("PB13")]
    PB13 = 60,

    [Description("PB14")]
    PB14 = 61,

    [Description("PB15")]
    PB15 = 62,

    [Description("PC0")]
    PC0 = 25,

    [Description("PC1")]
    PC1 = 26,

    [Description("PC2")]
    PC2 = 27,

    [Description("PC3")]
    PC3 = 28,

    [Description("PC4")]
    PC4 = 29,

    [Description("PC5")]
    PC5 = 30,

    [Description("PC6")]
    PC6 = 31,

    [Description("PC7")]
    PC7 = 32,

    /// <summary>
    /// Port D has only PD0 to PD3 in the low block, 33 to 36; PD4 to PD7 sit at 63 to 66.
    /// </summary>
    [Description("PD0")]
    PD0 = 33,

    [Description("PD1")]
    PD1 = 34,

    [Description("PD2")]
    PD2 = 35,

    [Description("PD3")]
    PD3 = 36,

    [Description("PD4")]
    PD4 = 63,

    [Description("PD5")]
    PD5 = 64,

    [Description("PD6")]
    PD6 = 65,

    [Description("PD7")]
    PD7 = 66,

    /// <summary>
    /// Ports E and F have four pins each, PE0 to PF3 at 37 to 44.
    /// </summary>
    [Description("PE0")]
    PE0 = 37,

    [Description("PE1")]
    PE1 = 38,

    [Description("PE2")]
    PE2 = 39,

    [Description("PE3")]
    PE3 = 40,

    [Description("PF0")]
    PF0 = 41,

    [Description("PF1")]
    PF1 = 42,

    [Description("PF2")]
    PF2 = 43,

    [Description("PF3")]
    PF3 = 44,

    /// <summary>
    /// PG0 to PG3 are 69 to 72, after TP1 and TP2, and PH0 to PH3 follow at 73 to 76, the highest
    /// described value.
    /// </summary>
    [Description("PG0")]
    PG0 = 69,

    [Description("PG1")]
    PG1 = 70,

    [Description("PG2")]
    PG2 = 71,

    [Description("PG3")]
    PG3 = 72,

    [Description("PH0")]
    PH0 = 73,

    [Description("PH1")]
    PH1 = 74,

    [Description("PH2")]
    PH2 = 75,

    [Description("PH3")]
    PH3 = 76,

    /// <summary>
    /// TP1 and TP2 are listed after the ports but numbered 67 and 68, between PD7 and PG0.
    /// </summary>
    [Description("TP1")]
    TP1 = 67,

    [Description("TP2")]
    TP2 = 68,
    // Further values that the tools use.
    A = 77,
    /// <summary>
    /// From A (77), each bare member takes the next number by hand, up to Trim at 564, with no
    /// gaps, no shared numbers and no Description; a new member reusing one of these numbers would
    /// make two names share it.
    /// </summary>
    A0 = 78,
    A1 = 79,
    A3 = 80,
    ADT = 81,
    AIN = 82,
    AN = 83,
    A_0 = 84,
    A_1 = 85,
    A_2 = 86,
    A_3 = 87,
    Ai = 88,
    Alarm = 89,
    All = 90,
    B = 91,
    B0 = 92,
    B1 = 93,
    B2 = 94,
    BDT = 95,
    BSP1 = 96,
    BSP2 = 97,
    BSP3 = 98,
    BSP4 = 99,
    BSP5 = 100,
    BUSY = 101,
    B_0 = 102,
    B_1 = 103,
    B_2 = 104,
    B_3 = 105,
    BootAndInputSwitch = 106,
    BootAndIo = 107,
    BootOnly = 108,
    Busy = 109,
    Buzzer1 = 110,
    Buzzer2 = 111,
    C = 112,
    CDT = 113,
    CLK = 114,
    CN2 = 115,
    CN3 = 116,
    CN4 = 117,
    CN5 = 118,
    CN6 = 119,
    CN7 = 120,
    CN8 = 121,
    COLUMN_PIN_C = 122,
    COLUMN_PIN_D = 123,
    COLUMN_PIN_E = 124,
    COM0 = 125,
    CS0 = 126,
    CS1 = 127,
    CS2 = 128,
    CS3 = 129,
    CS5 = 130,
    CTP1 = 131,
    Capacitance = 132,
    Check = 133,
    Continue = 134,
    Control_1 = 135,
    D = 136,
    DAT = 137,
    DATA = 138,
    DONE_TO = 139,
    Di = 140,
    Disable = 141,
    Do = 142,
    Do1 = 143,
    Do2 = 144,
    Do3 = 145,
    Down_Oky1 = 146,
    E = 147,
    EA_8254 = 148,
    EVALARM = 149,
    EXP = 150,
    Empty = 151,
    External_Function = 152,
    F = 153,
    FastForward = 154,
    G00 = 155,
    GPIO0 = 156,
    GPIO3 = 157,
    GPIO4 = 158,
    Gpio = 159,
    I0 = 160,
    I1 = 161,
    I2 = 162,
    I3 = 163,
    INIT = 164,
    /// <summary>
    /// IO (165) is a value apart from IO1 to IO6, and IO0 and IO8 to IO11 exist only as bare
    /// members.
    /// </summary>
    IO = 165,
    IO0 = 166,
    IO0_ModeSwitch = 167,
    IO10 = 168,
    IO11 = 169,
    IO1SDA = 170,
    IO1_SentenceSelection = 171,
    IO2_SentenceSelection = 172,
    IO3_SentenceSelection = 173,
    IO4_IO5 = 174,
    IO5_OKYSentence = 175,
    IO8 = 176,
    IO9 = 177,
    IOF = 178,
    IOInput1 = 179,
    IOPin1 = 180,
    IOPin2 = 181,
    IO_0 = 182,
    IO_1 = 183,
    IO_1STEP = 184,
    IO_2 = 185,
    IO_3 = 186,
    IO_4 = 187,
    IO_PIN3 = 188,
    IO_PIN4 = 189,
    IRIN = 190,
    InitSystem0 = 191,
    InitSystem1 = 192,
    Input = 193,
    Input1 = 194,
    Input2 = 195,
    Input3 = 196,
    Input4 = 197,
    Input6 = 198,
    /// <summary>
    /// Io1 to Io4 (199 to 202) differ from IO1 to IO4 only in case yet are separate values, so a
    /// case-insensitive parse cannot tell them apart.
    /// </summary>
    Io1 = 199,
    Io2 = 200,
    Io3 = 201,
    Io4 = 202,
    IoConstant = 203,
    IoResistance = 204,
    IoResistanceConstant = 205,
    IoSwitch = 206,
    K = 207,
    KD0a = 208,
    KD0b = 209,
    KD0c = 210,
    KD0d = 211,
    KD1a = 212,
    KEY1 = 213,
    KEY2 = 214,
    KEY3 = 215,
    KEY4 = 216,
    LED1 = 217,
    LED2 = 218,
    Level = 219,
    Level_ADC1_4_B = 220,
    Level_ADC1_5_L = 221,
    Level_ADC1_6_R = 222,
    Level_ADC1_7_F = 223,
    Line1 = 224,
    LoopPoint1 = 225,
    M = 226,
    M2 = 227,
    M3 = 228,
    MDT = 229,
    Matrix = 230,
    Matrix_CLK = 231,
    Matrix_Col1 = 232,
    Matrix_Col2 = 233,
    Matrix_Col3 = 234,
    Matrix_Col4 = 235,
    Matrix_GND = 236,
    Matrix_RESET = 237,
    Matrix_Row = 238,
    Matrix_SIG = 239,
    ModeSwitch_1P = 240,
    N0 = 241,
    N1 = 242,
    N2 = 243,
    N3 = 244,
    N5 = 245,
    NC = 246,
    /// <summary>
    /// NONE (247), None (250) and Null (251) are three distinct values here, unlike PinInputType,
    /// where None is an alias of NONE.
    /// </summary>
    NONE = 247,
    NOTBOND = 248,
    NTE = 249,
    None = 250,
    Null = 251,
    O = 252,
    O1 = 253,
    O2 = 254,
    O2B = 255,
    O3 = 256,
    O3B = 257,
    O4 = 258,
    O5 = 259,
    OK = 260,
    OKAY_1STEP = 261,
    OKAY_2STEP = 262,
    OKX = 263,
    /// <summary>
    /// OKY, Oky, OKY_1 and Oky1 are separate bare values, none equal to OKY1 (0) or OKY2 (5).
    /// </summary>
    OKY = 264,
    OKY_1 = 265,
    OKY_2 = 266,
    OKY_O3 = 267,
    OKY_O5 = 268,
    OKZ = 269,
    OP0 = 270,
    OP1 = 271,
    OT0 = 272,
    OT1 = 273,
    OTP = 274,
    OTPType1 = 275,
    OTPType2 = 276,
    OTPType3 = 277,
    OTPType4 = 278,
    OUT3 = 279,
    OUTPUT1 = 280,
    Oky = 281,
    Oky1 = 282,
    Oky2 = 283,
    OnePointController = 284,
    OneWire = 285,
    Output = 286,
    Output2 = 287,
    Output3 = 288,
    Output4 = 289,
    Output5 = 290,
    Output6 = 291,
    P0 = 292,
    P00 = 293,
    P01 = 294,
    P02 = 295,
    P03 = 296,
    P05 = 297,
    P06 = 298,
    P1 = 299,
    P10 = 300,
    P11 = 301,
    P12 = 302,
    P13 = 303,
    P15 = 304,
    P16 = 305,
    P18 = 306,
    P19 = 307,
    P1_0 = 308,
    P1_IO1 = 309,
    P1_OKY = 310,
    P2 = 311,
    P20 = 312,
    P2_0 = 313,
    P2_1 = 314,
    P2_5 = 315,
    P2_IN1 = 316,
    P2_IO1 = 317,
    P3 = 318,
    P3_0 = 319,
    P3_1 = 320,
    P3_3 = 321,
    P3_4 = 322,
    P3_IN2 = 323,
    P3_IO1 = 324,
    P4 = 325,
    P41 = 326,
    P43 = 327,
    P45 = 328,
    P47 = 329,
    P48 = 330,
    P4_IN3 = 331,
    P4_IO1 = 332,
    P5 = 333,
    P50 = 334,
    P51_1 = 335,
    P51_2 = 336,
    P6 = 337,
    P6P7_MODE_SWITCH_INPUT = 338,
    P6_WDT = 339,
    P7_IO1 = 340,
    P8_IO1 = 341,
    PADT = 342,
    PBDT = 343,
    PCDT = 344,
    PE5 = 345,
    PEDT = 346,
    PGDT = 347,
    PIN0 = 348,
    PIN08 = 349,
    PIN09 = 350,
    /// <summary>
    /// The PIN and Pin families repeat many numbers in different case, PIN1 at 351 and Pin1 at 444,
    /// and each is its own value.
    /// </summary>
    PIN1 = 351,
    PIN10 = 352,
    PIN11 = 353,
    PIN12 = 354,
    PIN17 = 355,
    PIN18 = 356,
    PIN19 = 357,
    PIN2 = 358,
    PIN20 = 359,
    PIN25 = 360,
    PIN26 = 361,
    PIN27 = 362,
    PIN28 = 363,
    PIN29 = 364,
    PIN3 = 365,
    PIN33 = 366,
    PIN34 = 367,
    PIN35 = 368,
    PIN36 = 369,
    PIN37 = 370,
    PIN38 = 371,
    PIN39 = 372,
    PIN40 = 373,
    PIN41 = 374,
    PIN5 = 375,
    PIN6 = 376,
    PIN7 = 377,
    PIN_00 = 378,
    PIN_01 = 379,
    PIN_02 = 380,
    PIN_03 = 381,
    PIN_04 = 382,
    PIN_05 = 383,
    PIN_45 = 384,
    PInput0 = 385,
    PInput2 = 386,
    PL = 387,
    POL = 388,
    POP = 389,
    /// <summary>
    /// PORTA0 to PORTF3 (390 to 429) are bare values apart from PA0 to PF3, so the same port bit
    /// gets a different number in each family.
    /// </summary>
    PORTA0 = 390,
    PORTA1 = 391,
    PORTA2 = 392,
    PORTA3 = 393,
    PORTA4 = 394,
    PORTA5 = 395,
    PORTA6 = 396,
    PORTA7 = 397,
    PORTB0 = 398,
    PORTB1 = 399,
    PORTB2 = 400,
    PORTB3 = 401,
    PORTB4 = 402,
    PORTB5 = 403,
    PORTB6 = 404,
    PORTB7 = 405,
    PORTC0 = 406,
    PORTC1 = 407,
    PORTC2 = 408,
    PORTC3 = 409,
    PORTC4 = 410,
    PORTC5 = 411,
    PORTC6 = 412,
    PORTC7 = 413,
    PORTD0 = 414,
    PORTD1 = 415,
    PORTD2 = 416,
    PORTD3 = 417,
    PORTD4 = 418,
    PORTD5 = 419,
    PORTD6 = 420,
    PORTD7 = 421,
    PORTE0 = 422,
    PORTE1 = 423,
    PORTE2 = 424,
    PORTE3 = 425,
    PORTF0 = 426,
    PORTF1 = 427,
    PORTF2 = 428,
    PORTF3 = 429,
    PP = 430,
    PWS = 431,
    P_A0 = 432,
    P_A1 = 433,
    P_A2 = 434,
    P_A3 = 435,
    P_A4 = 436,
    P_A5 = 437,
    P_B6 = 438,
    P_B7 = 439,
    Pin0 = 440,
    Pin01 = 441,
    Pin02 = 442,
    Pin03 = 443,
    Pin1 = 444,
    Pin10 = 445,
    Pin11 = 446,
    Pin12 = 447,
    Pin13 = 448,
    Pin17 = 449,
    Pin18 = 450,
    Pin19 = 451,
    Pin2 = 452,
    Pin20 = 453,
    Pin25 = 454,
    Pin26 = 455,
    Pin27 = 456,
    Pin28 = 457,
    Pin3 = 458,
    Pin33 = 459,
    Pin34 = 460,
    Pin35 = 461,
    Pin36 = 462,
    Pin37 = 463,
    Pin38 = 464,
    Pin39 = 465,
    Pin3_4 = 466,
    Pin4 = 467,
    Pin40 = 468,
    Pin4O = 469,
    Pin5 = 470,
    Pin6 = 471,
    Pin7 = 472,
    Pin8 = 473,
    Pin9 = 474,
    PinA3 = 475,
    PinB = 476,
    PinB1 = 477,
    PinB2 = 478,
    Pin_4 = 479,
    Pin_9 = 480,
    PortB0 = 481,
    PortB1 = 482,
    PowerEol = 483,
    PowerOnPlay = 484,
    Q1 = 485,
    Q2 = 486,
    QIO0 = 487,
    QIO1 = 488,
    QIO2 = 489,
    QIO3 = 490,
    QIO5 = 491,
    QIO_PIN7 = 492,
    QIO_PIN8 = 493,
    QIO_PIN9 = 494,
    QsprptAux = 495,
    QsprptIo = 496,
    QsprptMp0 = 497,
    QsprptMp1 = 498,
    QsprptMp2 = 499,
    QsprptMp3 = 500,
    QsprptMp4 = 501,
    QsprptMp5 = 502,
    QsprptMp6 = 503,
    QsprptMps = 504,
    QsprptOky1 = 505,
    QsprptOky2 = 506,
    QsprptOkyM = 507,
    QsprptScci = 508,
    R = 509,
    REPEAT = 510,
    RING = 511,
    RING2 = 512,
    ROM0 = 513,
    ROM1 = 514,
    ROM2 = 515,
    ROM3 = 516,
    ROW_PIN_0 = 517,
    ROW_PIN_1 = 518,
    ROW_PIN_2 = 519,
    ROW_PIN_5 = 520,
    RST = 521,
    /// <summary>
    /// Reset (522), Rest (523) and RST (521) are three separate values.
    /// </summary>
    Reset = 522,
    Rest = 523,
    SC = 524,
    SE = 525,
    SPA = 526,
    ST1 = 527,
    STI = 528,
    SW0 = 529,
    SectionSentence = 530,
    Sensing = 531,
    Sentence = 532,
    SevenSegment = 533,
    StandardTackOnLevel = 534,
    StandardTacktOnRdge = 535,
    SwitchInput = 536,
    SwitchOutput = 537,
    Sync = 538,
    TIP = 539,
    TRG = 540,
    Trigger = 541,
    Undefined = 542,
    Unknown = 543,
    Unused = 544,
    Up_Oky1 = 545,
    UserDefined = 546,
    Utura1 = 547,
    Utura1IO = 548,
    Utura2 = 549,
    V1 = 550,
    VOICE = 551,
    VOL = 552,
    /// <summary>
    /// VSS is 553 and is not equal to GND (46).
    /// </summary>
    VSS = 553,
    YES = 554,
    YOUON1 = 555,
    /// <summary>
    /// _1 is 556 here, not 1; in other option enums names of this form alias the value with that
    /// number, but here _1, _2 and _3 are plain bare values.
    /// </summary>
    _1 = 556,
    _2 = 557,
    _3 = 558,
    _ACL_1_ = 559,
    _ACM_1_ = 560,
    _DA_ = 561,
    _RESET_ = 562,
    _UAR_IN_ = 563,
    /// <summary>
    /// Trim holds the highest number, 564, after the underscore names; a next new member would take
    /// 565.
    /// </summary>
    Trim = 564,
}
