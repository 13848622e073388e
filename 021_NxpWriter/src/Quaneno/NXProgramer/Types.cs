/*
 * Enumerations whose numeric values go directly into request bytes: AIceApi and CustomCmdIdx as
 * leading command bytes, TargetType as a 4-byte header field, FrameForm into control-word bits
 * from 21, and BypassMode ORed into the bypass pass code.
 */
namespace Quaneno.NXProgramer
{
	internal enum IceCmd : byte
	{
		ENTER_BYPASS = 0x00,
		EXIT_BYPASS = 0x01,
		PROGRAM_SPI = 0x02,
		PROGRAM_OTP = 0x03,
		ENTER_SPIFI = 0x04,
		EXIT_SPIFI = 0x05,
		RESET_EV = 0x06,
		FIRMWARE_CTRL = 0xE1,
		FIRMWARE_READ = 0xE2,
		FIRMWARE_WRITE = 0xE3
	}

	internal enum CustomCmdIdx : byte
	{
		WRITE_MISC = 4,
		READ_MISC = 5,
	}

	internal enum TargetType : byte
	{
		ICE = 1,
		ICE_SPI = 2,
		EV_SPI = 3,
		EV_OTP = 4,
	}

	internal enum FrameForm : byte
	{
		OP = 1,
		OP_1ADDRESS = 2,
		OP_2ADDRESS = 3,
		OP_3ADDRESS = 4,
		OP_4ADDRESS = 5,
		NOOP_3ADDRESS = 6,
		NOOP_4ADDRESS = 7,
	}

	internal enum AIceApi : byte
	{
		AICE_OPEN = 0,
		AICE_CLOSE = 1,
		AICE_RESET = 2,
	}

	public enum BypassMode : byte
	{
		MCP0 = 0,
		MCP1 = 1,
		SPI_18V = 3,
		OTP = 6,
		SPI_30V = 7,
	}

	/// <summary>
	/// Chooses FrameForm.OP_3ADDRESS or OP_4ADDRESS when addressed commands are built.
	/// </summary>
	public enum AddressMode
	{
		Address3B = 0,
		Address4B = 1,
	}
}
