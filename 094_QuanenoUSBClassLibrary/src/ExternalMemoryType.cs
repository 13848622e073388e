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
		EEPROM = 1,
		/// <summary>
		/// The SPI flash programmed over all its areas, as the Smart_Writer does.
		/// </summary>
		AllAreaProgram = 2,

		// Names the tools use: each restates a member above and shares its value.
		FLASH = SPIFlash,
		SpiFlash = SPIFlash,
		Serial_Flash = SPIFlash,
		SPI = SPIFlash,
		Spi = SPIFlash,
		I2C = EEPROM,
		EepromSpi = EEPROM
	}
}
