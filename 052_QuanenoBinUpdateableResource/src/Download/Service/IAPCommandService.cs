/*
 * Builds the byte frames sent to a device over a serial port and parses the device's fixed-length
 * status replies. An outgoing command is either a bare two-letter ASCII code or an ASCII tag
 * followed by a byte-wise complement of that tag, which GetCommnadInfoData builds. The write frame
 * adds a length prefix and an additive checksum, and SpiltUpdateData cuts a large payload into
 * chunks for it. Each status reader gets its reply through ReadStatusByteArray, which polls the
 * port, trims the reply and checks its "NY" header. The reader then tests its own byte positions.
 * User-facing text comes from a localized table that the constructor loads.
 */
using System;
using System.Collections.Generic;
using System.IO.Ports;
using System.Linq;
using System.Text;
using System.Threading;
using Quaneno.Bin.UpdateableResource.Download.Data;
using Quaneno.Bin.UpdateableResource.Download.Result;
using Quaneno.Bin.UpdateableResource.Enum;
using Quaneno.Bin.UpdateableResource.Service;

namespace Quaneno.Bin.UpdateableResource.Download.Service
{
    internal class IAPCommandService
    {
        /// <summary>
        /// Localized messages keyed by ids such as IAPDownloadM0009. A key that is missing makes
        /// the indexer throw KeyNotFoundException, even inside the catch blocks below.
        /// </summary>
        private Dictionary<string, string> MessageResource { get; set; }


        public IAPCommandService()
        {
            // The language comes from the current culture of the thread that constructs the
            // service, so the messages are fixed once the service is built.
            var currentLanguage = LocalizationService.ConvertLanguage(Thread.CurrentThread.CurrentCulture.Name);

            MessageResource =
                new LocalizationService().GetLocalizationDictionary(currentLanguage, "IAPDownloadMessage");

            // Throwing here makes construction fail, so no later lookup can run against a null
            // table.
            if (MessageResource == null)
            {
                throw new Exception("Message Resource is null!");
            }
        }


        /// <summary>
        /// Spilt UpdateData For Write IC Command
        /// </summary>
        public List<List<byte>> SpiltUpdateData(List<byte> totalData, int byteMaxSize)
        {
            int totalDataSize = (int)totalData.Count;
            // The chunk count is a ceiling division. For 1000 bytes with byteMaxSize 256, 1000 /
            // 256 = 3 full chunks, plus 1 for the remainder, which gives 4. A byteMaxSize of 0
            // throws DivideByZeroException, and an empty list yields no chunks.
            int commandDataCount = totalDataSize / byteMaxSize;
            commandDataCount += ((totalDataSize % byteMaxSize) == 0) ? 0 : 1;

            List<List<byte>> commandUpdateData = new List<List<byte>>();

            for (int i = 0; i < commandDataCount; i++)
            {
                int startIndex = i * byteMaxSize;
                int startLastIndex = startIndex + byteMaxSize;
                int dataSize = byteMaxSize;

                // Only the final chunk can run past the end. When the total is an exact multiple,
                // its end equals totalDataSize, this test fails and the chunk stays full size. In
                // the 1000/256 example, the last chunk starts at 768 and takes 1000 % 256 = 232
                // bytes.
                if (startLastIndex > totalDataSize)
                {
                    dataSize = totalDataSize % byteMaxSize;
                }

                var rangeData = totalData.GetRange(startIndex, dataSize).ToList();
                commandUpdateData.Add(rangeData);
            }

            return commandUpdateData;
        }

        /// <summary>
        /// Allow Serial Port Setting Test
        /// </summary>
        public bool SerialPortTest(Action<string> message, SerialPortSetting setting)
        {
            try
            {
                var portName = setting.PortName;
                var baudRate = setting.BaudRate;
                var parity = setting.Parity;
                var dataBits = setting.DataBits;
                var stopBits = setting.StopBits;

                // The test only opens the port with these settings and closes it again through
                // using, and nothing is sent. Any exception from building or opening the port
                // lands in the catch.
                using (SerialPort serialPort = new SerialPort(portName, baudRate, parity, dataBits, stopBits))
                {
                    serialPort.Open();
                }

                return true;
            }
            catch (Exception ex)
            {
                var testMsg = ex.Message;
                // The caller receives only the localized M0009 text, not the exception's own
                // message.
                message.Invoke(MessageResource["IAPDownloadM0009"].ToString());
                return false;
            }
        }

        /// <summary>
        /// Get Reset ,NY Command Result Success
        /// </summary>
        public ReadICStatusResult GetModeStatus(SerialPort serialPort, byte mode)
        {
            // A null port gives a null result rather than an Error result, so callers need their
            // own null check.
            if (serialPort == null)
            {
                return null;
            }

            // The mode query is the two ASCII bytes "ST", sent with no complement tag.
            // ReadModeStatus then checks the 6-byte reply against the expected mode.
            var readInformation = GetASCIIStringToByteArray("ST");

            serialPort.Write(readInformation, 0, readInformation.Length);

            var result = ReadModeStatus(serialPort, mode);
            return result;
        }

        public List<byte> UpdateDataCommnadData(List<byte> updateData)
        {
            try
            {
                if (updateData == null)
                {
                    return null;
                }

                // Convert.ToInt16 throws OverflowException for more than 32767 bytes, and the
                // catch turns that into a null return. The count is written as 2 bytes in the
                // host's BitConverter byte order.
                var updateDataCount = Convert.ToInt16(updateData.Count);
                var dataCount = BitConverter.GetBytes(updateDataCount);

                List<byte> buffer = new List<byte>();

                buffer.AddRange(dataCount);
                buffer.AddRange(updateData);

                // The checksum adds up the length bytes and the payload, but not the NYIAPWR tag,
                // into a uint that is sent as 4 bytes. Example on a little-endian host: the
                // payload 0x10, 0x20 gives length bytes 02 00, a sum of 2 + 0x10 + 0x20 = 0x32 and
                // a checksum of 32 00 00 00.
                uint sum = 0;

                foreach (var d in buffer)
                {
                    sum += d;
                }

                var checkSum = BitConverter.GetBytes(sum);

                var infoData = GetCommnadInfoData("NYIAPWR");

                // Frame order is the tag (7 ASCII bytes plus 7 complement bytes), then the length,
                // the payload and the checksum. The 2-byte payload above makes a 22-byte frame.
                List<byte> writeICBuffer = new List<byte>();

                writeICBuffer.AddRange(infoData);
                writeICBuffer.AddRange(buffer);
                writeICBuffer.AddRange(checkSum);

                return writeICBuffer;
            }
            catch (Exception ex)
            {
                var exceStr = ex.Message;
                return null;
            }
        }

        public List<byte> IapDownloadCommandData()
        {
            // A plain two-byte ASCII code with no complement tag.
            return GetASCIIStringToByteArray("DL").ToList();
        }

        public List<byte> InformationCommandData(UpdateSectionMode modeType, MemoryType memoryType,
            SectionType sectionType,
            int index, int length, int spiltSize)
        {
            try
            {
                // The layout after the 14-byte NYIAPFV tag is: memory source, update mode, section
                // type, a 2-byte index, a 4-byte length and a 1-byte split-size code, 24 bytes in
                // all.
                var buffer = GetCommnadInfoData("NYIAPFV");

                // Both flags are binary: SPIFlash and Single give 1, and every other enum value
                // gives 0.
                var memorySourceByte = (memoryType == MemoryType.SPIFlash) ? (byte)1 : (byte)0;

                var updateModeByte = (modeType == UpdateSectionMode.Single) ? (byte)1 : (byte)0;

                // Only the low 8 bits of the section type are kept.
                var sectionTypeByte = ((int)sectionType) & 0xff;

                // Convert.ToUInt16 throws OverflowException for a negative index or one above
                // 65535, and the catch then makes the method return null.
                var dataIndex = Convert.ToUInt16(index);

                var information_index = BitConverter.GetBytes(dataIndex);

                // length is an int, so it takes 4 bytes, unlike the 2-byte index.
                var infoLength = BitConverter.GetBytes(length);

                var infoSpiltSizeType = GetSpiltSizeTypeData(spiltSize);

                List<byte> data = new List<byte>();
                data.AddRange(buffer);
                data.Add(memorySourceByte);
                data.Add(updateModeByte);
                data.Add((byte)sectionTypeByte);
                data.AddRange(information_index);
                data.AddRange(infoLength);
                data.Add(infoSpiltSizeType);

                return data;
            }
            catch (Exception ex)
            {
                var errorMsg = ex.Message;
                return null;
            }
        }

        public List<byte> DemoModeCommandData()
        {
            // A 14-byte tag frame: NYIAPDM followed by its complement.
            return GetCommnadInfoData("NYIAPDM");
        }

        public byte[] GetDemoCommandData(int cmdType)
        {
            // cmdType 1 to 6 picks a two-letter code, and ReadDemoCommandStatus later expects that
            // same number echoed in reply byte 4. Any other value returns null.
            switch (cmdType)
            {
                case 1:
                    return GetASCIIStringToByteArray("DP");
                case 2:
                    return GetASCIIStringToByteArray("DV");
                case 3:
                    return GetASCIIStringToByteArray("DN");
                case 4:
                    return GetASCIIStringToByteArray("DU");
                case 5:
                    return GetASCIIStringToByteArray("DR");
                case 6:
                    return GetASCIIStringToByteArray("DS");
                default:
                    return null;
            }
        }

        private List<byte> GetCommnadInfoData(string info)
        {
            var infoByte = GetASCIIStringToByteArray(info);

            // Each tag byte gets its bitwise complement, so 'N' (0x4E) pairs with 0xB1 and a
            // 7-letter tag becomes 14 bytes. All the complement bytes follow all the tag bytes;
            // the two sets are not interleaved.
            byte[] checkSumByte = infoByte.Select(i => (byte)~i).ToArray();

            List<byte> commandData = new List<byte>();
            commandData.AddRange(infoByte);
            commandData.AddRange(checkSumByte);

            return commandData;
        }

        private ReadICStatusResult ReadModeStatus(SerialPort serialPort, byte mode)
        {
            // The result starts as Error so that any early exit reports failure.
            ReadICStatusResult result = new ReadICStatusResult
            {
                ResultType = ResultType.Error,
            };

            // A mode reply is 6 bytes long, and byte 4 must equal 8 for the programming step to
            // count as finished.
            int resultReplyCountValue = 6;
            int progamOverOK = 8;

            try
            {
                var message = string.Empty;

                // The lambda copies the failure text from ReadStatusByteArray into message, which
                // becomes the result message when no valid reply arrives.
                var statusByte = ReadStatusByteArray((m) => message = m, serialPort, resultReplyCountValue);

                if (statusByte == null)
                {
                    result.ResultType = ResultType.Error;
                    result.Message = message;
                    return result;
                }

                // Byte layout: bytes 0-1 are "NY" (already checked by ReadStatusByteArray), byte 2
                // is the result flag (1 means OK), byte 3 is the echoed mode, byte 4 is the
                // program-over value and byte 5 is the status code for StatusMessage. All three
                // checks must pass for Success.
                bool resultCompareOK = statusByte[2] == 1;
                bool updateModeOK = statusByte[3] == mode;
                bool programOverByteOK = statusByte[4] == progamOverOK;

                bool g_p_prog_ok =
                    resultCompareOK &&
                    updateModeOK &&
                    programOverByteOK;

                result.ResultType = g_p_prog_ok
                    ? ResultType.Success
                    : ResultType.Error;

                result.Message = StatusMessage(statusByte[5]);
                // IsCommandFail follows only byte 4. A reply with the wrong mode can therefore be
                // Error while IsCommandFail stays false.
                result.IsCommandFail = !programOverByteOK;

                return result;
            }
            catch (TimeoutException ex)
            {
                // Unlike the other readers, this one turns a TimeoutException into an M0011 result
                // instead of rethrowing it.
                result.ResultType = ResultType.Error;
                result.Message = string.Format(MessageResource["IAPDownloadM0011"].ToString(), ex.Message);
                return result;
            }
            catch (Exception ex)
            {
                var exceStr = ex.Message;

                result.ResultType = ResultType.Error;
                // Any other exception becomes an M0010 result, with the exception text passed as
                // the format argument.
                result.Message = string.Format(MessageResource["IAPDownloadM0010"].ToString(), ex.Message);
                return result;
            }
        }

        public ReadICStatusResult ReadDemoCommandStatus(SerialPort serialPort, int cmdType)
        {
            ReadICStatusResult result = new ReadICStatusResult
            {
                ResultType = ResultType.Error,
            };

            // Demo replies are 6 bytes long. Byte 2 must be 1, byte 4 must echo cmdType and byte 5
            // is the status code.
            int resultReplyCountValue = 6;

            try
            {
                var message = string.Empty;

                var statusByte = ReadStatusByteArray((m) => message = m, serialPort, resultReplyCountValue);

                if (statusByte == null)
                {
                    result.ResultType = ResultType.Error;
                    result.Message = message;
                    return result;
                }

                bool resultCompareOK = statusByte[2] == 1;
                bool programByteOK = statusByte[4] == (byte)cmdType;

                bool isSuccess =
                    resultCompareOK &&
                    programByteOK;

                result.ResultType = isSuccess
                    ? ResultType.Success
                    : ResultType.Error;

                result.Message = StatusMessage(statusByte[5]);
                // IsCommandFail follows only the echo check on byte 4.
                result.IsCommandFail = !programByteOK;

                return result;
            }
            catch (TimeoutException)
            {
                // A TimeoutException goes back to the caller unchanged, while any other exception
                // becomes an M0010 result.
                throw;
            }
            catch (Exception ex)
            {
                var exceStr = ex.Message;

                result.ResultType = ResultType.Error;
                result.Message = string.Format(MessageResource["IAPDownloadM0010"].ToString(), ex.Message);
                return result;
            }
        }

        public ReadICStatusResult ReadIapCommandStatus(SerialPort serialPort, int cmdType)
        {
            ReadICStatusResult result = new ReadICStatusResult
            {
                ResultType = ResultType.Error,
            };

            // IAP replies are 7 bytes long. Byte 2 echoes cmdType, byte 3 is the result flag and
            // byte 6 is the status code.
            int resultReplyCountValue = 7;

            try
            {
                var message = string.Empty;

                var statusByte = ReadStatusByteArray((m) => message = m, serialPort, resultReplyCountValue);

                if (statusByte == null)
                {
                    result.ResultType = ResultType.Error;
                    result.Message = message;
                    return result;
                }

                bool checkSumByteOK = statusByte[2] == cmdType;
                bool resultCompareOK = statusByte[3] == 1;

                var length = statusByte[5];

                // Success depends only on byte 3. A mismatched echo in byte 2 sets IsCommandFail
                // but does not by itself make the result Error.
                result.ResultType = statusByte[3] == 1
                    ? ResultType.Success
                    : ResultType.Error;

                result.Message = StatusMessage(statusByte[6]);
                result.IsCommandFail = !checkSumByteOK;

                return result;
            }
            catch (TimeoutException)
            {
                throw;
            }
            catch (Exception ex)
            {
                var exceStr = ex.Message;

                result.ResultType = ResultType.Error;
                result.Message = string.Format(MessageResource["IAPDownloadM0010"].ToString(), ex.Message);
                return result;
            }
        }

        public ReadICStatusResult ReadChangeDemoModeCommandStatus(SerialPort serialPort)
        {
            ReadICStatusResult result = new ReadICStatusResult
            {
                ResultType = ResultType.Error,
            };

            // This reply is also 7 bytes long, but only byte 2 is tested, and it must equal 3.
            int resultReplyCountValue = 7;
            int resultType = 3;

            try
            {
                var message = string.Empty;

                var statusByte = ReadStatusByteArray((m) => message = m, serialPort, resultReplyCountValue);

                if (statusByte == null)
                {
                    result.ResultType = ResultType.Error;
                    result.Message = message;
                    return result;
                }

                bool checkSumByteOK = statusByte[2] == resultType;

                bool keyIn = checkSumByteOK;

                result.ResultType = keyIn
                    ? ResultType.Success
                    : ResultType.Error;

                // No status byte is decoded here, so Message stays null whenever a reply is
                // parsed.
                result.IsCommandFail = !checkSumByteOK;

                return result;
            }
            catch (TimeoutException)
            {
                throw;
            }
            catch (Exception ex)
            {
                var exceStr = ex.Message;

                result.ResultType = ResultType.Error;
                result.Message = string.Format(MessageResource["IAPDownloadM0010"].ToString(), ex.Message);
                return result;
            }
        }

        /// <summary>
        /// Polls up to 5 times with 20 ms sleeps, about 100 ms in total, until byteLength bytes are
        /// buffered. Returns null and reports a message if no data arrives, the reply is still
        /// short when the wait runs out, or the header is bad.
        /// </summary>
        private byte[] ReadStatusByteArray(Action<string> message, SerialPort serialPort, int byteLength)
        {
            int resultReplyCountValue = byteLength;

            bool isReading = true;

            byte[] readStatusByte = null;

            // With wait at 3, the loop sleeps while currentCount is 0 through 3. The port is
            // therefore checked five times with four 20 ms sleeps between checks, about 80 ms,
            // before the wait counts as run out.
            int wait = 3;

            int currentCount = 0;

            bool isTimeOut = false;

            bool isCheckError = false;

            long timeOutLength = 0;

            while (isReading)
            {
                bool isTimerOut = currentCount > wait;

                int bytesToRead = serialPort.BytesToRead;

                // The loop keeps waiting while the reply is short and time remains. As soon as
                // enough bytes are buffered, it goes straight to reading.
                if (bytesToRead < resultReplyCountValue && !isTimerOut)
                {
                    currentCount++;
                    Thread.Sleep(20);
                }
                else if (isTimerOut && bytesToRead <= 0)
                {
                    // The wait ran out with nothing buffered. The method leaves with
                    // readStatusByte null and neither flag set, which reports M0014.
                    isReading = false;
                    continue;
                }
                else
                {
                    readStatusByte = new byte[bytesToRead];
                    // Everything buffered is read, so the bytes leave the port even when the reply
                    // is rejected afterwards.
                    serialPort.Read(readStatusByte, 0, readStatusByte.Length);

                    // A short reply that is read after the wait has run out is discarded. Its
                    // byte count is reported in the message.
                    if (isTimerOut && bytesToRead < resultReplyCountValue)
                    {
                        isReading = false;
                        isTimeOut = true;
                        timeOutLength = bytesToRead;
                        readStatusByte = null;
                        continue;
                    }

                    // Extra bytes count as older leftovers, and only the last byteLength bytes are
                    // kept: with 9 buffered bytes and byteLength 6, bytes 3 to 8 survive. Any
                    // array returned from here has exactly byteLength bytes, which is what lets
                    // the callers index fixed positions.
                    if (bytesToRead > resultReplyCountValue)
                    {
                        int startIndex = bytesToRead - resultReplyCountValue;
                        byte[] byteBufer = new byte[resultReplyCountValue];
                        Array.Copy(readStatusByte, startIndex, byteBufer, 0, resultReplyCountValue);
                        readStatusByte = byteBufer;
                    }

                    // The reply must start with ASCII "NY". Otherwise it is dropped and M0013 is
                    // reported.
                    var compareByte = GetASCIIStringToByteArray("NY");

                    if (readStatusByte[0] != compareByte[0] ||
                        readStatusByte[1] != compareByte[1])
                    {
                        isCheckError = true;
                        readStatusByte = null;
                    }

                    isReading = false;
                }
            }

            // The failure message is chosen in this order: a bad header gives M0013, a short reply
            // gives M0012 with its byte count, and otherwise nothing arrived, which gives M0014.
            if (readStatusByte == null)
            {
                if (isCheckError)
                {
                    message.Invoke(MessageResource["IAPDownloadM0013"].ToString());
                }
                else if (isTimeOut)
                {
                    message.Invoke(string.Format(MessageResource["IAPDownloadM0012"].ToString(), timeOutLength));
                }
                else
                {
                    message.Invoke(MessageResource["IAPDownloadM0014"].ToString());
                }
            }

            return readStatusByte;
        }

        private byte[] GetASCIIStringToByteArray(string info)
        {
            return Encoding.ASCII.GetBytes(info);
        }

        private string StatusMessage(byte data)
        {
            var result = string.Empty;

            // Codes 1 to 10 map to fixed English text that is not localized. Any other byte,
            // including 0, yields an empty string.
            switch (data)
            {
                case 0x01:
                    result = "Timer Out Fail!";
                    break;
                case 0x02:
                    result = "Command Fail!";
                    break;
                case 0x03:
                    result = "Check Sum Fail!";
                    break;
                case 0x04:
                    result = "Erase Fail!";
                    break;
                case 0x05:
                    result = "Write Fail!";
                    break;
                case 0x06:
                    result = "Verify Fail!";
                    break;
                case 0x07:
                    result = "Information.";
                    break;
                case 0x08:
                    result = "Address illegal";
                    break;
                case 0x09:
                    result = "UDR no support!";
                    break;
                case 0x0A:
                    result = "Over Size!";
                    break;
                default:
                    result = string.Empty;
                    break;
            }

            return result;
        }

        private byte GetSpiltSizeTypeData(int spiltSize)
        {
            // Only 64, 128 and 256 get the codes 3, 2 and 1. Any other size falls to 0 with no
            // error.
            switch (spiltSize)
            {
                case 64:
                    return 3;
                case 128:
                    return 2;
                case 256:
                    return 1;
                default:
                    return 0;
            }
        }
    }
}
