namespace NxpWriter.Domain
{
	internal static class PacketParser
	{
		private const byte AICE_FAIL = 2;

		/// <summary>
		/// A reply is a status byte optionally followed by a 4-byte length and the data. When the
		/// length exceeds the bytes received, it returns false but still outputs that length.
		/// </summary>
		public static bool Parse(Packet inPacket, out int size)
		{
			int packetSize = inPacket.Size();

			if (packetSize <= 0)
			{
				size = 0;
				return false;
			}

			inPacket.ResetRead();

			if (inPacket.Read1Byte() == AICE_FAIL)
			{
				size = 0;
				return false;
			}

			// When packet size was less than 5, there must be no customer data
			if (packetSize >= 5)
			{
				size = (int)inPacket.Read4Byte(true);
				if (packetSize < 5 + size)
				{
					return false;
				}

				return true;
			}

			size = 0;
			return true;
		}
	}
}
