/*
 * Builds one binary image for a project from four ROM parts and keeps a byte-sum checksum of it.
 * ConvertRomFlow must build the parts in a fixed order because each one reads the one before it.
 * The data ROM lays out section data and records each section's address. The table ROM is built
 * from those addresses, and the start and option ROMs are built from the table ROM's per-page
 * sentence counts. The parts are then joined in the order start, option, table, data, which is not
 * the order they are built in.
 */
using System;
using System.Collections.Generic;
using System.IO;

using Quaneno.NorriTec.Core;

namespace Quaneno.NorriTec.Generator
{
    public class NY1BinFileTable : AbstractBinFileTable
    {

        /// <summary>
        /// ConvertRomFlow adds the unsigned value (0–255) of every byte of the assembled image to
        /// this.
        /// </summary>
        public long CheckSum { get; private set; }

        /// <summary>
        /// Counts the data ROM part alone, without the start, option or table bytes. It is zero
        /// until GetDataRom has replaced the empty romData list.
        /// </summary>
        public long DataRomSize
        {
            get { return romData.Count; }
        }

        /// <summary>
        /// Gives the padded size of each non-muted section, keyed by section name. It is filled
        /// only while the data ROM's GetBinaryCode runs.
        /// </summary>
        public Dictionary<string, long> SectionRomSize
        {
            get { return ((NY1DataRom)dataRom).SectionRomSize; }
        }



        public NY1TableRom TableRom
        {
            get { return (NY1TableRom)tableRom; }
        }

        /// <summary>
        /// When true, GetDataRom tells the data ROM to write list files into the directory of the
        /// project file. The constructor sets it to false.
        /// </summary>
        public bool EnEngineerVersion
        { 
            get; set; 
        }

        /// <summary>
        /// Each part's GetBinaryCode replaces these lists through its out argument. romData holds
        /// the data ROM bytes.
        /// </summary>
        private List<Byte> romData = new List<Byte>();
        private List<Byte> tableData = new List<Byte>();
        private List<Byte> startData = new List<Byte>();
        private List<Byte> optionData = new List<Byte>();
        private List<Byte> externalData = new List<Byte>();

        internal NY1ProjectFile ProjectFile
        {
            get; private set;
        }

        internal NY1DataRom DataRom
        {
            get { return (NY1DataRom)dataRom; }
        }

        public NY1BinFileTable(NY1ProjectFile projectFile)
            : base(projectFile)
        {
            this.EnEngineerVersion = false;
            this.ProjectFile = projectFile;
        }

        /// <summary>
        /// Writes a hex dump of the four parts next to the project file, with the extension changed
        /// to ".rom". Each byte is written as two uppercase hex digits and a space, with a line
        /// break after every 16 bytes.
        /// </summary>
        private void GenerateListFile(List<Byte> startRom, List<Byte> optionRom, List<Byte> tableRom, List<Byte> dataRom)
        {
            using (StreamWriter stream = new StreamWriter(File.OpenWrite(Path.ChangeExtension(ProjectFile.FilePath, ".rom"))))
            {

                string s;
                // j counts the bytes on the current line from 0 to 15. After the 16th byte it
                // writes a break and starts again at 0.
                int j;

                stream.WriteLine("Start Rom:");
                s = "";
                j = 0;
                foreach (Byte i in startRom)
                {
                    s = i.ToString("X");
                    // The "X" format has no leading zero, so a byte 0x0A prints as "A" and is
                    // padded here to "0A".
                    if (s.Length == 1)
                    {
                        s = "0" + s;
                    }

                    stream.Write(s);
                    stream.Write(" ");
                    if (j == 15)
                    {
                        stream.Write("\r\n");
                        j = 0;
                    }
                    else
                    {
                        j++;
                    }
                }

                // Ends a partial last line before the next heading. If the last line was already
                // full, this leaves a blank line.
                stream.Write("\r\n");
                stream.WriteLine("Option Rom:");
                s = "";
                j = 0;

                foreach (Byte i in optionRom)
                {
                    s = i.ToString("X");
                    if (s.Length == 1)
                    {
                        s = "0" + s;
                    }

                    stream.Write(s);
                    stream.Write(" ");
                    if (j == 15)
                    {
                        stream.Write("\r\n");
                        j = 0;
                    }
                    else
                    {
                        j++;
                    }
                }

                stream.Write("\r\n");
                stream.WriteLine("Table Rom:");
                j = 0;
                foreach (Byte i in tableRom)
                {
                    s = i.ToString("X");
                    if (s.Length == 1)
                    {
                        s = "0" + s;
                    }

                    stream.Write(s);
                    stream.Write(" ");
                    if (j == 15)
                    {
                        stream.Write("\r\n");
                        j = 0;
                    }
                    else
                    {
                        j++;
                    }
                }

                stream.Write("\r\n");
                stream.WriteLine("Data Rom:");
                j = 0;
                foreach (Byte i in dataRom)
                {
                    s = i.ToString("X");
                    if (s.Length == 1)
                    {
                        s = "0" + s;
                    }

                    stream.Write(s);
                    stream.Write(" ");
                    if (j == 15)
                    {
                        stream.Write("\r\n");
                        j = 0;
                    }
                    else
                    {
                        j++;
                    }
                }
            }
        }

        /// <summary>
        /// Returns false as soon as any part fails. In that case data stays empty and neither
        /// CheckSum nor length is changed.
        /// </summary>
        protected override bool ConvertRomFlow(out List<Byte> data)
        {
            data = new List<byte>();

            // The data ROM comes first because GetTableRom reads its DataAddress map.
            if (!GetDataRom())
            {
                return false;
            }

            if (!GetTableRom())
            {
                return false;
            }


            // GetStartRom and GetOptionRom read the table ROM's sentence counts, so both must run
            // after GetTableRom.
            if (!GetStartRom())
            {
                return false;
            }


            if (!GetOptionRom())
            {
                return false;
            }

            // The image order is start, option, table, data, so the data bytes come last.
            data.AddRange(this.startData);
            data.AddRange(this.optionData);
            data.AddRange(this.tableData);
            data.AddRange(romData);

            // For example, the bytes 0xFF and 0x01 add 255 + 1 = 256.
            foreach (var item in data)
            {
                this.CheckSum += item;
            }

            // length is the full image length, not the data ROM length.
            this.length = data.Count;

            return true;
        }

        /// <summary>
        /// Builds an external ROM from the data ROM and the given size, and writes its bytes to
        /// externalData.
        /// </summary>
        private bool GetExternalRom(long dataRomSize)
        {
            var externalRom = new NY1ExternalRom(ProjectFile, (NY1DataRom)dataRom, dataRomSize);
            return externalRom.GetBinaryCode(out externalData, ProjectFile);
        }

        private bool GetOptionRom()
        {
            // When every pin is an output, the page-0 count is passed as 1 instead of the table
            // ROM's OkyPage0SentenceNumber. The other three counts come from the table ROM in both
            // branches.
            if (ProjectFile.IsAllOutputPins())
            {
                optionRom = new NY1OptionRom(ProjectFile.Settings, 1, (tableRom as NY1TableRom).Oky2Page0SentenceNumber, 
                    ((NY1TableRom)tableRom).OkyPage1SentenceNumber, ((NY1TableRom)tableRom).Oky2Page1SentenceNumber);
            }
            else
            {
                optionRom = new NY1OptionRom(ProjectFile.Settings, ((NY1TableRom)tableRom).OkyPage0SentenceNumber, ((NY1TableRom)tableRom).Oky2Page0SentenceNumber,
                    ((NY1TableRom)tableRom).OkyPage1SentenceNumber, ((NY1TableRom)tableRom).Oky2Page1SentenceNumber);
            }
            return optionRom.GetBinaryCode(out optionData, ProjectFile);
        }


        private bool GetStartRom()
        {
            // Collects the four per-page sentence counts, keyed by page, for the start ROM. The
            // start ROM also receives the table ROM's SentenceOffset.
            Dictionary<OkyPages, int> oky = new Dictionary<OkyPages, int>();
            oky[OkyPages.OKYPage0] = ((NY1TableRom)tableRom).OkyPage0SentenceNumber;
            oky[OkyPages.OKYPage1] = ((NY1TableRom)tableRom).OkyPage1SentenceNumber;
            oky[OkyPages.OKY2Page0] = ((NY1TableRom)tableRom).Oky2Page0SentenceNumber;
            oky[OkyPages.OKY2Page1] = ((NY1TableRom)tableRom).Oky2Page1SentenceNumber;

            startRom = new NY1StartRom(oky, ((NY1TableRom)tableRom).SentenceOffset, ProjectFile.Settings);

            return startRom.GetBinaryCode(out startData, ProjectFile);
        }

        private bool GetTableRom()
        {
            // The table ROM is built from the data ROM's map of section name to section info, so
            // GetDataRom must already have run.
            tableRom = new NY1TableRom((dataRom as NY1DataRom).DataAddress, ProjectFile.Pins, ProjectFile.Settings);
            return tableRom.GetBinaryCode(out tableData, ProjectFile);
        }

        private bool GetDataRom()
        {
            // The step count is passed as the data ROM's start address. The first section's
            // address is equal to it, and each later section follows on.
            int stepCount = NY1TableRom.GetStepCount(ProjectFile.Pins, ProjectFile.Settings);
            // IcName sets the block size that each section is padded to.
            dataRom = new NY1DataRom(ProjectFile.IcName, stepCount, ProjectFile.Sections);
            (this.DataRom).GammaAdjustSettings = ProjectFile.GammaAdjustSettings;
            // The list-file settings are passed on only when enabled. Otherwise the data ROM keeps
            // its own values.
            if (EnEngineerVersion)
            {
                (this.DataRom).IsOutputListFile = EnEngineerVersion;
                (this.DataRom).OutputListFileDirectory = Path.GetDirectoryName(ProjectFile.FilePath);
            }
            if (!dataRom.GetBinaryCode(out romData, ProjectFile))
            {
                return false;
            }
            return true;
        }
    }
}
