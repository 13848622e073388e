/*
 * Helpers that read and move a StreamReader's logical position, taking into account the characters
 * it has already buffered ahead of the underlying stream.
 */
namespace Quaneno.Signal.Core
{
    using System;
    using System.IO;
	using System.Reflection;

    internal static class ExtensionMethods
    {
		internal static int GetPosition(this StreamReader streamReader)
		{
			BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.GetField | BindingFlags.DeclaredOnly;

			int charPos = (int)streamReader.GetType().InvokeMember("charPos", flags, null, streamReader, null);
			int charLen = (int)streamReader.GetType().InvokeMember("charLen", flags, null, streamReader, null);

			// The base stream sits past the buffered block, so buffered length is subtracted and
			// consumed count added: position 1024, charLen 1024, charPos 10 gives 10.
			return (Int32)streamReader.BaseStream.Position - charLen + charPos;
		}

		internal static void SetPosition(StreamReader streamReader, long position)
		{
			streamReader.BaseStream.Seek(position, SeekOrigin.Begin);
			// Dropping buffered characters makes the next read start at the new offset.
			streamReader.DiscardBufferedData();
		}
    }
}
