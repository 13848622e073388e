/*
 * Builds a config-block file from a converted config block plus extra settings and writes it under
 * the filename given at construction. Write maps the SPI playback supply voltage to an LDO setting
 * and the incoming NY5 mask ROM ID to its NY6 counterpart. It then constructs the config file with
 * both IDs and adds an LDO information chunk and package-test pins when the settings ask for them.
 * Finally it passes the finished object to ConfigureFileManager.Write.
 */
using System;
using System.Text;

using Quaneno.Bin.Core.Options;
using QCode = Quaneno.QCode;
using Quaneno.Configure;
using Quaneno.Core;

using NYConfigFile = Quaneno.Configure.Core.NY6ConfigureFile;
using Quaneno.QCode.Compiler.Util;

namespace Quaneno.QCode.Compiler.NY6.Services.impls
{
    class CbFileWriter : ICbFileWriter
    {
        /// <summary>
        /// Fixed at construction, so every call to Write targets this same name.
        /// </summary>
        readonly string _cb_filename;

        public CbFileWriter(string cb_filename)
        {
            this._cb_filename = cb_filename;
        }

        #region ICbFileWriter Members

        public void Write(Quaneno.Core.MaskRomId mask_id, ConfigBlockConvertResult cb_data, CbFileAdditionalInfo additionalInfo)
        {
            // Starts at 1.8 V, so any PB_Vdd value not named below keeps 1.8 V. PB_VDD_NONE shares
            // the 2.8 V case, but for NONE the LDO chunk below is never added.
            LDOType LDO = LDOType.LDO_18V;
            switch (additionalInfo.PB_Vdd)
            {
                case QCode.SpiPbVdd.PB_VDD_NONE:
                case QCode.SpiPbVdd.PB_VDD_2dot8:
                    LDO = LDOType.LDO_28V;
                    break;
                case QCode.SpiPbVdd.PB_VDD_1dot5:
                    LDO = LDOType.LDO_15V;
                    break;
                case QCode.SpiPbVdd.PB_VDD_1dot8:
                    LDO = LDOType.LDO_18V;
                    break;
            }


            //adjust mask rom ID
            //Fix the mask rom ID to accoding to QY8036 A, AE, B, BE
            MaskRomId maskId = (MaskRomId)(-1);

            // Only the five NY5 IDs are mapped, for example NY5_B becomes NY6_B. Any other ID
            // leaves maskId at the -1 cast, and the constructor still receives the unmapped
            // mask_id alongside it.
            switch (mask_id)
            {
                case MaskRomId.NY5_A:
                    maskId = MaskRomId.NY6_A;
                    break;
                case MaskRomId.NY5_AE:
                    maskId = MaskRomId.NY6_AE;
                    break;
                case MaskRomId.NY5_B:
                    maskId = MaskRomId.NY6_B;
                    break;
                case MaskRomId.NY5_BE:
                    maskId = MaskRomId.NY6_BE;
                    break;
                case MaskRomId.NY5_C:
                    maskId = MaskRomId.NY6_C;
                    break;
            }

            NYConfigFile cbFile = new NYConfigFile(mask_id, cb_data, null, maskId);

            //ldo
            if (additionalInfo.PB_Vdd != QCode.SpiPbVdd.PB_VDD_NONE)
            {
                // This runs only when a playback supply is selected, and the chunk carries just
                // the LDO value chosen by the first switch.
                cbFile.ExternalChunkList.Add(new Quaneno.Bin.Core.QuanenoRiffNY6QCodeInformation()
                {
                    LDOSetting = LDO,
                });
            }

            // When package test is off, the config block info keeps whatever the NYConfigFile
            // constructor set. When it is on, both pins are turned into the bin format's pin type
            // first.
            if (additionalInfo.PackageTestEnable)
            {
                cbFile.ConfigBlockInfo.PackageTestMode = true;
                cbFile.ConfigBlockInfo.PackageTestModeInputPin = PinType_NYBin_Converter.Convert(additionalInfo.PackageTestInput);
                cbFile.ConfigBlockInfo.PackageTestModeOutputPin = PinType_NYBin_Converter.Convert(additionalInfo.PackageTestOutput);
            }

            // Writing comes last, so the chunks and flags set above are all in the object that
            // gets saved.
            ConfigureFileManager.Write(_cb_filename, cbFile);
        }

        #endregion
    }
}
