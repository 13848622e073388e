/*
 * Reads CVR voice-recognition model files with a zip model reader and turns them into CvrModel
 * entries or packed output bytes. ReadDefaultCvr reads each path with adaptation off and records
 * unreadable ones in a message dictionary. ConvertCvrModel builds models from those results,
 * reading the file again only when no result is passed. GetCvrFileBinary reads the file again,
 * takes the reader's packed bytes and appends a RIFF info chunk whose body is encrypted, returning
 * the bytes together with that chunk info. GetCvrFileBinary and GetCvrData report every failure as
 * a null return.
 */
using Quaneno.Bin.Core;
using Quaneno.Bin.Core.Options;
using Quaneno.Core;
using Quaneno.Gui.UpdateableResource.Enum;
using Quaneno.Gui.UpdateableResource.Model;
using Quaneno.QFile;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;

namespace Quaneno.Gui.UpdateableResource.Service
{
    internal class CvrService
    {
        /// <summary>
        /// Each successful result is stored with Item1 false, which ConvertCvrModel later reads as
        /// the adapt flag. Unreadable files get the UDRUiM0010 message. A duplicate path throws on
        /// Add in whichever dictionary receives it.
        /// </summary>
        public Dictionary<string, Tuple<bool,ICyberonZipModelReadResult>> ReadDefaultCvr(ref Dictionary<string, string> messageDictionary, List<string> filePaths)
        {
            LanguageType languageType = WpfLanguageService.ConvertLanguage(System.Threading.Thread.CurrentThread.CurrentCulture.Name);
            var resourceDictionary = new WpfLanguageService().GetResourceDictionary(languageType, "/Quaneno.Gui.UpdateableResource;component/Language", "NYUDRUIMessage");
            Dictionary<string, Tuple<bool, ICyberonZipModelReadResult>> dictionary = new Dictionary<string, Tuple<bool, ICyberonZipModelReadResult>>();
            foreach (var filePath in filePaths)
            {
                var result = ReadCvrFile(filePath, false);
                if (!result.Success)
                {
                    string unSUPPORTEDCYBERMessage = string.Format(resourceDictionary["UDRUiM0010"].ToString(), filePath);
                    messageDictionary.Add(filePath, unSUPPORTEDCYBERMessage);
                    continue;
                }
                var item = new Tuple<bool, ICyberonZipModelReadResult>(false, result);
                dictionary.Add(filePath,item);
            }

            return dictionary;
        }


        /// <summary>
        /// adapt is passed as the reader's third argument, and the second argument is always null.
        /// </summary>
        public ICyberonZipModelReadResult ReadCvrFile(string filePath, bool adapt)
        {
            CyberonZipModelReader reader = new CyberonZipModelReader();
            ICyberonZipModelReadResult result = reader.Read(filePath, null, adapt);

            return result;
        }

        /// <summary>
        /// Output is the reader's packed bytes followed by the info buffer minus its first 8 bytes.
        /// Within that buffer, everything from offset 16 on is encrypted. For example, 1000 pack
        /// bytes and a 40-byte info buffer give 1032 bytes: the pack, then 8 plain bytes, then 24
        /// encrypted bytes.
        /// </summary>
        public Tuple<List<byte>, QuanenoRiffCyberonVoiceRecognitionInfo> GetCvrFileBinary(string filePath,bool adapt)
        {
            List<byte> writeBinary = null;
            try
            {
                var result = ReadCvrFile(filePath, adapt);
                if (!result.Success)
                {
                    return null;
                }
                CyberonZipModelReader reader = new CyberonZipModelReader();
                byte[] bytes = reader.GetPackBinary(result);

                if (bytes is null)
                {
                    return null;
                }

                QuanenoRiffCyberonVoiceRecognitionInfo info = null;
                using (var ms = new MemoryStream())
                {
                    RiffFileWriter riffFileWriter = new RiffFileWriter(ms);

                    // These 8 placeholder bytes fill the start of the buffer, which the final copy
                    // leaves out.
                    riffFileWriter.Write(new byte[8], 0, 8);

                    info = GetCvrChunkInfo(result, adapt);
                    riffFileWriter.WriteChunkBy(info.GetChunkId(), info);

                    riffFileWriter.Close();

                    var infoWriteBinary = ms.ToArray();

                    // The first 16 bytes stay plain and the rest is encrypted in place, then
                    // copied back. A buffer shorter than 16 bytes gives a negative length, which
                    // throws and is caught below as null.
                    var infoWriteBinaryWithoutHeader = new byte[infoWriteBinary.Length - 16];
                    Buffer.BlockCopy(infoWriteBinary, 16, infoWriteBinaryWithoutHeader, 0, infoWriteBinaryWithoutHeader.Length);
                    Cryptor.Encrypt(infoWriteBinaryWithoutHeader, null);
                    Buffer.BlockCopy(infoWriteBinaryWithoutHeader, 0, infoWriteBinary, 16, infoWriteBinaryWithoutHeader.Length);

                    // The size is the pack length plus the info buffer length, minus the 8
                    // placeholder bytes.
                    var writeBytes = new byte[bytes.Length + infoWriteBinary.Length - 8];
                    Buffer.BlockCopy(bytes, 0, writeBytes, 0, bytes.Length);
                    Buffer.BlockCopy(infoWriteBinary, 8, writeBytes, bytes.Length, infoWriteBinary.Length - 8);

                    writeBinary = writeBytes.ToList();
                }


                return new Tuple<List<byte>, QuanenoRiffCyberonVoiceRecognitionInfo>(writeBinary, info);
            }
            catch(Exception ex)
            {
                return null;
            }

        }

        /// <summary>
        /// The checksum keeps only its low 24 bits as six uppercase hex digits; for example,
        /// 0x12ABCDEF gives "ABCDEF". RAM saving is always Off, and adapt maps to On or Off.
        /// </summary>
        private QuanenoRiffCyberonVoiceRecognitionInfo GetCvrChunkInfo(ICyberonZipModelReadResult result, bool adapt)
        {
            var info = new QuanenoRiffCyberonVoiceRecognitionInfo
            {
                CyberonVoiceRecognitionFileChecksum = string.Format("{0:X6}", result.FileChecksum & 0xffffff),
                CyberonVoiceRecognitionFileUser = result.UserName,
                CyberonVoiceRecognitionFileRAMSaving = SwitchType.Off,
                CyberonVoiceRecognitionFileAdapt = adapt ? SwitchType.On : SwitchType.Off
            };
            return info;
        }


        /// <summary>
        /// Results that fail to convert are skipped, so the list can be shorter than the
        /// dictionary. Order follows the dictionary's enumeration.
        /// </summary>
        public List<CvrModel> ConvertCvrModel(Dictionary<string, Tuple<bool, ICyberonZipModelReadResult>> cvrResults)
        {
            List<CvrModel> result = new List<CvrModel>();
            foreach (var cvrResult in cvrResults)
            {
                var path = cvrResult.Key;
                var adapt = cvrResult.Value.Item1;
                var readResult = cvrResult.Value.Item2;

                var cvr = ConvertCvrModel(path,adapt, readResult);
                if (cvr is null)
                {
                    continue;
                }
                result.Add(cvr);
            }
            return result;
        }
        /// <summary>
        /// When cvrResult is supplied, adapt does not affect reading. IsVrAdapt is forced false
        /// whenever the file has no adapt data, whatever adapt says.
        /// </summary>
        public CvrModel ConvertCvrModel(string filePath, bool adapt, ICyberonZipModelReadResult cvrResult = null)
        {
            var path = filePath;
            var result = cvrResult ?? ReadCvrFile(filePath, adapt);
            if (!result.Success)
            {
                return null;
            }
            var isSupportAdapt = result.HasAdaptData;
            return new CvrModel
            {
                FilePath = path,
                IsSupportVrAdapt = isSupportAdapt,
                IsVrAdapt = isSupportAdapt == false ? false : adapt,
                Exists = true,
            };
        }

        /// <summary>
        /// Returns only the packed model bytes, without the info chunk. A read failure or any
        /// exception gives null.
        /// </summary>
        public byte[] GetCvrData(string filePath, bool isVrAdapt)
        {
            try
            {
                CyberonZipModelReader reader = new CyberonZipModelReader();
                ICyberonZipModelReadResult result = reader.Read(filePath, null, isVrAdapt);

                if (!result.Success)
                {
                    return null;
                }
                return reader.GetPackBinary(result);
            }
            catch(Exception ex)
            {
                var message = ex.Message;
                return null;
            }
        }

    }
}
