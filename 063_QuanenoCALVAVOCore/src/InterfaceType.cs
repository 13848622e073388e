/*
 * Connection interfaces, whose Description attributes serve as fallback display text.
 */
namespace Quaneno.CALVAVO.Core
{
	public enum InterfaceType
	{
		[System.ComponentModel.Description("UART")]
		UART = 0,
		[System.ComponentModel.Description("Bluetooth")]
		Bluetooth = 1
	}
}
