/*
 * Groups USB device records by device class GUID, with each class holding its own dictionary of
 * USBDeviceInfo keyed by string. The constructor seeds one empty inner dictionary per listed
 * device type, so callers can index any of these class ids at once without a missing-key error.
 */
using System;
using System.Collections.Generic;

namespace Quaneno.USBClassLibrary
{
	/// <summary>
	/// The outer key is a class GUID, and each value is a separate inner dictionary, so records
	/// under one class never share storage with another.
	/// </summary>
	class SolsaTiaiceCollection: Dictionary<Guid, Dictionary<string, USBDeviceInfo>>
	{
		public SolsaTiaiceCollection(): base()
		{
			// Indexer assignment is used rather than Add, so if two types share a GUID, the later
			// line replaces the earlier empty dictionary instead of throwing.
			this[ICEDevice.CLASS_ID]=new Dictionary<string, USBDeviceInfo>();
			this[ICEDevice2.CLASS_ID]=new Dictionary<string, USBDeviceInfo>();
			this[NY8ICEDevice_VerA.CLASS_ID]=new Dictionary<string, USBDeviceInfo>();
			this[NY8ICEDevice_VerB.CLASS_ID]=new Dictionary<string, USBDeviceInfo>();
			this[Ny9UbIceDevice.DeviceId]=new Dictionary<string, USBDeviceInfo>();
			this[ICEMan.CLASS_ID]=new Dictionary<string, USBDeviceInfo>();
			this[NY8LICEDevice_VerB.CLASS_ID]=new Dictionary<string, USBDeviceInfo>();
			this[NY8LICEDevice_VerA.CLASS_ID]=new Dictionary<string, USBDeviceInfo>();
			this[QLinkOCDDevice_VerB.CLASS_ID]=new Dictionary<string, USBDeviceInfo>();
			this[QLinkOCDDevice_Old.CLASS_ID]=new Dictionary<string, USBDeviceInfo>();
			this[NYLinkOCDDevice.CLASS_ID]=new Dictionary<string, USBDeviceInfo>();
			this[FDBWriter.CLASS_ID]=new Dictionary<string, USBDeviceInfo>();
			this[QFDBWriter.CLASS_ID]=new Dictionary<string, USBDeviceInfo>();
			this[MultiOTPWriter.CLASS_ID]=new Dictionary<string, USBDeviceInfo>();
			this[MultiOTPWriter_HallMark.CLASS_ID]=new Dictionary<string, USBDeviceInfo>();
			this[NY3LRomter.CLASS_ID] = new Dictionary<string, USBDeviceInfo>();
			this[OTPWriter.CLASS_ID]=new Dictionary<string, USBDeviceInfo>();
			this[OTPWriterC.CLASS_ID]=new Dictionary<string, USBDeviceInfo>();
			this[NYRomter.CLASS_ID] = new Dictionary<string, USBDeviceInfo>();
            this[NY8OTPWriter.CLASS_ID] = new Dictionary<string, USBDeviceInfo>();
			this[NY8OTPWriterB.CLASS_ID] = new Dictionary<string, USBDeviceInfo>();
			this[SmartWriterA.CLASS_ID] = new Dictionary<string, USBDeviceInfo>();
			this[SmartWriterA_Old.CLASS_ID] = new Dictionary<string, USBDeviceInfo>();
            this[NYRomterC.CLASS_ID] = new Dictionary<string, USBDeviceInfo>();
			this[MCUWriter.CLASS_ID] = new Dictionary<string, USBDeviceInfo>();
			this[SmartWriter_Recovery.CLASS_ID] = new Dictionary<string, USBDeviceInfo>();
			this[SmartWriter_MassStorage.CLASS_ID] = new Dictionary<string, USBDeviceInfo>();
			// Ids not seeded here are absent, so reading them by indexer throws
			// KeyNotFoundException.
			this[MCUWriter_MassStorage.CLASS_ID] = new Dictionary<string, USBDeviceInfo>();
		}
	}
}
