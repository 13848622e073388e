/*
 * Gives one process at a time ownership of a device type by pairing a named system mutex with a
 * text file in the temp folder that records who holds it and why. TryLock makes a non-blocking
 * attempt: on success it writes the owner and the occupation reason, and on failure it reads them
 * back so NYDeviceLockResult can build a message. Release deletes the file and releases the mutex,
 * and it must run on the thread that acquired it, since a Mutex is owned by a thread.
 */
using System;
using System.IO;
using System.Text.RegularExpressions;
using System.Threading;
using Quaneno.Util;

namespace Quaneno.USBClassLibrary
{
    public class NYDevice_Lock : IDisposable
    {
        private readonly string _info_file;
        private readonly string _owner_name;
        private bool _locked;
        private bool _supportLock;
        private DeviceType _type;

        public NYDevice_Lock(DeviceType type, string owner_name)
        {
            _type = type;
            _owner_name = owner_name;

            string InnerMutex_string = string.Empty;
            string infoFileString = string.Empty;

            // Mutex and file names come from the device type: a few types have fixed names, and
            // the rest are built from the type's description. If building them throws, locking is
            // marked unsupported and TryLock refuses.
            try
            {
                _supportLock = true;
                switch (type)
                {
                    case DeviceType.ICE_Man:
                        InnerMutex_string = "quaneno.nx_programmer_lock";
                        infoFileString = @"Quaneno.NX_Programmer_LockInfo.txt";
                        break;
                    case DeviceType.NY_ICE:
                        InnerMutex_string = "quaneno.emulator_a_lock";
                        infoFileString = @"Quaneno.Emulator_A_LockInfo.txt";
                        break;
                    case DeviceType.NY_ICE2:
                        InnerMutex_string = "quaneno.emulator_b_lock";
                        infoFileString = @"Quaneno.Emulator_B_LockInfo.txt";
                        break;
                    case DeviceType.NY8_ICE:
                        InnerMutex_string = "quaneno.ny8_ice_lock";
                        infoFileString = @"Quaneno.NY8_ICE_LockInfo.txt";
                        break;
                    case DeviceType.MCU_Writer:
                        InnerMutex_string = "quaneno.mcu_writer_lock";
                        infoFileString = @"Quaneno.MCU_Writer_LockInfo.txt";
                        break;
                    default:
                        InnerMutex_string = string.Format("quaneno.{0}_lock", EnumEx.GetDescription(type));
                        infoFileString = string.Format(@"Quaneno.{0}_LockInfo.txt", EnumEx.GetDescription(type));
                        break;
                }
            }
            catch
            {
                _supportLock = false;
            }


            InnerMutex = new Mutex(false,InnerMutex_string);
            _info_file = Path.Combine(Path.GetTempPath(), infoFileString);
        }

        public Mutex InnerMutex { get; }
        public bool IsLocked { get { return _locked; } }

        #region Implementation of IDisposable

        /// <summary>
        /// Only closes the mutex handle; it neither deletes the info file nor releases ownership,
        /// which Release does.
        /// </summary>
        public void Dispose()
        {
            InnerMutex.Dispose();
        }

        #endregion

        /// <summary>
        /// Only clears the flag unless this instance holds the lock. The file is removed before the
        /// mutex is released, and a failed delete is ignored.
        /// </summary>
        public void Release()
        {
            if (_locked)
            {
                if (File.Exists(_info_file))
                {
                    try
                    {
                        File.Delete(_info_file);
                    }
                    catch { }
                }
                InnerMutex.ReleaseMutex();
            }
            _locked = false;
        }

        public NYDeviceLockResult TryLock(OCCUPIED occupied)
        {
            if (!_supportLock)
            {
                return new NYDeviceLockResult(_type,_supportLock) { Success = false };
            }
                
            NYDeviceLockResult ret = new NYDeviceLockResult(_type, _supportLock);

            try
            {
                // A zero timeout makes the attempt return at once instead of waiting for the
                // current holder.
                ret.Success = InnerMutex.WaitOne(0);
            }
            catch (AbandonedMutexException)
            {
                // An abandoned mutex, left by a holder that ended without releasing it, still
                // passes ownership to this thread, so it counts as acquired.
                ret.Success = true;
            }

            if (ret.Success)
            {
                _locked = true;
                // The occupation reason is stored as its enum name, which Message later parses
                // back as a MessageCode.
                File.WriteAllText(_info_file, string.Format("lock by:{0}\noccupied:{1}", _owner_name,occupied));
            }
            else
            {
                ReadInfoFile(ret);
            }
            return ret;
        }

        private void ReadInfoFile(NYDeviceLockResult r)
        {
            try
            {
                // Multiline anchors let each pattern match at the start of its own line. If the
                // file is missing or unreadable, the result keeps its defaults.
                string content = File.ReadAllText(_info_file);
                Match m = Regex.Match(content, @"^lock by:(.+)", RegexOptions.Multiline);
                if (m.Success)
                    r.OwnerName = m.Groups[1].Value;
                m = Regex.Match(content, @"^occupied:(.+)", RegexOptions.Multiline);
                if (m.Success)
                    r.Occupied = m.Groups[1].Value;
            }
            catch (Exception)
            {
             
            }
        }
    }

    public class NYDeviceLockResult
    {
        private DeviceType _type;
        private bool _supportLock;
       
        /// <summary>
        /// Defaults to the download reason so that a message can still be built when the info file
        /// could not be read.
        /// </summary>
        internal string Occupied { get; set; } = OCCUPIED.OCCUPIED_BY_DOWNLOAD.ToString();

        public NYDeviceLockResult(DeviceType type, bool supportLock)
        {
            _type = type;
            _supportLock = supportLock;
        }

        public string Message
        {
            get
            {
                try
                {
                    if (Success)
                        return string.Empty;

                    if (!_supportLock)
                        return MessageFactory.GetMessage(MessageCode.DEVICE_NOT_SUPPORT_LOCK, EnumEx.GetDescription(_type));

                    MessageCode ret;
                    // Uses the stored reason when it names a MessageCode and otherwise falls back
                    // to OCCUPIED_BY_DOWNLOAD; the owner name is null if the file gave none.
                    return MessageFactory.GetMessage(Enum.TryParse<MessageCode>(Occupied, out ret) ? 
                                ret : MessageCode.OCCUPIED_BY_DOWNLOAD, EnumEx.GetDescription(_type), OwnerName);
                }
                catch
                {
                    return MessageFactory.GetMessage(MessageCode.OCCUPIED_BY_DOWNLOAD, EnumEx.GetDescription(_type), OwnerName);
                }
            }
        }

        public string OwnerName { get; set; }

        public bool Success { get; set; }
    }
}
