/*
 * Converts one section's channel data into bytes with an NY1Converter and records the byte count
 * as its length. It passes the gamma settings, and list-file output when enabled, down to the
 * converter. NY1DataRom creates one of these per non-muted section, with the address where that
 * section's bytes will start.
 */
using System;
using System.Collections.Generic;
using System.Text;

using Quaneno.Action;
using Quaneno.Action.Core;
using Quaneno.Action.Gui.ActionComponent.Dialog;
using Quaneno.ActionConverter;

using Quaneno.NorriTec.Core;
using Quaneno.ActionConverter.Action;

namespace Quaneno.NorriTec.Generator
{
    public class NY1DataInfo : AbstractDataInfo
    {

        public GammaAdjustSettings GammaAdjustSettings
        {
            get; set;
        }

        public bool IsOutputListFile
        {
            get; set;
        }

        public string OutputListFileDirectory
        {
            get; set;
        }


        private readonly ISection section;

        /// <summary>
        /// The name and start address go to the base class. The section is kept for the later
        /// conversion.
        /// </summary>
        public NY1DataInfo(ISection section, int startAddress)
            : base(section.Name, startAddress)
        {
            this.section = section;

        }

        public override bool GetBinaryCode(out List<byte> data)
        {
            IConverter converter = new NY1Converter();

            ((NY1Converter)converter).GammaAdjustSettings = GammaAdjustSettings;
            if (IsOutputListFile)
            {
                ((NY1Converter)converter).IsOutputListFile = IsOutputListFile;
                ((NY1Converter)converter).OutputDirectoryPath = OutputListFileDirectory;
            }

            ConverterResult resultSet = ((NY1Converter)converter).Convert(this.section, out data);
            // Only a Failed result counts as failure. Any other result is treated as success and
            // the data is kept.
            if (resultSet.Result == ConverterResults.Failed)
            {
                return false;
            }

            // This length is the unpadded converter output. NY1DataRom pads the bytes afterwards.
            this.length = data.Count;

            return true;
        }

    }
}
