/*
 * Keeps a log of Otp download records as string values under a per-user registry key, and can
 * clear that log or export it to a file. SetValue builds the key path when needed and stores each
 * record under a timestamp name. GetValue reads all the records back, and DeleteSubKey removes the
 * whole list key. ExportCsvFile joins the records one per line and asks the user for a target
 * file. If that file already exists, its current contents go in front of the new lines: decrypted
 * when CryptoService can decrypt them, and raw otherwise.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows;
using System.Globalization;
using Microsoft.Win32;
using Quaneno.QWriter.Core;
using System.IO;

namespace QWriter
{
    internal class OtpDownloadRegistryService
    {
        private const string QWriterRegistryPath = @"Software\Quaneno\Q-Writer";
        private const string OtpDownloadListSubKey = "OtpDownloadList";
        /// <summary>
        /// Path.Combine joins with a backslash, which gives the nested registry path of the list
        /// key under the Q-Writer key.
        /// </summary>
        private static readonly string QWriterOtpDownloadListRegistryPath = Path.Combine(QWriterRegistryPath, OtpDownloadListSubKey);


        /// <summary>
        /// Creates each level of the key path in turn, so a missing Quaneno or Q-Writer key does
        /// not stop the list key from being made.
        /// </summary>
        private static void CreatSubKey()
        {
            RegistryKey rk = Registry.CurrentUser.OpenSubKey("Software", true);
            // A null key skips creation at that level, and the next level only opens if its path
            // already existed.
            if (rk!=null && !rk.GetSubKeyNames().Contains("Quaneno"))
            {
                rk.CreateSubKey("Quaneno");
            }

            rk = Registry.CurrentUser.OpenSubKey(@"Software\Quaneno", true);
            if (rk != null && !rk.GetSubKeyNames().Contains("Q-Writer"))
            {
                rk.CreateSubKey("Q-Writer");
            }

            rk = Registry.CurrentUser.OpenSubKey(QWriterRegistryPath, true);
            if (rk != null && !rk.GetSubKeyNames().Contains(OtpDownloadListSubKey))
            {
                rk.CreateSubKey(OtpDownloadListSubKey);
            }
        }

        public static bool SetValue(string value)
        {
            CreatSubKey();
            RegistryKey otpDownloadListKey = Registry.CurrentUser.OpenSubKey(QWriterOtpDownloadListRegistryPath, true);
            if (otpDownloadListKey != null)
            {
                // The invariant format info keeps the slashes and colons fixed whatever the user's
                // culture is. Two calls in the same second write to the same name, so the later
                // value replaces the earlier one.
                string name = DateTime.Now.ToString("yyyy/MM/dd HH:mm:ss", DateTimeFormatInfo.InvariantInfo);
                otpDownloadListKey.SetValue(name, value);
                otpDownloadListKey.Close();
                return true;
            }

            // False means the list key still could not be opened after CreatSubKey ran.
            return false;
        }
        
        public static bool DeleteSubKey()
        {
            RegistryKey otpDownloadListKey = Registry.CurrentUser.OpenSubKey(QWriterOtpDownloadListRegistryPath, true);
            // With no list key there is nothing to delete, so false is returned before the parent
            // key is opened.
            if (otpDownloadListKey == null)
            {
                return false;
            }
            RegistryKey rk = Registry.CurrentUser.OpenSubKey(QWriterRegistryPath, true);
            if (rk != null)
            {
                // This removes the list key and every value stored in it, and leaves the Q-Writer
                // key in place.
                rk.DeleteSubKey(OtpDownloadListSubKey);
                rk.Close();
                return true;
            }

            return false;
        }
       
        public static IEnumerable<string> GetValue()
        {
            RegistryKey otpDownloadListKey = Registry.CurrentUser.OpenSubKey(QWriterOtpDownloadListRegistryPath, true);
            var resultList = new List<string>();
            // A missing key gives an empty list rather than null, which ExportCsvFile treats as
            // having no data.
            if (otpDownloadListKey != null)
            {
                foreach (string name in otpDownloadListKey.GetValueNames())
                {
                    object value = otpDownloadListKey.GetValue(name);
                    resultList.Add(value.ToString());
                }
            }

            return resultList;
        }

        public static bool ExportCsvFile()
        {
            StringBuilder message = new StringBuilder();
            var allUploadDataInRegistryWindow = OtpDownloadRegistryService.GetValue();
            foreach (var uploadData in allUploadDataInRegistryWindow)
            {
                message.AppendLine(uploadData);
            }

            // Zero length means there are no records at all. Blank records still add line breaks,
            // so they pass this check.
            if (message.Length == 0)
            {
                MessageBox.Show("No data can be exported.", MessageTable.Product, MessageBoxButton.OK, MessageBoxImage.Hand);
                return false;
            }

            // The records are UTF-8 encoded first so they can be joined byte by byte to whatever
            // the file already holds.
            byte[] byteNewSeqData = System.Text.Encoding.UTF8.GetBytes(message.ToString());
            
            var saveCsvFileDialog = new Microsoft.Win32.SaveFileDialog();
            saveCsvFileDialog.Filter = "CSV Files | *.csv";
            saveCsvFileDialog.RestoreDirectory = true;
            var fileResult = saveCsvFileDialog.ShowDialog();

            if (fileResult == true)
            {
                string fileName = saveCsvFileDialog.FileName;
                try
                {
                    if (!File.Exists(fileName))
                    {
                        // A new file is created empty and closed, and then WriteAllBytes fills it.
                        using (FileStream fs = File.Create(fileName))
                        {
                            fs.Close();
                            return DataEncryptAndWriteFile(fileName, byteNewSeqData);
                        }
                    }
                    else
                    {
                        byte[] byteExitsSeqData;
                        using (var fileReader = new FileStream(fileName, FileMode.OpenOrCreate))
                        {
                            using (MemoryStream memTemp2 = new MemoryStream())
                            {
                                // If the existing file decrypts, its plain content is kept. If
                                // not, both streams are closed first so that ReadAllBytes can open
                                // the file and take its bytes as they are.
                                if (CryptoService.Decrypt(fileReader, memTemp2, null))
                                {
                                    byteExitsSeqData = memTemp2.ToArray();

                                    fileReader.Close();
                                    memTemp2.Close();
                                }
                                else
                                {
                                    fileReader.Close();
                                    memTemp2.Close();
                                    byteExitsSeqData = File.ReadAllBytes(fileName);
                                }
                            }
                        }
                        // Old content comes first and the new records follow, so repeated exports
                        // to one file build up over time.
                        var byteResultSeqData = Combine(byteExitsSeqData, byteNewSeqData);
                        return DataEncryptAndWriteFile(fileName, byteResultSeqData);
                    }
                }
                catch (Exception ex)
                {
                    // Any exception from reading, decrypting or writing is shown to the user and
                    // reported as false instead of being passed on.
                    MessageBox.Show(ex.Message, MessageTable.Product, MessageBoxButton.OK, MessageBoxImage.Warning);
                    return false;
                }
            }

            // Cancelling the save dialog also returns false.
            return false;
        }
        
        private static bool DataEncryptAndWriteFile(string filePath, byte[] data)
        {
            File.WriteAllBytes(filePath, data);
            return true;
        }

        private static byte[] Combine(byte[] first, byte[] second)
        {
            // For example, 3 existing bytes and 2 new ones give a 5-byte array, with the new bytes
            // starting at offset 3.
            byte[] ret = new byte[first.Length + second.Length];
            Buffer.BlockCopy(first, 0, ret, 0, first.Length);
            Buffer.BlockCopy(second, 0, ret, first.Length, second.Length);
            return ret;
        }
    }
}
