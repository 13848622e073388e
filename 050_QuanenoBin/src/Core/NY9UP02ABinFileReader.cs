/*
 * Reads NY9UP02A bin files by extending NY9UP08ABinFileReader with a QRemote chunk. QRemoteSetting
 * converts that chunk into the NY9UP02AViewBinFile, and SpecialOptionSetting later copies its
 * debounce, scan setup, protocol, frequency and modified code data into the view's options and
 * IRProtocolSections. QRemoteSetting must therefore have filled QRemoteBinFileInfo before
 * SpecialOptionSetting reads it. SpecialOptionSetting does not call base, so the NY9UP08A pin pass
 * and its WDT and OscillatorClock defaults are not applied for this chip.
 */
using Quaneno.Bin.Core;
using Quaneno.Bin.Core.Options;
using Quaneno.Bin.Map;
using Quaneno.Configure.Core;
using Quaneno.Core;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Quaneno.Bin.Core
{
    internal class NY9UP02ABinFileReader : NY9UP08ABinFileReader
    {
        /// <summary>
        /// One exception instance is created per reader and thrown whenever the view bin file is
        /// not an NY9UP02AViewBinFile.
        /// </summary>
        private readonly FormatException ErrorMessageException = new FormatException("not a Quaneno NY9UP02A bin file format.");

        public NY9UP02ABinFileReader(string fileName) : base(fileName) { }

        public NY9UP02ABinFileReader(Stream stream, bool releaseStream) : base(stream, releaseStream) { }

        protected override IBinFile GetBinFile
        {
            get { return new NY9UP02AViewBinFile(this); }
        }

        protected override void QRemoteSetting(BinaryReader reader, RiffChunk infoChunk)
        {
            // Base handling runs before the QRemote info is converted into the view bin file.
            base.QRemoteSetting(reader, infoChunk);

            GetObject<NY9UP02AViewBinFile>(BinFile)?.Convert
            (
                new QuanenoRiffQRemoteBinFileInfo(BinaryReader, infoChunk)
            );
        }

        protected override void NyasmOptionSetting(BinaryReader reader, RiffChunk infoChunk)
        {
            GetObject<NY9UP02AViewBinFile>(BinFile)?.Convert
            (
                new QuanenoRiffNY9UP02ABinFileInfo(BinaryReader, infoChunk)
            );
        }

        protected override void SpecialOptionSetting()
        {
            NYASMOptionSetting();

            BaseViewBinFile.Option.Add(OptionItem.Voltage, VoltageType.V30);
            BaseViewBinFile.Option.Add(OptionItem.Oscillator, OscillatorType.INT);

            // Pins whose IrTxCurrent option exists and is Disabled get PinIOMode set to IrTx. Pins
            // without that option, or whose value is not a Pin, are left as they are.
            foreach (var item in BaseViewBinFile.Pins)
            {
                if (item.Value is Pin pin &&
                    item.Value.TryGetOption(OptionItem.IrTxCurrent, out Option<SwitchType> option) &&
                    option.Value == SwitchType.Disabled)
                {
                    pin.Option.Add(OptionItem.PinIOMode, PinIoModeType.IrTx, 1, BaseViewBinFile.Chip.ChipSeries);
                }
            }

            // Every later step reads QRemoteBinFileInfo, so a failed lookup stops option setting
            // with a FormatException instead of a null dereference.
            if (!(GetObject<NY9UP02AViewBinFile>(BinFile) is NY9UP02AViewBinFile xNY9UP02AViewBinFile))
            {
                throw ErrorMessageException;
            }

            BaseViewBinFile.Option.Add(OptionItem.Debounce, xNY9UP02AViewBinFile.QRemoteBinFileInfo.DebounceTime, 0, BinFile.Chip.ChipSeries);
            BaseViewBinFile.Option.Add(OptionItem.ScanSetupTime, xNY9UP02AViewBinFile.QRemoteBinFileInfo.ScanSetupTime, 0, BinFile.Chip.ChipSeries);

            // Section lists grow on demand. For a protocol at key 3 with only one section present,
            // three new default sections are appended so that index 3 exists before it is
            // assigned.
            foreach (KeyValuePair<byte, IRSelectedCode> item in xNY9UP02AViewBinFile.QRemoteBinFileInfo.SectionProtocol)
            {
                while (item.Key >= xNY9UP02AViewBinFile.IRProtocolSections.Count)
                {
                    xNY9UP02AViewBinFile.IRProtocolSections.Add(new IRProtocolSection(BinFile.Chip.ChipSeries));
                }

                if (xNY9UP02AViewBinFile.IRProtocolSections.Count > item.Key)
                {
                    xNY9UP02AViewBinFile.IRProtocolSections[item.Key].IRProtocol = item.Value;
                }
            }

            // Frequencies pad the section list the same way, so a frequency can create a section
            // that has no protocol assigned.
            foreach (var item in xNY9UP02AViewBinFile.QRemoteBinFileInfo.IrFrequency)
            {
                while (item.Key >= xNY9UP02AViewBinFile.IRProtocolSections.Count)
                {
                    xNY9UP02AViewBinFile.IRProtocolSections.Add(new IRProtocolSection(BinFile.Chip.ChipSeries));
                }

                if (xNY9UP02AViewBinFile.IRProtocolSections.Count > item.Key)
                {
                    xNY9UP02AViewBinFile.IRProtocolSections[item.Key].IrFrequency = item.Value;
                }
            }

            // Each section's CustomCode is rebuilt as an array sized by the largest entry key plus
            // one. Keys 0 and 3 give a four-element array whose slots 1 and 2 stay zero, and an
            // empty entry set gives a one-element zero array.
            foreach (var customCodes in xNY9UP02AViewBinFile.QRemoteBinFileInfo.ModifyCustomCode)
            {
                while (customCodes.Key >= xNY9UP02AViewBinFile.IRProtocolSections.Count)
                {
                    xNY9UP02AViewBinFile.IRProtocolSections.Add(new IRProtocolSection(BinFile.Chip.ChipSeries));
                }

                if (xNY9UP02AViewBinFile.IRProtocolSections.Count > customCodes.Key)
                {
                    int key = 0;

                    foreach (var item in customCodes.Value)
                    {
                        if (item.Key > key)
                        {
                            key = item.Key;
                        }
                    }

                    xNY9UP02AViewBinFile.IRProtocolSections[customCodes.Key].CustomCode = new ushort[key + 1];

                    foreach (var item in customCodes.Value)
                    {
                        xNY9UP02AViewBinFile.IRProtocolSections[customCodes.Key].CustomCode[item.Key] = item.Value;
                    }
                }
            }

            // KeyDataCode is rebuilt the same way as CustomCode, replacing any array the section
            // held and leaving unlisted slots at zero.
            foreach (var keyDataCodes in xNY9UP02AViewBinFile.QRemoteBinFileInfo.ModifyKeyDataCode)
            {
                while (keyDataCodes.Key >= xNY9UP02AViewBinFile.IRProtocolSections.Count)
                {
                    xNY9UP02AViewBinFile.IRProtocolSections.Add(new IRProtocolSection(BinFile.Chip.ChipSeries));
                }

                int key = 0;
                
                foreach (var item in keyDataCodes.Value)
                {
                    if (item.Key > key)
                    {
                        key = item.Key;
                    }
                }

                xNY9UP02AViewBinFile.IRProtocolSections[keyDataCodes.Key].KeyDataCode = new byte[key + 1];

                foreach (var item in keyDataCodes.Value)
                {
                    xNY9UP02AViewBinFile.IRProtocolSections[keyDataCodes.Key].KeyDataCode[item.Key] = item.Value;
                }
            }
        }

        protected override BaseOptionRegister OptionRegister => new Map_NY9UP02A_OptionRegister();

        /// <summary>
        /// Register maps are created anew on each access.
        /// </summary>
        protected override Dictionary<PinType, BaseOptionRegister> PinsOptionRegister => new Map_NY9PU02A_PinsOptionRegister();
    }
}
