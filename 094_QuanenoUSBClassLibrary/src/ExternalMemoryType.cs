using System.ComponentModel;

namespace Quaneno.USBClassLibrary 
{
	/// <summary>
	/// Description strings give the display names of external memory kinds.
	/// </summary>
	public enum ExternalMemoryType
	{
		[Description("SPI Flash")]
		SPIFlash = 0,
		[Description("EEPROM")]
		EEPROM = 1
	}
}
