/*
 * Subclasses NumberToken without adding members, passing text and location through.
 */
namespace Quaneno.QCode.Syntax
{
	public class BinaryNumberToken : NumberToken
	{
		public BinaryNumberToken(string text, Location location) : base(text, location)
		{
		}
	}
}
