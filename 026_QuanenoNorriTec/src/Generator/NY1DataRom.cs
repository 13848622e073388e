/*
 * Lays out the data ROM. It copies each input section with only its enabled channels, converts
 * each non-muted copy to bytes, and pads every section to a multiple of a block size set by the IC
 * series. The padded sections are joined in order. Each section's info (with its start address)
 * and its padded size are recorded by name, and the table ROM reads the address map.
 */
using System;
using System.Collections.Generic;

using Quaneno.Action.Core;
using Quaneno.Action.Gui.ActionComponent.Dialog;
using Quaneno.ActionConverter;
using Quaneno.ActionConverter.Action;
using Quaneno.Action;

using Quaneno.NorriTec.Core;

namespace Quaneno.NorriTec.Generator
{
    public class NY1DataRom : AbstractDataRom
    {
        /// <summary>
        /// This default is always replaced by the constructor's argument.
        /// </summary>
        readonly int startAddress = 0x1300;
        readonly List<ISection> sections;
        /// <summary>
        /// The copies are built once, in the constructor. The channel objects in them are the same
        /// objects as in the input sections.
        /// </summary>
        readonly List<ISection> converterSections;

        public GammaAdjustSettings GammaAdjustSettings
        {
            get;
            set;
        }

        public bool IsOutputListFile
        {
            get; set;
        }

        public string OutputListFileDirectory
        {
            get; set;
        }



        public Dictionary<string,long> SectionRomSize { get; private set; }

        /// <summary>
        /// SetBaseRomLength runs here and runs again at the start of GetBinaryCode.
        /// </summary>
        public NY1DataRom(IcSeries icSeries, int startAddress, List<ISection> sections)
        {
            this.startAddress = startAddress;
            this.sections = sections;
            this.converterSections = new List<ISection>();

            SectionRomSize = new Dictionary<string, long>();

            GetConverterChannel();

            this.icSeriesName = icSeries;
            this.SetBaseRomLength(icSeries);
        }

        /// <summary>
        /// Each copy keeps the name, mute flag and length of its input section and drops the
        /// disabled channels. A section with no enabled channel is still kept.
        /// </summary>
        private void GetConverterChannel()
        {
            for (int i = 0; i < sections.Count; i++)
            {
                ISection s = new DefaultSection(sections[i].Name);
                s.IsMute = sections[i].IsMute;
                s.Length = sections[i].Length;
                for (int j = 0; j < sections[i].Channels.Count; j++)
                {
                    if (sections[i].Channels[j].Enable)
                    {
                        s.Channels.Add(sections[i].Channels[j]);
                    }
                }
                converterSections.Add(s);
            }
        }
        /// <summary>
        /// This is the padding block size. A series not listed in the switch keeps the current
        /// value, which is 64 unless it was changed.
        /// </summary>
        int baseLength = 64;
        readonly IcSeries icSeriesName = IcSeries.NY1B007A;
        private void SetBaseRomLength(IcSeries icSeries)
        {
            switch (icSeries)
            { 
                case IcSeries.NY1P207A:
                case IcSeries.NY1A003A:
                case IcSeries.NY1A003B:
                case IcSeries.NY1B005A:
                case IcSeries.NY1B007A:
                case IcSeries.NY1C007A:
                case IcSeries.EV:
                    baseLength = 64;
                    break;
                case IcSeries.NY1A103A:
                case IcSeries.NY1A103B:
                case IcSeries.NY1B105A:
                case IcSeries.NY1B107A:
                    baseLength = 128;
                    break;
                case IcSeries.NY1B207A:
                    baseLength = 256;
                    break;
            }
        }

        public override bool GetBinaryCode(out List<Byte> data, NY1ProjectFile projectFile)
        {
            this.SetBaseRomLength(icSeriesName);
            data = new List<byte>();
            // This is the running address. The first section starts at startAddress, and each
            // later one starts at the previous address plus the previous padded size.
            int sectionStartAddress = startAddress;
            if (converterSections == null)
            {
                return false;
            }

            foreach (ISection section in converterSections)
            {
                // Muted sections get no bytes, no address entry and no size entry.
                if (section.IsMute)
                {
                    continue;
                }

                List<Byte> sectionData = new List<byte>();
                NY1DataInfo sectionInfo = new NY1DataInfo(section, sectionStartAddress);
                sectionInfo.GammaAdjustSettings = GammaAdjustSettings;
                if (IsOutputListFile)
                {
                    sectionInfo.IsOutputListFile = IsOutputListFile;
                    sectionInfo.OutputListFileDirectory = OutputListFileDirectory;
                }


                // A failed conversion stops the layout and the method reports failure.
                if (!sectionInfo.GetBinaryCode(out sectionData))
                {
                    return false;
                }
                //修改长度
                sectionInfo.Length = sectionData.Count - 1;

                // Length was set to the unpadded count minus one before any padding. Worked
                // example: 100 bytes with a block size of 64 gives 100 % 64 = 36, so k = 28 bytes
                // of 0xFF are added. The section becomes 128 bytes and the next address moves on
                // by 128.
                if (sectionData.Count % baseLength != 0)
                {
                    int k= baseLength - sectionData.Count % baseLength;
                    for (int i = 0; i < k; i++)
                    {
                        sectionData.Add(0xff);
                    }
                }
                sectionStartAddress += sectionData.Count;
                data.AddRange(sectionData);
                // Only the first entry for each name is kept, so a repeated name or a repeated
                // call does not overwrite it. Its bytes are still added to data.
                if (!SectionRomSize.ContainsKey(section.Name))
                {
                    SectionRomSize[section.Name] = sectionData.Count;
                }
                if (!DataAddress.ContainsKey(section.Name))
                {
                    DataAddress[section.Name] = sectionInfo;
                }
            }

            // This is the total of the padded sizes. With no unmuted sections it is zero and the
            // method still returns true.
            this.Length = data.Count;

            return true;
        }

    }
}
