/*
 * Serial control modes. UNKNOWN is -1 and AUTO is 0, and every later member without an explicit
 * value counts up from the one before it. Only some members carry QcText.
 */
using Quaneno.QCode.Compiler.Util;

namespace Quaneno.QCode
{
	enum SerialControlMode
	{
		/// <summary>
		/// Because UNKNOWN is -1 rather than 0, default(SerialControlMode) is AUTO.
		/// </summary>
		UNKNOWN = -1,

		[QcText ("auto")]
		AUTO = 0,

		[QcText ("spi_like")]
		SPI_LIKE,

		[QcText ("ny3")]
		NY3,

		[QcText ("ir_trigger")]
		IR_TRIGGER,
		// Names the chip compilers (068-072) and the editor (076) use.
		Advanced,
		/// <summary>
		/// Numbering continues implicitly: IR_TRIGGER is 3, so Advanced is 4, AutoBaudRate is 5,
		/// and so on. Inserting a member here shifts every later value.
		/// </summary>
		AutoBaudRate,
		BitBang,
		CMD_Rx,
		COMP_MODE,
		Complement,
		CustomerSocket,
		DirectTwoPins,
		DISABLE,
		DoubleLine,
		Enable,
		Full,
		Host,
		I2C,
		IndependentSerialControl,
		IntByte,
		INTERRUPT,
		IR,
		IrAndLvCodeInRx,
		Irda,
		IRTX,
		ManualBaudRate,
		Master,
		MFI,
		MICRONBASIC,
		None,
		NOT_SET,
		ONEIO,
		PLUS_MODE,
		QCI,
		Receive,
		ReceiveMaster,
		RxOnly,
		RxtxTx2mod,
		SC2,
		SERIAL_AND_INT,
		SERIAL_DATA_READY,
		SERIAL_INPUT,
		SERIAL_OR_INT,
		SERIAL_OUTPUT,
		Simple,
		Slave,
		SPI,
		Spi1,
		spiSlave,
		ST,
		TwoPinsWithClock,
		UART,
		/// <summary>
		/// These aliases share the values of AUTO, IR, IR_TRIGGER and SPI_LIKE, and where marked
		/// they repeat the same texts.
		/// </summary>
		[QcText ("auto")] Auto = AUTO,
		Ir = IR,
		[QcText ("ir_trigger")] IR_Trigger = IR_TRIGGER,
		[QcText ("ir_trigger")] IrTrigger = IR_TRIGGER,
		[QcText ("spi_like")] SpiLike = SPI_LIKE,
		[QcText ("spi_like")] SPILike_Mode = SPI_LIKE,
	}
}
