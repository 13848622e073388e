/*
 * Defines two writer device classes on FdbBase that differ only in class GUID, device type,
 * display name and embedded firmware image. Each passes its GUID and auto-update flag to the base
 * constructor. UpdateFirmware downloads the embedded image only when the reported FirmwareVersion
 * is below CURRENT_FIRMWARE, while ManualUpdateFirmware always downloads it.
 */
using Quaneno.USBClassLibrary.Util;
using System;
using Quaneno.Core;
using Quaneno.USBClassLibrary.Core;
using Quaneno.Bin.Core;
using Quaneno.USBClassLibrary.Progress;
using Quaneno.Bin.Core.Options;
using Quaneno.Util;
using Quaneno.USBClassLibrary.Properties;

namespace Quaneno.USBClassLibrary
{
	public class FDBWriter : FdbBase
	{
		public static int CURRENT_FIRMWARE => 542;
		public static ulong CURRENT_DRIVER => 281474976710659;
		public static Guid CLASS_ID { get; } = new Guid(0x20622E39, 0xED92, 0x11DB, 0x97, 0x07, 0x00, 0xE0, 0x81, 0x61, 0x16, 0x5F);
		public override string DeviceName { get; } = EnumEx.GetDescription(DeviceType.FDB_WRITER);
		public override DeviceType Type => DeviceType.FDB_WRITER;

		public FDBWriter(bool autoUpdateFirmware = true) : base(CLASS_ID, autoUpdateFirmware)
		{

		}

		public override bool UpdateFirmware(bool isShowUI = true)
		{
			// With FirmwareVersion 540 the image is downloaded and its result returned; with 542
			// or higher the method returns true without any device traffic.
			return FirmwareVersion >= CURRENT_FIRMWARE ? true : DownloadFirmware(Properties.Resources.fdb_writer_firmware, isShowUI);
		}

		public override bool ManualUpdateFirmware(bool isShowUI = true)
		{
			return DownloadFirmware(Properties.Resources.fdb_writer_firmware, isShowUI);
		}
	}

	public class QFDBWriter : FdbBase
	{
		public static int CURRENT_FIRMWARE => 542;
		public static ulong CURRENT_DRIVER => 281474976710659;
		public static Guid CLASS_ID { get; } = new Guid(0x5581945E, 0x1A72, 0x46E3, 0xB0, 0xFA, 0xD7, 0x37, 0xB0, 0x92, 0x74, 0xA3);
		public override string DeviceName { get; } = EnumEx.GetDescription(DeviceType.QFDB_WRITER);
		public override DeviceType Type => DeviceType.QFDB_WRITER;

		public QFDBWriter(bool autoUpdateFirmware = true) : base(CLASS_ID, autoUpdateFirmware)
		{

		}

		public override bool UpdateFirmware(bool isShowUI = true)
		{
			// Uses the same 542 threshold as FDBWriter, but with the qfdb writer image.
			return FirmwareVersion >= CURRENT_FIRMWARE ? true : DownloadFirmware(Properties.Resources.qfdb_writer_firmware, isShowUI);
		}

		public override bool ManualUpdateFirmware(bool isShowUI = true)
		{
			return DownloadFirmware(Properties.Resources.qfdb_writer_firmware, isShowUI);
		}
	}
}
