/*
 * Names infrared channel uses. NOT_SET is 0 and so the default, and RX, TX and RX_TX follow at 1,
 * 2 and 3. A long run of further names takes the next implicit values. The closing members each
 * share the value of RX, TX, RX_TX, OFF or RC5 and compare equal to it.
 */
namespace Quaneno.QCode
{
    /// <summary>
    /// 使用する赤外線通信チャンネル
    /// </summary>
    internal enum IR
    {
        NOT_SET,

        /// <summary>赤外線受信に使用</summary>
        RX,

        /// <summary>赤外線送信に使用</summary>
        TX,

        /// <summary>赤外線受信と送信に使用</summary>
        RX_TX,
        // Names the chip compilers (068-072) and the editor (076) use.
        ALL,
        Armbios4,
        Armbios5,
        BcNp,
        BcNy5,
        Both,
        BuiltIn,
        BuiltIn_EXT,
        CROSS,
        Custom,
        Disable,
        EmitIr,
        FG,
        FSK40KHZ_IR_ON,
        FSK56KHZ_IR_ON,
        HK_3Bit,
        Hybrid,
        input_1200,
        input_2400,
        IO,
        IR,
        Ir_Mit_38K,
        Ir_Nec,
        IR_NONE,
        IR_RX_TX_Independent,
        IRAB,
        IRandUIP,
        IRC,
        IRIgnore,
        IRRemote,
        Leapster,
        nec,
        /// <summary>
        /// None, IR_NONE and Nothing are three separate values, none equal to NOT_SET.
        /// </summary>
        None,
        not_in_use,
        Nothing,
        OFF,
        ON,
        ON_WITH_SPILL_PRT1_TO_PRT0,
        output_1200,
        output_2400,
        PlayOnly,
        QuanenoCustom,
        RC5,
        Round,
        Secondary,
        SecondaryWithCareerC,
        SendReceive,
        serial,
        Transit,
        TXOnly,
        Unused,
        Wide,
        自动,
        IR_RX = RX,
        IR_RX_TX = RX_TX,
        IRRX = RX,
        /// <summary>
        /// Names are case-sensitive, so Off and OFF both exist, with Off holding OFF's value.
        /// </summary>
        Off = OFF,
        rc5 = RC5,
        Receive = RX,
        Rx = RX,
        RxAndTx = RX_TX,
        RxTx = RX_TX,
        Transmit = TX,
        Tx = TX,
        TXRX = RX_TX,
        TxRx = RX_TX,
    }
}
