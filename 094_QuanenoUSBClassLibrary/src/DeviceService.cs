/*
 * Keeps a table of writer kinds, each with the device class it is found by, a factory for its
 * object, and a pair of typed events. Once UpdateStatus subscribes to DeviceManager's arrival and
 * removal events, both the writers already attached and later arrivals go through OnDeviceAdded.
 * That method tries each kind matching the arrival's class until one object reports DeviceExist,
 * records it in Attached under the plug and play ID, and raises that kind's Added event.
 * OnDeviceRemoved looks the ID up in Attached, drops the entry, and raises Removed with the same
 * object.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Quaneno.Bin.Core;

namespace Quaneno.USBClassLibrary
{
    /// <summary>
    /// Tells the programs which writers come and go: each writer that arrives gets its device
    /// object, announced through the Added event of its kind; when it is unplugged the same object
    /// is announced through the Removed event, and the listener disposes it.
    /// </summary>
    public static class DeviceService
    {
        /// <summary>
        /// One kind of writer: the device class it is found by, how its object is made, and the
        /// events that announce it.
        /// </summary>
        private sealed class Kind
        {
            /// <summary>
            /// The added and removed callbacks cast their argument to the type the event takes, so
            /// Create must return an object of that type or the cast throws when the event is
            /// raised.
            /// </summary>
            internal Kind(Guid classId, Func<IWritingTimeAction, absDeviceBase> create, Action<absDeviceBase> added, Action<absDeviceBase> removed)
            {
                ClassId = classId;
                Create = create;
                Added = added;
                Removed = removed;
            }

            /// <summary>
            /// OnDeviceAdded compares this with the arrival's ClassID to choose the kinds to try.
            /// </summary>
            internal Guid ClassId { get; }
            /// <summary>
            /// Gets the current writing-time action; several kinds ignore it and call a
            /// parameterless constructor.
            /// </summary>
            internal Func<IWritingTimeAction, absDeviceBase> Create { get; }
            /// <summary>
            /// Raised once, for the object that reported DeviceExist.
            /// </summary>
            internal Action<absDeviceBase> Added { get; }
            /// <summary>
            /// Raised with the object that was stored in Attached at arrival.
            /// </summary>
            internal Action<absDeviceBase> Removed { get; }
        }

        /// <summary>
        /// Kinds that share a device class are tried in this order; the first whose object finds
        /// the arrived writer takes it.
        /// </summary>
        private static readonly Kind[] Kinds =
        {
            new Kind(FDBWriter.CLASS_ID, w => new FDBWriter(), d => FDBWriterAdded?.Invoke((FDBWriter)d), d => FDBWriterRemoved?.Invoke((FDBWriter)d)),
            new Kind(QFDBWriter.CLASS_ID, w => new QFDBWriter(), d => QFDBWriterAdded?.Invoke((QFDBWriter)d), d => QFDBWriterRemoved?.Invoke((QFDBWriter)d)),
            new Kind(NYRomter.CLASS_ID, w => new NYRomter(), d => NYRomterAdded?.Invoke((NYRomter)d), d => NYRomterRemoved?.Invoke((NYRomter)d)),
            new Kind(NY3LRomter.CLASS_ID, w => new NY3LRomter(), d => NY3LRomterAdded?.Invoke((NY3LRomter)d), d => NY3LRomterRemoved?.Invoke((NY3LRomter)d)),
            new Kind(NYRomterC.CLASS_ID, w => new NYRomterC(), d => NYRomterCAdded?.Invoke((NYRomterC)d), d => NYRomterCRemoved?.Invoke((NYRomterC)d)),
            new Kind(OTPWriter.CLASS_ID, w => new OTPWriter(), d => OTPWriterAdded?.Invoke((OTPWriter)d), d => OTPWriterRemoved?.Invoke((OTPWriter)d)),
            new Kind(OTPWriterC.CLASS_ID, w => new OTPWriterC(), d => OTPWriterCAdded?.Invoke((OTPWriterC)d), d => OTPWriterCRemoved?.Invoke((OTPWriterC)d)),
            new Kind(MultiOTPWriter.CLASS_ID, w => new MultiOTPWriter(), d => MultiOTPWriterAdded?.Invoke((MultiOTPWriter)d), d => MultiOTPWriterRemoved?.Invoke((MultiOTPWriter)d)),
            new Kind(NY8OTPWriter.CLASS_ID, w => new NY8OTPWriter(), d => NY8OTPWriterAdded?.Invoke((NY8OTPWriter)d), d => NY8OTPWriterRemoved?.Invoke((NY8OTPWriter)d)),
            new Kind(NY8OTPWriterB.CLASS_ID, w => new NY8OTPWriterB(w), d => NY8OTPWriterBAdded?.Invoke((NY8OTPWriterB)d), d => NY8OTPWriterBRemoved?.Invoke((NY8OTPWriterB)d)),
            new Kind(ICEMan.CLASS_ID, w => new NxProgrammer(w), d => NX1ICEAdded?.Invoke((NxProgrammer)d), d => NX1ICERemoved?.Invoke((NxProgrammer)d)),
            new Kind(SmartWriterA.CLASS_ID, w => new SmartWriterA(w), d => SmartWriterAAdded?.Invoke((SmartWriterA)d), d => SmartWriterARemoved?.Invoke((SmartWriterA)d)),
            new Kind(SmartWriterA_Old.CLASS_ID, w => new SmartWriterA_Old(), d => SmartWriterAOldAdded?.Invoke((SmartWriterA_Old)d), d => SmartWriterAOldRemoved?.Invoke((SmartWriterA_Old)d)),
            new Kind(MCUWriter.CLASS_ID, w => new MCUWriter(w), d => MCUWriterAAdded?.Invoke((MCUWriter)d), d => MCUWriterARemoved?.Invoke((MCUWriter)d)),
            new Kind(QLinkOCDDevice_VerB.CLASS_ID, w => new QLinkOCDDevice_VerB(w), d => QLinkAdded?.Invoke((QLinkOCDDevice)d), d => QLinkRemoved?.Invoke((QLinkOCDDevice)d)),
            new Kind(QLinkOCDDevice_Old.CLASS_ID, w => new QLinkOCDDevice_Old(w), d => QLinkAdded?.Invoke((QLinkOCDDevice)d), d => QLinkRemoved?.Invoke((QLinkOCDDevice)d)),
            new Kind(NYLinkOCDDevice.CLASS_ID, w => new NYLinkOCDDevice(w), d => NYLinkAdded?.Invoke((NYLinkOCDDevice)d), d => NYLinkRemoved?.Invoke((NYLinkOCDDevice)d)),
            new Kind(SmartWriter_MassStorage.CLASS_ID, w => new SmartWriter_MassStorage(w), d => SmartWriterMassStorageAdded?.Invoke((SmartWriter_MassStorage)d), d => SmartWriterMassStorageRemoved?.Invoke((SmartWriter_MassStorage)d)),
            new Kind(MCUWriter_MassStorage.CLASS_ID, w => new MCUWriter_MassStorage(w), d => MCUWriterMassStorageAdded?.Invoke((MCUWriter_MassStorage)d), d => MCUWriterMassStorageRemoved?.Invoke((MCUWriter_MassStorage)d)),
        };

        /// <summary>
        /// The announced writers by the plug and play ID they arrived with.
        /// </summary>
        private static readonly Dictionary<string, Tuple<Kind, absDeviceBase>> Attached = new Dictionary<string, Tuple<Kind, absDeviceBase>>();

        /// <summary>
        /// Replaced on every UpdateStatus call, and only objects created after that call get the
        /// new action; those already announced keep the one they were made with.
        /// </summary>
        private static IWritingTimeAction _writingTimeAction;

        /// <summary>
        /// Set once and never cleared, so repeated UpdateStatus calls add no second handler and no
        /// device is announced twice by a double subscription.
        /// </summary>
        private static bool _following;

        /// <summary>
        /// Raised with a null-conditional invoke; with no subscriber the object is still kept in
        /// Attached and is not disposed.
        /// </summary>
        public static event FDBWriterStatusEventHandler FDBWriterAdded;
        public static event FDBWriterStatusEventHandler FDBWriterRemoved;
        public static event QFDBWriterStatusEventHandler QFDBWriterAdded;
        public static event QFDBWriterStatusEventHandler QFDBWriterRemoved;
        public static event NYRomterStatusEventHandler NYRomterAdded;
        public static event NYRomterStatusEventHandler NYRomterRemoved;
        public static event NY3LRomterStatusEventHandler NY3LRomterAdded;
        public static event NY3LRomterStatusEventHandler NY3LRomterRemoved;
        public static event NYRomterCStatusEventHandler NYRomterCAdded;
        public static event NYRomterCStatusEventHandler NYRomterCRemoved;
        public static event OTPWriterStatusEventHandler OTPWriterAdded;
        public static event OTPWriterStatusEventHandler OTPWriterRemoved;
        public static event OTPWriterCStatusEventHandler OTPWriterCAdded;
        public static event OTPWriterCStatusEventHandler OTPWriterCRemoved;
        public static event MultiOTPWriterStatusEventHandler MultiOTPWriterAdded;
        public static event MultiOTPWriterStatusEventHandler MultiOTPWriterRemoved;
        public static event NY8OTPWriterStatusEventHandler NY8OTPWriterAdded;
        public static event NY8OTPWriterStatusEventHandler NY8OTPWriterRemoved;
        public static event NY8OTPWriterBStatusEventHandler NY8OTPWriterBAdded;
        public static event NY8OTPWriterBStatusEventHandler NY8OTPWriterBRemoved;
        public static event NX1ICEStatusEventHandler NX1ICEAdded;
        public static event NX1ICEStatusEventHandler NX1ICERemoved;
        public static event SmartWriterAStatusEventHandler SmartWriterAAdded;
        public static event SmartWriterAStatusEventHandler SmartWriterARemoved;
        public static event SmartWriterAOldStatusEventHandler SmartWriterAOldAdded;
        public static event SmartWriterAOldStatusEventHandler SmartWriterAOldRemoved;
        public static event MCUWriterStatusEventHandler MCUWriterAAdded;
        public static event MCUWriterStatusEventHandler MCUWriterARemoved;
        /// <summary>
        /// Shared by both QLink kinds, whose objects are made from different classes but are passed
        /// as QLinkOCDDevice.
        /// </summary>
        public static event QLinkStatusEventHandler QLinkAdded;
        public static event QLinkStatusEventHandler QLinkRemoved;
        public static event NYLinkStatusEventHandler NYLinkAdded;
        public static event NYLinkStatusEventHandler NYLinkRemoved;
        public static event SmartWriterMassStorageStatusEventHandler SmartWriterMassStorageAdded;
        public static event SmartWriterMassStorageStatusEventHandler SmartWriterMassStorageRemoved;
        public static event MCUWriterMassStorageStatusEventHandler MCUWriterMassStorageAdded;
        public static event MCUWriterMassStorageStatusEventHandler MCUWriterMassStorageRemoved;

        /// <summary>
        /// The name a device type is shown with.
        /// </summary>
        public static string GetDeviceName(DeviceType type)
        {
            // Reads the description attached to the enum value, then passes that text through
            // MessageFactory.Replace before returning it.
            return MessageFactory.Replace(Quaneno.Util.EnumEx.GetDescription(type));
        }

        /// <summary>
        /// Starts following the writers: the ones attached now are announced, then each arrival
        /// and removal. The writers that count writing times are made with this action; calling
        /// again announces only writers not announced yet.
        /// </summary>
        public static void UpdateStatus(IWritingTimeAction writingTimeAction)
        {
            // Set before subscribing and before the loop below, so the writers announced in this
            // call are made with the new action.
            _writingTimeAction = writingTimeAction;
            if (!_following)
            {
                _following = true;
                DeviceManager.DeviceAdded += OnDeviceAdded;
                // Uses the event name as DeviceManager spells it.
                DeviceManager.DeviceRemved += OnDeviceRemoved;
            }

            var devices = DeviceManager.Devices;
            // With no device table nothing is announced now, but the subscriptions made above
            // stay, so later arrivals are still handled.
            if (devices == null)
            {
                return;
            }
            // Flattens the nested dictionaries into one list first, so the loop walks a fixed set
            // of entries while each announcement runs.
            foreach (var info in devices.Values.SelectMany(list => list.Values).ToList())
            {
                // Goes through the same path as a live arrival, so IDs already in Attached are
                // skipped.
                OnDeviceAdded(info);
            }
        }

        private static void OnDeviceAdded(USBDeviceInfo info)
        {
            // Arrivals with no ID are ignored, and so is an ID already announced, which keeps
            // repeated UpdateStatus calls from raising Added twice.
            if (info?.DeviceID == null || Attached.ContainsKey(info.DeviceID))
            {
                return;
            }
            // Follows the order of Kinds; if, say, two kinds share the arrival's class and the
            // first object reports no device, that object is disposed and the second kind is
            // tried.
            foreach (var kind in Kinds.Where(kind => kind.ClassId == info.ClassID))
            {
                // A fresh object is made for each kind tried, and a rejected one is never reused.
                var device = kind.Create(_writingTimeAction);
                // Only the object's own DeviceExist check decides whether this kind takes the
                // writer.
                if (device.DeviceExist)
                {
                    // Recorded before the event is raised, so even if a listener throws, the entry
                    // stays and the removal is still announced.
                    Attached.Add(info.DeviceID, Tuple.Create(kind, device));
                    kind.Added(device);
                    // Stops at the first kind that accepts, so later kinds with the same class are
                    // never constructed.
                    return;
                }
                // If no kind accepts, nothing is recorded, and a later arrival with the same ID is
                // tried again from the start.
                device.Dispose();
            }
        }

        private static void OnDeviceRemoved(USBDeviceInfo info)
        {
            // Removals for IDs that were never announced, or that have no ID, raise nothing.
            if (info?.DeviceID == null || !Attached.TryGetValue(info.DeviceID, out var entry))
            {
                return;
            }
            // The entry is dropped before the event, so a new arrival with this ID during or after
            // the listener call is announced as a new writer.
            Attached.Remove(info.DeviceID);
            // Raises the event of the kind that accepted the writer, passing the object created at
            // arrival.
            entry.Item1.Removed(entry.Item2);
        }
    }
}
