/*
 * Two wakeup choices, PA0 (0) and ALL (1), both without text.
 */
namespace Quaneno.QCode
{
	enum TouchKeyWakup
	{
		PA0,
		ALL,
	}
}
