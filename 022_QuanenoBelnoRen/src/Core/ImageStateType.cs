/*
 * Four image states: general, disabled, focused and pressed.
 */
namespace Quaneno.BelnoRen.Core
{
	internal enum ImageStateType
	{
		General,
		Disable,
		Focus,
		Press
	}
}
