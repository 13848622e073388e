/*
 * Describes the register, port and memory layout of one chip family for an in-circuit emulator. It
 * turns raw emulator buffers into register values, RAM cells and decoded ROM bytes. The
 * constructor fills the static Ny7RegisterGroup list with four arrays (registers, state, channels,
 * then a port table chosen from the body name), and the lookup, group, parent and parsing methods
 * all read that shared list. Register and RAM parsing expect one buffer of 4-bit cells: the first
 * 0x200 hold registers and the next 0x200 hold RAM, and RAM writes use the same 0x200 bus offset.
 * ROM bytes come from an ICEDevice2 and are unpacked from 6-bit transfer bytes by
 * ConvertToBinData.
 */
using System.Collections.Generic;
using System;
using Quaneno.USBClassLibrary;

namespace Miviria.ValneBex.Device
{
    /// <summary>
    /// NY7系列的MemoryData解析器.
    /// </summary>
    class Ny7IceMemoryDataProcessor : IceMemoryDataProcessor
    {
        //解析获得的寄存器组
        internal static List<IceRegister[]> Ny7RegisterGroup = new List<IceRegister[]>();

        #region 特殊寄存器SubRegister

        //通道0的子寄存器
        internal static IceRegister[] Ch0SubRegister = new IceRegister[]
        {
            new IceRegister("CH0_ENV",128,2,4,"--","A",IceRegisterType.Channel,IceRegisterBitLocation.FullNibble),
            new IceRegister("CH0_PLAY",130,1,2,"--","R",IceRegisterType.Channel,IceRegisterBitLocation.FullNibble),
            new IceRegister("CH0_DECMD",131,1,4,"--","A",IceRegisterType.Channel,IceRegisterBitLocation.FullNibble),
            new IceRegister("CH0_CHDT",136,4,4,"--","R",IceRegisterType.Channel,IceRegisterBitLocation.FullNibble),
            new IceRegister("CH0_PH_AD",140,4,4,"--","R",IceRegisterType.Channel,IceRegisterBitLocation.FullNibble)
        };
        //通道1的子寄存器
        internal static IceRegister[] Ch1SubRegister = new IceRegister[]
        {
            new IceRegister("CH1_ENV",144,2,4,"--","A",IceRegisterType.Channel,IceRegisterBitLocation.FullNibble),
            new IceRegister("CH1_PLAY",146,1,4,"--","R",IceRegisterType.Channel,IceRegisterBitLocation.FullNibble),
            new IceRegister("CH1_DECMD",147,1,4,"--","A",IceRegisterType.Channel,IceRegisterBitLocation.FullNibble),
            new IceRegister("CH1_CHDT",152,4,1,"--","R",IceRegisterType.Channel,IceRegisterBitLocation.OneBit0),
            new IceRegister("CH1_PH_AD",156,4,2,"--","R",IceRegisterType.Channel,IceRegisterBitLocation.TwoBit01)
        };
        //通道2的子寄存器
        internal static IceRegister[] Ch2SubRegister = new IceRegister[]
        {
            new IceRegister("CH2_ENV",160,2,4,"--","A",IceRegisterType.Channel,IceRegisterBitLocation.FullNibble),
            new IceRegister("CH2_PLAY",162,1,4,"--","R",IceRegisterType.Channel,IceRegisterBitLocation.FullNibble),
            new IceRegister("CH2_DECMD",163,1,4,"--","A",IceRegisterType.Channel,IceRegisterBitLocation.FullNibble),
            new IceRegister("CH2_CHDT",168,4,1,"--","R",IceRegisterType.Channel,IceRegisterBitLocation.OneBit0),
            new IceRegister("CH2_PH_AD",172,4,2,"--","R",IceRegisterType.Channel,IceRegisterBitLocation.TwoBit01)
        };
        //通道3的子寄存器
        internal static IceRegister[] Ch3SubRegister = new IceRegister[]
        {
            new IceRegister("CH3_ENV",176,2,4,"--","A",IceRegisterType.Channel,IceRegisterBitLocation.FullNibble),
            new IceRegister("CH3_PLAY",178,1,4,"--","R",IceRegisterType.Channel,IceRegisterBitLocation.FullNibble),
            new IceRegister("CH3_DECMD",179,1,4,"--","A",IceRegisterType.Channel,IceRegisterBitLocation.FullNibble),
            new IceRegister("CH3_CHDT",184,4,1,"--","R",IceRegisterType.Channel,IceRegisterBitLocation.OneBit0),
            new IceRegister("CH3_PH_AD",188,4,2,"--","R",IceRegisterType.Channel,IceRegisterBitLocation.TwoBit01)
        };
        //通道4的子寄存器
        internal static IceRegister[] Ch4SubRegister = new IceRegister[]
        {
            new IceRegister("CH4_ENV",192,2,4,"--","A",IceRegisterType.Channel,IceRegisterBitLocation.FullNibble),
            new IceRegister("CH4_PLAY",194,1,4,"--","R",IceRegisterType.Channel,IceRegisterBitLocation.FullNibble),
            new IceRegister("CH4_DECMD",195,1,4,"--","A",IceRegisterType.Channel,IceRegisterBitLocation.FullNibble),
            new IceRegister("CH4_CHDT",200,4,1,"--","R",IceRegisterType.Channel,IceRegisterBitLocation.OneBit0),
            new IceRegister("CH4_PH_AD",204,4,2,"--","R",IceRegisterType.Channel,IceRegisterBitLocation.TwoBit01)
        };
        //通道5的子寄存器
        internal static IceRegister[] Ch5SubRegister = new IceRegister[]
        {
            new IceRegister("CH5_ENV",208,2,4,"--","A",IceRegisterType.Channel,IceRegisterBitLocation.FullNibble),
            new IceRegister("CH5_PLAY",210,1,4,"--","R",IceRegisterType.Channel,IceRegisterBitLocation.FullNibble),
            new IceRegister("CH5_DECMD",211,1,4,"--","A",IceRegisterType.Channel,IceRegisterBitLocation.FullNibble),
            new IceRegister("CH5_CHDT",216,4,1,"--","R",IceRegisterType.Channel,IceRegisterBitLocation.OneBit0),
            new IceRegister("CH5_PH_AD",220,4,2,"--","R",IceRegisterType.Channel,IceRegisterBitLocation.TwoBit01)
        };
        //通道6的子寄存器
        internal static IceRegister[] Ch6SubRegister = new IceRegister[]
        {
            new IceRegister("CH6_ENV",224,2,4,"--","A",IceRegisterType.Channel,IceRegisterBitLocation.FullNibble),
            new IceRegister("CH6_PLAY",226,1,4,"--","R",IceRegisterType.Channel,IceRegisterBitLocation.FullNibble),
            new IceRegister("CH6_DECMD",227,1,4,"--","A",IceRegisterType.Channel,IceRegisterBitLocation.FullNibble),
            new IceRegister("CH6_CHDT",232,4,1,"--","R",IceRegisterType.Channel,IceRegisterBitLocation.OneBit0),
            new IceRegister("CH6_PH_AD",236,4,2,"--","R",IceRegisterType.Channel,IceRegisterBitLocation.TwoBit01)
        };
        //通道7的子寄存器
        internal static IceRegister[] Ch7SubRegister = new IceRegister[]
        {
            new IceRegister("CH7_ENV",240,2,4,"--","A",IceRegisterType.Channel,IceRegisterBitLocation.FullNibble),
            new IceRegister("CH7_PLAY",242,1,4,"--","R",IceRegisterType.Channel,IceRegisterBitLocation.FullNibble),
            new IceRegister("CH7_DECMD",243,1,4,"--","A",IceRegisterType.Channel,IceRegisterBitLocation.FullNibble),
            new IceRegister("CH7_CHDT",248,4,1,"--","R",IceRegisterType.Channel,IceRegisterBitLocation.OneBit0),
            new IceRegister("CH7_PH_AD",252,4,2,"--","R",IceRegisterType.Channel,IceRegisterBitLocation.TwoBit01)
        };

        //PA口寄存器
        internal static IceRegister[] PortASubRegister = new IceRegister[]
        {
            new IceRegister("PA PAD",24,1,4,"--","R",IceRegisterType.Port,IceRegisterBitLocation.FullNibble),
            new IceRegister("PA Latch",40,1,4,"0x14","A",IceRegisterType.Port,IceRegisterBitLocation.FullNibble),
            new IceRegister("PAIO",32,1,4,"0x15","A",IceRegisterType.Port,IceRegisterBitLocation.FullNibble)
        };

        //PB口寄存器
        internal static IceRegister[] PortBSubRegister = new IceRegister[]
        {
            new IceRegister("PB PAD",25,1,4,"--","R",IceRegisterType.Port,IceRegisterBitLocation.FullNibble),
            new IceRegister("PB Latch",41,1,4,"0x16","A",IceRegisterType.Port,IceRegisterBitLocation.FullNibble),
            new IceRegister("PBIO",33,1,4,"0x17","A",IceRegisterType.Port,IceRegisterBitLocation.FullNibble)
        };

        //PC口寄存器
        internal static IceRegister[] PortCSubRegister = new IceRegister[]
        {
            new IceRegister("PC PAD",26,1,4,"--","R",IceRegisterType.Port,IceRegisterBitLocation.FullNibble),
            new IceRegister("PC Latch",42,1,4,"0x18","A",IceRegisterType.Port,IceRegisterBitLocation.FullNibble),
            new IceRegister("PCIO",34,1,4,"0x19","A",IceRegisterType.Port,IceRegisterBitLocation.FullNibble)
        };

        //PD口寄存器
        internal static IceRegister[] PortDSubRegister = new IceRegister[]
        {
            new IceRegister("PD PAD",27,1,4,"--","R",IceRegisterType.Port,IceRegisterBitLocation.FullNibble),
            new IceRegister("PD Latch",43,1,4,"0x1A","A",IceRegisterType.Port,IceRegisterBitLocation.FullNibble),
            new IceRegister("PDIO",35,1,4,"0x1B","A",IceRegisterType.Port,IceRegisterBitLocation.FullNibble)
        };

        //PE口寄存器
        internal static IceRegister[] PortESubRegister = new IceRegister[]
        {
            new IceRegister("PE PAD",28,1,4,"--","R",IceRegisterType.Port,IceRegisterBitLocation.FullNibble),
            new IceRegister("PE Latch",44,1,4,"0x1C","A",IceRegisterType.Port,IceRegisterBitLocation.FullNibble),
            new IceRegister("PEIO",36,1,4,"0x1D","A",IceRegisterType.Port,IceRegisterBitLocation.FullNibble)
        };

        //PF口寄存器
        internal static IceRegister[] PortFSubRegister = new IceRegister[]
        {
            new IceRegister("PF PAD",29,1,4,"--","R",IceRegisterType.Port,IceRegisterBitLocation.FullNibble),
            new IceRegister("PF Latch",45,1,4,"0x1E","A",IceRegisterType.Port,IceRegisterBitLocation.FullNibble),
            new IceRegister("PFIO",37,1,4,"0x1F","A",IceRegisterType.Port,IceRegisterBitLocation.FullNibble)
        };

        //RPT的子寄存器
        internal static IceRegister[] RptSubRegister = new IceRegister[]
        {
            new IceRegister("RPT0",0,1,4,"0x00","A",IceRegisterType.SystemRegister,IceRegisterBitLocation.FullNibble),
            new IceRegister("RPT1",1,1,4,"0x01","A",IceRegisterType.SystemRegister,IceRegisterBitLocation.FullNibble),
            new IceRegister("RPT2",2,1,4,"0x02","A",IceRegisterType.SystemRegister,IceRegisterBitLocation.FullNibble),
            new IceRegister("RPT3",3,1,4,"0x03","A",IceRegisterType.SystemRegister,IceRegisterBitLocation.FullNibble),
            new IceRegister("RPT4",4,1,4,"0x04","A",IceRegisterType.SystemRegister,IceRegisterBitLocation.FullNibble),
            new IceRegister("RPT5",5,1,2,"0x05","A",IceRegisterType.SystemRegister,IceRegisterBitLocation.TwoBit01)
        };

        //DADT的子寄存器
        internal static IceRegister[] DadtSubRegister = new IceRegister[]
        {
            new IceRegister("DADT0",51,1,4,"--","A",IceRegisterType.SystemState,IceRegisterBitLocation.FullNibble),
            new IceRegister("DADT1",52,1,4,"--","A",IceRegisterType.SystemState,IceRegisterBitLocation.FullNibble),
            new IceRegister("DADT2",53,1,4,"--","A",IceRegisterType.SystemState,IceRegisterBitLocation.FullNibble),
            new IceRegister("DADT3",54,1,4,"--","A",IceRegisterType.SystemState,IceRegisterBitLocation.FullNibble)
        };

        //VPR的子寄存器
        internal static IceRegister[] VprSubRegister = new IceRegister[]
        {
            new IceRegister("VPR0",256,6,2,"--","R",IceRegisterType.SystemState,IceRegisterBitLocation.TwoBit01),
            new IceRegister("VPR1",264,6,2,"--","R",IceRegisterType.SystemState,IceRegisterBitLocation.TwoBit01),
            new IceRegister("VPR2",272,6,2,"--","R",IceRegisterType.SystemState,IceRegisterBitLocation.TwoBit01),
            new IceRegister("VPR3",280,6,2,"--","R",IceRegisterType.SystemState,IceRegisterBitLocation.TwoBit01),
            new IceRegister("VPR4",288,6,2,"--","R",IceRegisterType.SystemState,IceRegisterBitLocation.TwoBit01),
            new IceRegister("VPR5",296,6,2,"--","R",IceRegisterType.SystemState,IceRegisterBitLocation.TwoBit01),
            new IceRegister("VPR6",304,6,2,"--","R",IceRegisterType.SystemState,IceRegisterBitLocation.TwoBit01),
            new IceRegister("VPR7",312,6,2,"--","R",IceRegisterType.SystemState,IceRegisterBitLocation.TwoBit01)
        };

        //NVPR的子寄存器
        internal static IceRegister[] NvprSubRegister = new IceRegister[]
        {
            new IceRegister("NVPR0",320,6,2,"--","R",IceRegisterType.SystemState,IceRegisterBitLocation.TwoBit01),
            new IceRegister("NVPR1",328,6,2,"--","R",IceRegisterType.SystemState,IceRegisterBitLocation.TwoBit01),
            new IceRegister("NVPR2",336,6,2,"--","R",IceRegisterType.SystemState,IceRegisterBitLocation.TwoBit01),
            new IceRegister("NVPR3",344,6,2,"--","R",IceRegisterType.SystemState,IceRegisterBitLocation.TwoBit01),
            new IceRegister("NVPR4",352,6,2,"--","R",IceRegisterType.SystemState,IceRegisterBitLocation.TwoBit01),
            new IceRegister("NVPR5",360,6,2,"--","R",IceRegisterType.SystemState,IceRegisterBitLocation.TwoBit01),
            new IceRegister("NVPR6",368,6,2,"--","R",IceRegisterType.SystemState,IceRegisterBitLocation.TwoBit01),
            new IceRegister("NVPR7",376,6,2,"--","R",IceRegisterType.SystemState,IceRegisterBitLocation.TwoBit01)
        };

        //DPR的子寄存器
        internal static IceRegister[] DprSubRegister = new IceRegister[]
        {
            new IceRegister("DPR0",384,6,2,"--","R",IceRegisterType.SystemState,IceRegisterBitLocation.TwoBit01),
            new IceRegister("DPR1",392,6,2,"--","R",IceRegisterType.SystemState,IceRegisterBitLocation.TwoBit01),
            new IceRegister("DPR2",400,6,2,"--","R",IceRegisterType.SystemState,IceRegisterBitLocation.TwoBit01),
            new IceRegister("DPR3",408,6,2,"--","R",IceRegisterType.SystemState,IceRegisterBitLocation.TwoBit01),
            new IceRegister("DPR4",416,6,2,"--","R",IceRegisterType.SystemState,IceRegisterBitLocation.TwoBit01),
            new IceRegister("DPR5",424,6,2,"--","R",IceRegisterType.SystemState,IceRegisterBitLocation.TwoBit01),
            new IceRegister("DPR6",432,6,2,"--","R",IceRegisterType.SystemState,IceRegisterBitLocation.TwoBit01),
            new IceRegister("DPR7",440,6,2,"--","R",IceRegisterType.SystemState,IceRegisterBitLocation.TwoBit01)
        };

        //DSTK的子寄存器
        internal static IceRegister[] DstkSubRegister = new IceRegister[]
        {
            new IceRegister("DSTK0",496,6,2,"--","R",IceRegisterType.SystemState,IceRegisterBitLocation.TwoBit01),
            new IceRegister("DSTK1",488,6,2,"--","R",IceRegisterType.SystemState,IceRegisterBitLocation.TwoBit01),
            new IceRegister("DSTK2",480,6,2,"--","R",IceRegisterType.SystemState,IceRegisterBitLocation.TwoBit01),
            new IceRegister("DSTK3",472,6,2,"--","R",IceRegisterType.SystemState,IceRegisterBitLocation.TwoBit01),
            new IceRegister("DSTK4",464,6,2,"--","R",IceRegisterType.SystemState,IceRegisterBitLocation.TwoBit01),
            new IceRegister("DSTK5",456,6,2,"--","R",IceRegisterType.SystemState,IceRegisterBitLocation.TwoBit01),
            new IceRegister("DSTK6",448,6,2,"--","R",IceRegisterType.SystemState,IceRegisterBitLocation.TwoBit01)
        };

        #endregion

        #region 以下为定义特殊寄存器的地址范围，就作为特殊用途

        //通道部分的寄存器组
        internal static IceRegister[] Ny7Channel = new IceRegister[]
        {
            new IceRegister("CH0",0,0,0,"--","A",IceRegisterType.Channel,IceRegisterBitLocation.SpecialLocation,
                new SubIceRegister(true,0xffffff,"CH0",Ch0SubRegister,true)),
            new IceRegister("CH1",0,0,0,"--","A",IceRegisterType.Channel,IceRegisterBitLocation.SpecialLocation,
                new SubIceRegister(true,0xffffff,"CH1",Ch1SubRegister,true)),
            new IceRegister("CH2",0,0,0,"--","A",IceRegisterType.Channel,IceRegisterBitLocation.SpecialLocation,
                new SubIceRegister(true,0xffffff,"CH2",Ch2SubRegister,true)),
            new IceRegister("CH3",0,0,0,"--","A",IceRegisterType.Channel,IceRegisterBitLocation.SpecialLocation,
                new SubIceRegister(true,0xffffff,"CH3",Ch3SubRegister,true)),
            new IceRegister("CH4",0,0,0,"--","A",IceRegisterType.Channel,IceRegisterBitLocation.SpecialLocation,
                new SubIceRegister(true,0xffffff,"CH4",Ch4SubRegister,true)),
            new IceRegister("CH5",0,0,0,"--","A",IceRegisterType.Channel,IceRegisterBitLocation.SpecialLocation,
                new SubIceRegister(true,0xffffff,"CH5",Ch5SubRegister,true)),
            new IceRegister("CH6",0,0,0,"--","A",IceRegisterType.Channel,IceRegisterBitLocation.SpecialLocation,
                new SubIceRegister(true,0xffffff,"CH6",Ch6SubRegister,true)),
            new IceRegister("CH7",0,0,0,"--","A",IceRegisterType.Channel,IceRegisterBitLocation.SpecialLocation,
                new SubIceRegister(true,0xffffff,"CH7",Ch7SubRegister,true))
        };

        //一般寄存器
        internal static IceRegister[] Ny7Register = new IceRegister[]
        {
            new IceRegister("C Flag",49,1,1,"--","R",IceRegisterType.SystemRegister,IceRegisterBitLocation.OneBit1),
            new IceRegister("Z Flag",49,1,1,"--","R",IceRegisterType.SystemRegister,IceRegisterBitLocation.OneBit0),
            new IceRegister("ACC",48,1,4,"--","A",IceRegisterType.SystemRegister,IceRegisterBitLocation.FullNibble),
            new IceRegister("ROD1",8,1,4,"0x08","R",IceRegisterType.SystemRegister,IceRegisterBitLocation.FullNibble),
            new IceRegister("ROD2",9,1,4,"0x09","R",IceRegisterType.SystemRegister,IceRegisterBitLocation.FullNibble),
            new IceRegister("PC",504,6,2,"--","R",IceRegisterType.SystemRegister,IceRegisterBitLocation.TwoBit01),
            new IceRegister("PAGE",50,1,4,"--","A",IceRegisterType.SystemRegister,IceRegisterBitLocation.FullNibble),
            new IceRegister("RPT",0,6,4,"--","A",IceRegisterType.SystemRegister,IceRegisterBitLocation.FullNibble,
                new SubIceRegister(true,0xffffff,"RPT",RptSubRegister,false)),
            new IceRegister("XMD",17,1,4,"0x11","A",IceRegisterType.SystemRegister,IceRegisterBitLocation.FullNibble),
            new IceRegister("BANK",16,1,4,"0x10","A",IceRegisterType.SystemRegister,IceRegisterBitLocation.FullNibble)
        };
        //系统状态寄存器
        internal static IceRegister[] Ny7State = new IceRegister[]
        {
            new IceRegister("ENVL",6,1,4,"0x06","A",IceRegisterType.SystemState,IceRegisterBitLocation.FullNibble),
            new IceRegister("ENVH",7,1,4,"0x07","A",IceRegisterType.SystemState,IceRegisterBitLocation.FullNibble),
            new IceRegister("CHARC",10,1,4,"0x0A","A",IceRegisterType.SystemState,IceRegisterBitLocation.FullNibble),
            new IceRegister("AUD",11,1,4,"0x0B","R",IceRegisterType.SystemState,IceRegisterBitLocation.FullNibble),
            new IceRegister("BT",12,1,4,"0x0C","A",IceRegisterType.SystemState,IceRegisterBitLocation.FullNibble),
            new IceRegister("DECMD",13,1,4,"0x0D","A",IceRegisterType.SystemState,IceRegisterBitLocation.FullNibble),
            new IceRegister("ONOFF",14,1,4,"0x0E","A",IceRegisterType.SystemState,IceRegisterBitLocation.FullNibble),
            new IceRegister("VOL",15,1,4,"0x0F","A",IceRegisterType.SystemState,IceRegisterBitLocation.FullNibble),
            new IceRegister("CHNO",18,1,4,"0x12","A",IceRegisterType.SystemState,IceRegisterBitLocation.FullNibble),
            new IceRegister("INT",20,1,4,"--","A",IceRegisterType.SystemState,IceRegisterBitLocation.FullNibble),
            new IceRegister("SP",21,1,4,"--","A",IceRegisterType.SystemState,IceRegisterBitLocation.FullNibble),
            new IceRegister("WDT",22,1,4,"--","A",IceRegisterType.SystemState,IceRegisterBitLocation.FullNibble),
            new IceRegister("DADT",51,4,4,"--","A",IceRegisterType.SystemState,IceRegisterBitLocation.FullNibble,
                new SubIceRegister(true,0xffffff,"DADT",DadtSubRegister,false)),
            new IceRegister("VPR",0,0,0,"--","A",IceRegisterType.SystemState,IceRegisterBitLocation.SpecialLocation,
                new SubIceRegister(true,0xffffff,"VPR",VprSubRegister,true)),
            new IceRegister("NVPR",0,0,0,"--","A",IceRegisterType.SystemState,IceRegisterBitLocation.SpecialLocation,
                new SubIceRegister(true,0xffffff,"NVPR",NvprSubRegister,true)),
            new IceRegister("DPR",0,0,0,"--","A",IceRegisterType.SystemState,IceRegisterBitLocation.SpecialLocation,
                new SubIceRegister(true,0xffffff,"DPR",DprSubRegister,true)),
            new IceRegister("DSTK",0,0,0,"--","A",IceRegisterType.SystemState,IceRegisterBitLocation.SpecialLocation,
                new SubIceRegister(true,0xffffff,"DSTK",DstkSubRegister,true))
        };

        //Port部分的寄存器组
        internal static IceRegister[] Ny7APort = new IceRegister[]
        {
            new IceRegister("PA",0,0,0,"--","A",IceRegisterType.Port,IceRegisterBitLocation.SpecialLocation,new SubIceRegister(true,0xffffff,"PA",PortASubRegister,true)),
            new IceRegister("PB",0,0,0,"--","A",IceRegisterType.Port,IceRegisterBitLocation.SpecialLocation,new SubIceRegister(true,0xffffff,"PB",PortBSubRegister,true))
        };

        //Port部分的寄存器组
        internal static IceRegister[] Ny7BPort = new IceRegister[]
        {
            new IceRegister("PA",0,0,0,"--","A",IceRegisterType.Port,IceRegisterBitLocation.SpecialLocation,new SubIceRegister(true,0xffffff,"PA",PortASubRegister,true)),
            new IceRegister("PB",0,0,0,"--","A",IceRegisterType.Port,IceRegisterBitLocation.SpecialLocation,new SubIceRegister(true,0xffffff,"PB",PortBSubRegister,true)),
            new IceRegister("PC",0,0,0,"--","A",IceRegisterType.Port,IceRegisterBitLocation.SpecialLocation,new SubIceRegister(true,0xffffff,"PC",PortCSubRegister,true)),
            new IceRegister("PD",0,0,0,"--","A",IceRegisterType.Port,IceRegisterBitLocation.SpecialLocation,new SubIceRegister(true,0xffffff,"PD",PortDSubRegister,true))
        };

        //Port部分的寄存器组
        internal static IceRegister[] Ny7CPort = new IceRegister[]
        {
            new IceRegister("PA",0,0,0,"--","A",IceRegisterType.Port,IceRegisterBitLocation.SpecialLocation,new SubIceRegister(true,0xffffff,"PA",PortASubRegister,true)),
            new IceRegister("PB",0,0,0,"--","A",IceRegisterType.Port,IceRegisterBitLocation.SpecialLocation,new SubIceRegister(true,0xffffff,"PB",PortBSubRegister,true)),
            new IceRegister("PC",0,0,0,"--","A",IceRegisterType.Port,IceRegisterBitLocation.SpecialLocation,new SubIceRegister(true,0xffffff,"PC",PortCSubRegister,true)),
            new IceRegister("PD",0,0,0,"--","A",IceRegisterType.Port,IceRegisterBitLocation.SpecialLocation,new SubIceRegister(true,0xffffff,"PD",PortDSubRegister,true)),
            new IceRegister("PE",0,0,0,"--","A",IceRegisterType.Port,IceRegisterBitLocation.SpecialLocation,new SubIceRegister(true,0xffffff,"PE",PortESubRegister,true)),
            new IceRegister("PF",0,0,0,"--","A",IceRegisterType.Port,IceRegisterBitLocation.SpecialLocation,new SubIceRegister(true,0xffffff,"PF",PortFSubRegister,true))
        };

        #endregion

        //Ny7器件在内存中对应的大小
        //1M时无法在芯片中详细得到
        internal static MemoryInformation[] Ny7MemoryInfomations = new MemoryInformation[]
        {
			//1M
            new MemoryInformation("NY7P021A",2,224,1,131072,32),
            new MemoryInformation("NY7P065A",2,224,3,131072,32),
            new MemoryInformation("NY7P087A",2,224,4,131072,32),
            new MemoryInformation("NY7P170A",2,224,8,131072,32),
            new MemoryInformation("NY7P345A",2,224,16,131072,32),
            new MemoryInformation("NY7P520A",2,224,24,131072,32),
            //A
            new MemoryInformation("NY7A004A",2,224,1,32768,32),
            new MemoryInformation("NY7A007A",2,224,1,49152,32),
            new MemoryInformation("NY7A010A",2,224,1,65536,32),
            new MemoryInformation("NY7A016A",2,224,1,98304,32),
            new MemoryInformation("NY7A021A",2,224,1,131072,32),
            new MemoryInformation("NY7A032A",2,224,2,131072,32),
            new MemoryInformation("NY7A043A",2,224,2,131072,32),
            new MemoryInformation("NY7A054A",2,224,3,131072,32),
            new MemoryInformation("NY7A065A",2,224,3,131072,32),
            //B
            new MemoryInformation("NY7B007A",2,224,1,49152,32),
            new MemoryInformation("NY7B010A",2,224,1,65536,32),
            new MemoryInformation("NY7B016A",2,224,1,98304,32),
            new MemoryInformation("NY7B021A",2,224,1,131072,32),
            new MemoryInformation("NY7B032A",2,224,2,131072,32),
            new MemoryInformation("NY7B043A",2,224,2,131072,32),
            new MemoryInformation("NY7B054A",2,224,3,131072,32),
            new MemoryInformation("NY7B065A",2,224,3,131072,32),
            new MemoryInformation("NY7B076A",2,224,3,131072,32),
            new MemoryInformation("NY7B087A",2,224,4,131072,32),
            //C
            new MemoryInformation("NY7C010A",2,224,1,65536,32),
            new MemoryInformation("NY7C016A",2,224,1,98304,32),
            new MemoryInformation("NY7C021A",2,224,1,131072,32),
            new MemoryInformation("NY7C032A",2,224,2,131072,32),
            new MemoryInformation("NY7C043A",2,224,2,131072,32),
            new MemoryInformation("NY7C054A",2,224,3,131072,32),
            new MemoryInformation("NY7C065A",2,224,3,131072,32),
            new MemoryInformation("NY7C076A",2,224,3,131072,32),
            new MemoryInformation("NY7C087A",2,224,4,131072,32),
            new MemoryInformation("NY7C110A",2,224,6,131072,32),
            new MemoryInformation("NY7C130A",2,224,6,131072,32),
            new MemoryInformation("NY7C150A",2,224,7,131072,32),
            new MemoryInformation("NY7C170A",2,224,8,131072,32),
            new MemoryInformation("NY7C220A",2,224,11,131072,32),
            new MemoryInformation("NY7C260A",2,224,12,131072,32),
            new MemoryInformation("NY7C305A",2,224,14,131072,32),
            new MemoryInformation("NY7C345A",2,224,16,131072,32),
            new MemoryInformation("NY7C450A",2,224,21,131072,32),
            new MemoryInformation("NY7C520A",2,224,24,131072,32)
        };

        /// <summary>
        /// Ny7数据的解析器.
        /// </summary>
        public Ny7IceMemoryDataProcessor(IEmulator iceDevice, string bodyName)
            : base(iceDevice, bodyName)
        {
            // Without this Clear a second instance would append a second set of groups, so
            // GetRegisterGroup would keep returning the first set by index and ParseRegisterValue
            // would read every register more than once.
            Ny7RegisterGroup.Clear();
            // Position 0 of the list holds the general registers (flags, ACC, PC, RPT and so on).
            Ny7RegisterGroup.Add(Ny7Register);
            // Position 1 holds the state table, which includes the VPR, NVPR, DPR and DSTK parents
            // that only wrap their sub-register arrays.
            Ny7RegisterGroup.Add(Ny7State);
            // Position 2 holds the eight channel parents; each has address 0 and width 0 and
            // carries its five channel fields as sub-registers.
            Ny7RegisterGroup.Add(Ny7Channel);
            // The list is static, so each new processor empties it and adds its own four arrays.
            // Lookups by index see the groups of the most recent processor. The order of these
            // calls fixes the index of each group: register, then state, then channel, then port.
            string typeName = this.BodyName.ToUpper();
            //根据不同的芯片，区分Port的情况
            if (typeName.Contains("NY7A"))
            {
                // Ny7APort exposes only PA and PB. The match ignores case because typeName was
                // upper-cased, and any body name containing this tag takes this branch even if it
                // also contains the B tag.
                Ny7RegisterGroup.Add(Ny7APort);
            }
            else if (typeName.Contains("NY7B"))
            {
                // Ny7BPort adds PC and PD. It is reached only when the A tag was absent.
                Ny7RegisterGroup.Add(Ny7BPort);
            }
            else
            {
                //默认有C的Port
                Ny7RegisterGroup.Add(Ny7CPort);
            }
        }

        /// <summary>
        /// 根据寄存器名字得到相关的寄存器类.
        /// </summary>
        /// <param name="registerName">寄存器名称.</param>
        /// <param name="register">得到的寄存器对象.</param>
        /// <returns>是否命中.</returns>
        public override bool GetRegisterData(string registerName, out IceRegister register)
        {
            // Name lookups go through the base overload with the shared list, so they search
            // whichever four groups the latest constructor loaded.
            return base.GetRegisterData(registerName, Ny7RegisterGroup, out register);
        }

        /// <summary>
        /// 获得寄存器组.
        /// </summary>
        /// <param name="type">寄存器组类型.</param>
        /// <param name="registerGroup">寄存器组.</param>
        /// <returns></returns>
        public override bool GetRegisterGroup(IceRegisterType type, out IceRegister[] registerGroup)
        {
            // The enum's integer value is used directly as a list position, so it only finds the
            // intended table when that value equals the position the constructor gave the group (0
            // register, 1 state, 2 channel, 3 port).
            int index = (int)type;
            // A value outside 0..3 makes the List indexer throw ArgumentOutOfRangeException
            // instead of returning false.
            registerGroup = Ny7RegisterGroup[index];
            // A failed lookup surfaces as that exception, not as false.
            return true;
        }

        /// <summary>
        /// 查找父寄存器名字.
        /// </summary>
        /// <param name="subRegister">子寄存器名.</param>
        /// <returns>找的父寄存器名.</returns>
        public override IceRegister GetParentRegister(IceRegister subRegister)
        {
            // The parent search is handed the same shared list, so it can only find parents among
            // the latest instance's groups.
            return base.GetParentRegister(subRegister, Ny7RegisterGroup);
        }

        /// <summary>
        /// 设置RAM寄存器值.
        /// </summary>
        /// <param name="address">寄存器地址.</param>
        /// <param name="data">寄存器值.</param>
        /// <returns>是否成功.</returns>
        public override bool SetRamData(int address, int data)
        {
            // RAM cell addresses start at 0 for the caller, but on the bus RAM sits after the
            // 0x200 register cells, matching RamDataStartAddress in ParseRamData; for example,
            // address 5 is written to bus address 0x205.
            return IceDevice.WriteBus((address + 0x200), data);
        }

        /// <summary>
        /// 得到内存的分页信息.
        /// </summary>
        /// <param name="bodyName">芯片名称.</param>
        /// <param name="type">内存类型.</param>
        /// <param name="memoryPadInfo">得到的分页信息.</param>
        /// <returns>得到的分页信息.</returns>
        public override bool GetMemoryInformation(string bodyName, MemoryTypes type, out MemoryPadInfo memoryPadInfo)
        {
            // All four fields start at -1, so a caller that ignores the false return still sees
            // values that cannot be real page counts.
            memoryPadInfo = new MemoryPadInfo(-1, -1, -1, -1);

            // The table is scanned from the start, and the first entry whose name matches is used.
            foreach (MemoryInformation mf in Ny7MemoryInfomations)
            {
                // The comparison is exact and case-sensitive, unlike the upper-cased check in the
                // constructor, so a body name in different case finds no entry and the method
                // returns false.
                if (mf.BodyName == bodyName)
                {
                    // A memory type other than Ram or Rom matches no case; the scan continues
                    // without a match and the method returns false with the -1 sentinel.
                    switch (type)
                    {
                        case MemoryTypes.Ram:
                            // For RAM the page count, bytes per page and SFR count are copied from
                            // the matching table row.
                            memoryPadInfo.MemoryPageNumber = mf.RamPageNumber;
                            memoryPadInfo.BytesPerPage = mf.RamBytesPerPage;
                            memoryPadInfo.SfrNumber = mf.SfrNumber;
                            // The column count is the fixed constant 8 for both RAM and ROM, not a
                            // per-chip figure.
                            memoryPadInfo.MemoryPadColumnNumber = MemoryPadColumnNumber;
                            // Returning inside the loop stops at the first row with this name.
                            return true;
                        case MemoryTypes.Rom:
                            // For ROM the page count and page size come from the row's ROM fields
                            // instead.
                            memoryPadInfo.MemoryPageNumber = mf.RomPageNumber;
                            memoryPadInfo.BytesPerPage = mf.RomBytesPerPage;
                            // ROM pages carry no special-function registers, so the SFR count is
                            // forced to 0 rather than taken from the row.
                            memoryPadInfo.SfrNumber = 0;
                            memoryPadInfo.MemoryPadColumnNumber = MemoryPadColumnNumber;
                            // Same early return for the ROM case.
                            return true;
                    }
                }
            }
            // Reached when no row has this exact name, or when the type was neither Ram nor Rom.
            return false;
        }

        #region 内存数据的解析

        /// <summary>
        /// Count of 4-bit register cells at the start of the emulator buffer. Every address in the
        /// register tables (PC at 504, six cells wide) falls below it.
        /// </summary>
        private const int RegisterSize = 0x200;

        /// <summary>
        /// Count of RAM cells, which follow the register cells in the same buffer.
        /// </summary>
        private const int RamSize = 0x200;

        /// <summary>
        /// RAM begins right after the register block, so this equals RegisterSize; SetRamData uses
        /// the same 0x200 offset for writes.
        /// </summary>
        private const int RamDataStartAddress = 0x200;

        /// <summary>
        /// Column count reported for both RAM and ROM by GetMemoryInformation.
        /// </summary>
        private const int MemoryPadColumnNumber = 8;

        /// <summary>
        /// 解析寄存器数据.
        /// </summary>
        /// <param name="regData">寄存器值.</param>
        protected override void ParseRegisterData(int[] regData, out int[] outData)
        {
            // A buffer shorter than 0x200 cells yields null output, and no register values are
            // parsed at all.
            if (regData.Length < RegisterSize)
            {
                // Callers must check for null before using outData.
                outData = null;
                return;
            }

            // The output holds only the register block, even when the input also carries RAM.
            outData = new int[RegisterSize];
            for (int i = 0; i < RegisterSize; i++)
            {
                // Only the low nibble of each cell is kept; for example, an input of 0x3A becomes
                // 0xA.
                outData[i] = (regData[i]) & 0xf;
            }

            // The register tables are filled from the raw regData, not from the masked copy built
            // above.
            ParseRegisterValue(regData);
        }

        /// <summary>
        /// 解析RAM数据.
        /// </summary>
        /// <param name="regData">寄存器数据.</param>
        protected override void ParseRamData(int[] regData, out int[] outData)
        {
            // RAM parsing needs both blocks present, at least 0x400 cells, because RAM is read
            // from index 0x200 onward.
            if (regData.Length < (RegisterSize + RamSize))
            {
                // Too short a buffer yields null output, as in ParseRegisterData.
                outData = null;
                return;
            }

            // The output is indexed from 0 by RAM cell, so outData[0] is buffer entry 0x200.
            outData = new int[RamSize];
            for (int i = 0; i < RamSize; i++)
            {
                // Reads entry 0x200 + i and keeps its low nibble; for example, i = 3 reads
                // regData[0x203].
                outData[i] = (regData[RamDataStartAddress + i]) & 0xf;
            }
        }

        /// <summary>
        /// 真正的从设备里取ROM的值.
        /// </summary>
        /// <param name="outData">ROM数据.</param>
        protected override bool GetRomDataFromIce(out byte[] outData)
        {
            // Output is null on every failure path below, so a false return always comes with null
            // data.
            outData = null;
            // ROM reads need ReadRomData, which is reached only through an ICEDevice2; any other
            // emulator type returns false here.
            ICEDevice2 device = IceDevice as ICEDevice2;
            if (device == null)
            {
                // The emulator is not an ICEDevice2, so no ROM can be fetched.
                return false;
            }

            byte[] romData;
            // If the device read fails, nothing is decoded and outData stays null.
            if (!device.ReadRomData(out romData))
            {
                return false;
            }

            // The raw bytes use the 34-byte transfer blocks that ConvertToBinData unpacks.
            outData = ConvertToBinData(romData);

            // Kept as a guard on the decoder's result before reporting success.
            if (outData == null)
            {
                return false;
            }
            // Success means outData holds the decoded ROM image.
            return true;
        }

        /// <summary>
        /// 根据注册器名字获得值,针对特殊寄存器.
        /// </summary>
        protected override void GetSpecialLocationRegisterValue(IceRegister iceRegister, int[] regData)
        {
            // Special-location entries such as CH0 or VPR have address 0 and width 0 and hold no
            // value of their own. Without a sub-register array there is nothing to read.
            if (!iceRegister.SubRegister.HasSubRegisters)
            {
                return;
            }

            // Each child carries its own address, width and bit location, so it is read from the
            // same buffer as any ordinary register.
            foreach (IceRegister subRegister in iceRegister.SubRegister.SubIceRegisters)
            {
                this.GetRegisterValue(subRegister, regData);
            }
        }

        /// <summary>
        /// 根据寄存器名字解析值.
        /// </summary>
        protected void ParseRegisterValue(int[] regData)
        {
            // Every group in the shared list is walked, as set up by the most recent instance.
            foreach (IceRegister[] iceRegisterGroup in Ny7RegisterGroup)
            {
                // Groups are visited in list order: registers, state, channels, then ports.
                foreach (IceRegister iceRegister in iceRegisterGroup)
                {
                    // Each register is read from the unmasked buffer passed in by
                    // ParseRegisterData.
                    this.GetRegisterValue(iceRegister, regData);
                }
            }
        }

        /// <summary>
        /// 解码数据
        /// </summary>
        /// <param name="receive">源数据</param>
        /// <returns>解码后数据</returns>
        public override byte[] ConvertToBinData(byte[] receive)
        {
            // Each transfer byte carries only 6 data bits, so the top two bits are cleared before
            // anything else.
            byte[] newData = new byte[receive.Length];
            // Masking covers every input byte, including any trailing bytes past the last whole
            // 34-byte block.
            for (int i = 0; i < receive.Length; i++)
            {
                // For example, 0xFF becomes 0x3F.
                newData[i] = (byte)(receive[i] & 0x3f);
            }

            // Each 34-byte block contributes 2 extra bytes; with 68 input bytes this gives 4 extra
            // bytes and 64 payload bytes.
            int newDataLength = receive.Length / 34 * 2;
            // Bytes past the last whole 34-byte block are counted in this length but not copied
            // below, so that tail of data stays zero.
            int dataLength = receive.Length - newDataLength;

            //newData的数据的最后一部分的新值
            byte[] end = new byte[newDataLength];
            // The payload store; its length is also the length of the decoded output.
            byte[] data = new byte[dataLength];

            int count = 0;
            int indexEnd = 0;
            int indexData = 0;
            // Each pass splits one 34-byte block: the first 32 bytes go to the payload and the
            // last 2 go to the extra-byte store.
            for (int i = 0; i < receive.Length / 34; i++)
            {
                for (int j = 0; j < 32; j++)
                {
                    // Bytes are copied in order, so payload byte k of block b lands at 32*b + k.
                    data[count++] = newData[indexData++];
                }

                // The two trailing bytes of a block are stored in order. Each later serves one
                // 16-byte half of that block's payload.
                end[indexEnd++] = newData[indexData++];
                // The second trailing byte serves the second 16-byte half.
                end[indexEnd++] = newData[indexData++];
            }

            // The read cursor is reset and now walks the payload store instead of the masked
            // input.
            indexData = 0;
            // The extra-byte cursor restarts at 0 and advances once per 16 payload bytes.
            indexEnd = 0;
            // The output cursor starts at 0 and advances in step with the payload cursor.
            count = 0;

            //最终解码过的数据
            byte[] decodeData = new byte[data.Length];
            // Each pass decodes 16 payload bytes into 16 output bytes with one extra byte; 32
            // payload bytes per block need two passes, matching the two extra bytes per block.
            for (int i = 0; i < data.Length / 16; i++)
            {
                // Four rounds of 4 payload bytes each make up the 16 bytes of one pass.
                for (int j = 0; j < 4; j++)
                {
                    // Two 6-bit bytes join into a 12-bit value, the first byte as the high six
                    // bits; for example, 0x3F and 0x3F give 0xFFF.
                    int left = ((data[indexData++] & 0x3f) << 6) | (data[indexData++] & 0x3f);
                    // The next two payload bytes form the second 12-bit value in the same way.
                    int right = ((data[indexData++] & 0x3f) << 6) | (data[indexData++] & 0x3f);

                    // The low 8 bits of the first value become the first output byte.
                    decodeData[count++] = (byte)(left & 0xff);
                    // Bits 8 to 11 go to the low nibble, and bits 0 to 2 of the extra byte move to
                    // bits 4 to 6. For example, left 0xFFF with extra byte 0x0D gives 0x0F | 0x50
                    // = 0x5F.
                    decodeData[count++] = (byte)(((left & 0xf00) >> 8) | ((end[indexEnd]) << 4 & 0x70));
                    // The low 8 bits of the second value become the third output byte.
                    decodeData[count++] = (byte)(right & 0xff);
                    // The extra byte's bits 3 to 5 go to bits 4 to 6. For example, right 0xFFF
                    // with extra byte 0x0D gives 0x0F | (0x1A & 0x70) = 0x1F.
                    decodeData[count++] = (byte)(((right & 0xf00) >> 8) | ((end[indexEnd]) << 1 & 0x70));
                }

                // All four rounds in a pass share one extra byte, so the cursor moves only after
                // all 16 payload bytes are used.
                indexEnd++;
            }

            // The output has as many bytes as the payload; for example, 68 input bytes yield 64
            // decoded bytes.
            return decodeData;
        }

        #endregion


    }
}
