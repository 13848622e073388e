/*
 * Reads and writes RCS files, small XML documents that pair a bin file's name, chip and checksums
 * with rolling-code settings, and checks them against an opened bin file. RcsFileManager.Read
 * turns the XML into an RcsFileInfo, and RcsFileValidate decides whether it fits the bin file.
 * RcsFileInfoToConfig then copies its settings into the writer's rolling-code config. Write
 * produces the element and attribute layout Read expects, with the current value always equal to
 * the start value so a written file passes Read's consistency check. Problems found while
 * validating or reading are shown to the user in message boxes.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using System.Xml.Linq;
using System.Xml;
using Quaneno.Bin.Core;
using Quaneno.Bin.Core.Options;

namespace Quaneno.QWriter.Core
{
	/// <summary>
	/// RCS檔案功能，定義相關操作
	/// ex: 驗證檔案、轉換RCS檔案為Bin檔案上的值
	/// </summary>
	public class RcsFileFunction
	{
		/// <summary>
		/// 驗證相關參數是否一致
		/// </summary>
		public static bool RcsFileValidate(RcsFileInfo rcsInfo, absBinFile binFile)
		{
			// A null info is what Read returns for an unreadable file, so that case is reported
			// here.
			if (rcsInfo == null)
			{
				MessageBox.Show(LanguageMessage.GetMessageString("R0025"), "RCS File", MessageBoxButtons.OK, MessageBoxIcon.Hand);
				return false;
			}

			if (binFile.IsNy8_16bitSeries)
			{
				//判斷Mode是否允許使用RCS
				bool isInvalidMode = 
					rcsInfo.NY8RollingCodeConfig.RollingCodeMode == RollingCodeMode.None || 
					rcsInfo.NY8RollingCodeConfig.CustomRollingCodeSetting.InstructionType == InstructionType.Clr;
				if (isInvalidMode)
				{
					MessageBox.Show(LanguageMessage.GetMessageString("R0026"), "RCS File", MessageBoxButtons.OK, MessageBoxIcon.Error);
					return false;
				}
			}

			// Both checksums are compared ignoring case, so "AB12" and "ab12" match.
			string fileChecksum = binFile.GetOption<string>(OptionItem.PIMFileChecksumValueHex).Value;
			string codeChecksum = binFile.Checksum;

			bool isFileChecksum = string.Compare(fileChecksum, rcsInfo.BinFileInfo.FileChecksum, StringComparison.OrdinalIgnoreCase) == 0;
			bool isCodeChecksum = string.Compare(codeChecksum, rcsInfo.BinFileInfo.CodeChecksum, StringComparison.OrdinalIgnoreCase) == 0;

			// The returned result is the code checksum match.
			return isCodeChecksum;
		}

		/// <summary>
		/// 反序列化 RCS File轉換Config
		/// </summary>
		public static ConfigRollingCode RcsFileInfoToConfig(RcsFileInfo rcsFileInfo, ConfigRollingCode config)
		{
			// Writes into the passed config in place and returns it; the caller's Enable change
			// made after this copy is the one that stays.
			ConfigRollingCode c = rcsFileInfo.NY8RollingCodeConfig;
			config.Enable = c.Enable;
			config.RollingCodeMode = c.RollingCodeMode;
			config.RepeatRollingCode = c.RepeatRollingCode;

			#region Custom
			// Negative addresses are dropped, e.g. 16, -1, 32 becomes 16, 32.
			List<int> lstAddressData = new List<int>();
			foreach (int i in c.CustomRollingCodeSetting.AddressData)
				if (i >= 0)
					lstAddressData.Add(i);
			config.CustomRollingCodeSetting.InstructionType = c.CustomRollingCodeSetting.InstructionType;
			config.CustomRollingCodeSetting.AddressData = lstAddressData;
			#endregion

			#region InsertValue
			config.InsertValue.StartValue = c.InsertValue.StartValue;
			config.InsertValue.EndValue = c.InsertValue.EndValue;
			// The current value restarts at the start value, whatever the source held.
			config.InsertValue.CurrentValue = c.InsertValue.StartValue;
			config.InsertValue.StepValue = c.InsertValue.StepValue;
			#endregion

			return config;
		}
	}

	/// <summary>
	/// Read Rcs檔案資訊
	/// </summary>
	public class RcsFileManager
	{
		/// <summary>
		/// Files with a higher Version are rejected, and Write always stamps this value.
		/// </summary>
		private const int SupportVersion = 1;

		/// <summary>
		/// 從檔案路徑讀取Rcs檔案
		/// </summary>
		public static RcsFileInfo Read(string filePath)
		{
			// 檔案不存在
			if (!File.Exists(filePath))
				throw new Exception("File is not exist.");

			// 讀取XML資料
			try
			{
				// The missing-file check above runs outside the try, so it throws to the caller.
				// Every later failure, such as a missing element or attribute or a bad number,
				// returns null instead. The reader detects the encoding from a byte order mark.
				using (var sr = new StreamReader(filePath, true))
				{
					XElement root = XDocument.Load(sr).Element("RcsFileInfo");
					if (root == null)
						throw new Exception("RcsFileInfo Element is not exist.");

					// A missing or non-numeric Version throws and so yields null.
					int version = Convert.ToInt32(root.Attribute("Version").Value);

					// 版本比原本支援的版本新
					if (version > SupportVersion)
						throw new Exception("The version of this RCS file is newer then it, it can't support it.");
					#region BinFile Information
					XElement binFileXMLElement = root.Element("BinFile");
					if (binFileXMLElement == null)
						throw new Exception("BinFile Element is not exist.");

					string filename = binFileXMLElement.Attribute("FileName").Value;
					string family = binFileXMLElement.Attribute("Chip").Value;
					string codeChecksum = binFileXMLElement.Attribute("CodeChecksum").Value;
					string fileChecksum = binFileXMLElement.Attribute("FileChecksum").Value;

					// Client is optional and stays an empty string when absent.
					var clientElement = binFileXMLElement.Attribute("Client");

					var client = string.Empty;
					if (clientElement != null)
					{
						client = clientElement.Value;
					}
                    #endregion
                    var binFileInfo = new BinFileInfo(filename, family, codeChecksum, fileChecksum, client);
                    #region RollingCodeSetting
                    // Each Custom child below must carry a numeric Address attribute, otherwise
                    // the whole read yields null.
                    XElement rollingCodeXMLElement = root.Element("RollingCodeSetting");
                    if (rollingCodeXMLElement == null)
						throw new Exception("RollingCodeSetting Element is not exist.");

					// Mode
					XAttribute modeAttribute = rollingCodeXMLElement.Attribute("Mode");
					// A missing or unparsable Mode becomes None; Enum.TryParse also accepts a
					// numeric string.
					RollingCodeMode mode = RollingCodeMode.None;
					if (modeAttribute != null && !Enum.TryParse(modeAttribute.Value, out mode))
						mode = RollingCodeMode.None;

					// InstructionType
					XAttribute insAttribute = rollingCodeXMLElement.Attribute("InstructionType");
					InstructionType ins = default(InstructionType);
					if (insAttribute != null && !Enum.TryParse(insAttribute.Value, out ins))
						ins = default(InstructionType);

					// Repeat
					XAttribute repeatAttribute = rollingCodeXMLElement.Attribute("Repeat");
					// Repeat defaults to true when absent, but an unparsable value becomes false,
					// because Boolean.TryParse sets its output to false on failure.
					bool repeat = true;
					if (repeatAttribute != null)
						Boolean.TryParse(repeatAttribute.Value, out repeat);

					// Custom Address
					List<int> address = rollingCodeXMLElement.Elements("Custom")
						.Select(custom => custom.Attribute("Address"))
						.Select(addressElement => Convert.ToInt32(addressElement.Value))
						.ToList();

                    #endregion

                    #region InsertValue
                    XElement insertXMLElement = root.Element("InsertValue");
					if (insertXMLElement == null)
						throw new Exception("InsertValue Element is not exist.");

                    // A missing value element leaves 0, while negative or non-numeric text throws
                    // and yields null.
                    UInt64 startvalue = 0;
                    UInt64 endvalue = 0;
                    UInt64 currentvalue = 0;
                    UInt64 stepvalue = 0;

                    var startelement = insertXMLElement.Element("StartValue");
                    if (startelement != null)
                    {
                        startvalue = Convert.ToUInt64(startelement.Value);
                    }

                    var endelement = insertXMLElement.Element("EndValue");
                    if (endelement != null)
                    {
                        endvalue = Convert.ToUInt64(endelement.Value);
                    }

                    var currentelement = insertXMLElement.Element("CurrentValue");
                    if (currentelement != null)
                    {
                        currentvalue = Convert.ToUInt64(currentelement.Value);
                    }

					var stepelement = insertXMLElement.Element("StepValue");
					if (stepelement != null)
					{
						stepvalue = Convert.ToUInt64(stepelement.Value);
					}

                    // A file whose current value has moved away from its start value, e.g. start
                    // 100 and current 105, is reported and returned with Valid false and an empty
                    // config.
                    if (startvalue != currentvalue)
                    {
                        System.Windows.MessageBox.Show(LanguageMessage.GetMessageString("R0024"), "Rolling Code", System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Error);
                        return new RcsFileInfo(binFileInfo, new ConfigRollingCode(), false);
                    }

                    // CurrentValue is taken from the start value, which the check above has just
                    // shown equals the stored current value.
                    ConfigRollingCode cfg = new ConfigRollingCode
					{
						RollingCodeMode = mode,
						RepeatRollingCode = repeat,
						CustomRollingCodeSetting = { InstructionType = ins, AddressData = address },
						InsertValue = { StartValue = startvalue, EndValue = endvalue, CurrentValue = startvalue, StepValue = stepvalue }
					};
					#endregion

					return new RcsFileInfo(binFileInfo, cfg, true);
				}
			}
			catch (Exception)
			{
				return null;
			}
		}

		/// <summary>
		/// 寫入RCS檔案
		/// </summary>
		public static void Write(string filePath, RcsFileInfo rcsFileInfo)
		{
			// Unlike Read, this method lets every error, including a failed file write, reach the
			// caller.
			if (rcsFileInfo == null)
				throw new Exception("RcsFileInfo is null");

			XElement info = new XElement("RcsFileInfo");
			info.SetAttributeValue("Version", SupportVersion);

			#region BinFile
			var binFile = new XElement("BinFile");
			binFile.SetAttributeValue("FileName", rcsFileInfo.BinFileInfo.FileName);
			binFile.SetAttributeValue("Chip", rcsFileInfo.BinFileInfo.Family);
			binFile.SetAttributeValue("CodeChecksum", rcsFileInfo.BinFileInfo.CodeChecksum);
			binFile.SetAttributeValue("FileChecksum", rcsFileInfo.BinFileInfo.FileChecksum);
			binFile.SetAttributeValue("Client", rcsFileInfo.BinFileInfo.Client);
			info.Add(binFile);
			#endregion

			#region Rolling Code
			var configRo = new XElement("RollingCodeSetting");
			// Enum values are written by name, which Read's Enum.TryParse parses back.
			configRo.SetAttributeValue("Mode", rcsFileInfo.NY8RollingCodeConfig.RollingCodeMode);
			configRo.SetAttributeValue("InstructionType", rcsFileInfo.NY8RollingCodeConfig.CustomRollingCodeSetting.InstructionType);
			configRo.SetAttributeValue("Repeat", rcsFileInfo.NY8RollingCodeConfig.RepeatRollingCode);
			foreach (int data in rcsFileInfo.NY8RollingCodeConfig.CustomRollingCodeSetting.AddressData)
			{
				var setting = new XElement("Custom");
				setting.SetAttributeValue("Address", data);
				configRo.Add(setting);
			}
			info.Add(configRo);
			#endregion

			#region Insert Value
			var insert = new XElement("InsertValue");
			var myInsert = rcsFileInfo.NY8RollingCodeConfig.InsertValue;

			var insertStart = new XElement("StartValue");
			insertStart.Value = myInsert.StartValue.ToString();
			insert.Add(insertStart);

			var insertEnd = new XElement("EndValue");
			insertEnd.Value = myInsert.EndValue.ToString();
			insert.Add(insertEnd);

			var insertCurrent = new XElement("CurrentValue");
			// The start value is written as the current value, so the file passes Read's
			// start-equals-current check.
			insertCurrent.Value = myInsert.StartValue.ToString();
			insert.Add(insertCurrent);

			var insertStep = new XElement("StepValue");
			insertStep.Value = myInsert.StepValue.ToString();
			insert.Add(insertStep);

			info.Add(insert);
			#endregion

			// 輸出成檔案
			using (var writer = new XmlTextWriter(filePath, new UTF8Encoding(false)))
			{
				// Output is indented UTF-8 without a byte order mark.
				writer.Formatting = Formatting.Indented;
				new XDocument(new object[] { info }).Save(writer);
			}
		}
	}
}
