/*
 * Turns a BIN file into an XML description and then into an HTML page. Each constructor gets an
 * IBinFile from a path, an existing object or a stream, wraps it through BinWarpFactory with the
 * config and OTP id, and keeps both. GenerateXml builds XML through the option reader for the
 * wrapped file. When the file packs a SPI flash image, it generates that image's XML recursively
 * on a cloned config and merges it in. GenerateHtml skips flagged NX1EF files, then applies an
 * embedded XSLT chosen by document type and writes the result to a file.
 */
using Option = Quaneno.Bin.Core.OptionItem;
using Xslts = Quaneno.Bin.Html.Res.Xslts;
using System.IO;
using System.Text;
using System.Xml;
using Quaneno.Core;
using System.Xml.XPath;
using System.Xml.Xsl;
using Quaneno.Bin.Core;
using Quaneno.Bin.Html.Factories;
using Quaneno.Util;

namespace Quaneno.Bin.Html
{
    /// <summary>
    /// 負責處理BIN轉換html流程
    /// </summary>
    internal class HtmlGenerator
    {
        private readonly ConfigData _config;

        private readonly IBinFileWrap _fileWarp;

        private readonly OtpId? _otp;

        /// <summary>
        /// If the file at the path cannot be read, construction stops with a FaultException
        /// carrying the read error code.
        /// </summary>
        public HtmlGenerator(string path, ConfigData config, OtpId? otp)
        {
            BinFileResult result = BinFileManager.Read(path);
            if (!result.IsReadOk)
            {
                throw new FaultException<BinFileErrorCode>(result.BinFileErrorCode);
            }
            IBinFile binFile = result.BinFile;
            _fileWarp = Factories.BinWarpFactory.Get(binFile,config,otp);
            _config = config;
            _otp = otp;
        }

        /// <summary>
        /// Takes an already-read file without a read check; GenerateXml uses this for the extracted
        /// SPI flash file.
        /// </summary>
        public HtmlGenerator(IBinFile binfile, ConfigData config, OtpId? otp)
        {
            _fileWarp = Factories.BinWarpFactory.Get(binfile, config, otp);
            _config = config;
            _otp = otp;
        }

        public HtmlGenerator(Stream stream, ConfigData config, OtpId? otp)
        {
            // If the stream cannot be read, construction stops with the file's error code.
            var result = BinFileManager.Read(stream, true);
            if (!result.IsReadOk)
            {
                throw new FaultException<BinFileErrorCode>(result.BinFileErrorCode);
            }
            _fileWarp = Factories.BinWarpFactory.Get(result.BinFile, config, otp);
            _config = config;
            _otp = otp;
        }

        public void GenerateHtml(string htmlFilePath)
        {
            // A file rejected here produces no output file and raises no error.
            if (IsInvalidFile())
            {
                return;
            }
            XmlDocument? doc = GenerateXml();
            if (doc == null) { return; }

            XmlWriterSettings settings = new XmlWriterSettings();
            settings.OmitXmlDeclaration = true;
            settings.Indent = true;
            // Disposing the writer at the end of the using block flushes the HTML to disk.
            using (XmlWriter writer = XmlWriter.Create(htmlFilePath, settings))
            {
                TransformXmlToHtml(doc, writer);
            }
        }

        private bool IsInvalidFile()
        {
            // True only for an NX1EF chip whose IS_NX1EF option reads true. A missing or non-bool
            // option yields null, which compares unequal to true and so counts as false.
            if (_fileWarp.GetChip().ChipFamily == Quaneno.Core.ChipFamily.NX1EF &&
                (_fileWarp.GetOption(Option.IS_NX1EF) as ITypeResult<bool>)?.Value == true)
            {
                return true;
            }
            return false;
        }

        public XmlDocument? GenerateXml()
        {
            var TmpXmlDoc = Factories.OptionReaderFactory.Get(_fileWarp, _config).GetXml(_fileWarp);

            // The packed image is rendered by a second HtmlGenerator on a clone of the config, so
            // setting PackBinParentOTP does not change this generator's config.
            if (PackBinProcessor.ContainsSpiFlash(_fileWarp))
            {
                IBinFile? subBIN = PackBinProcessor.ExtractSpiFlashBin(_fileWarp);
                ConfigData subConfig = _config.Clone() as ConfigData;
                // The parent OTP is the chip's OTP part, replaced by the coder setting's OTP id
                // when one was given.
                subConfig.PackBinParentOTP = _fileWarp.GetChip().OtpPN;
                if (_config.NYCoderSetting?.OtpId != null)
                {
                    subConfig.PackBinParentOTP = _config.NYCoderSetting.OtpId.Value;
                }
                var subHtmlGenerator = new HtmlGenerator(subBIN, subConfig, _otp);                
                var subXmlDoc = subHtmlGenerator.GenerateXml();
                TmpXmlDoc = PackBinProcessor.MergeSpiXml(TmpXmlDoc, subXmlDoc);
            }

            return TmpXmlDoc;
        }

        public void TransformXmlToHtml(XmlDocument xml, XmlWriter wirter)
        {
            string xslt;
            // Check lists use the CmtNoRaw stylesheet; every other document type, including the
            // default, uses CMT.
            if (_config.DocType == DocType.CheckList)
            {
                xslt = Xslts.CmtNoRaw;
            }
            else
            {
                xslt = Xslts.CMT;
            }

            // The stylesheet text is encoded as UTF-8 bytes, taken from Utf8StringWriter's
            // Encoding.
            MemoryStream stream = new MemoryStream(new Utf8StringWriter().Encoding.GetBytes(xslt));
            var docXslt = new XslCompiledTransform();
            XmlReaderSettings readerSettings = new XmlReaderSettings()
            {
                DtdProcessing = DtdProcessing.Parse,
            };
            docXslt.Load(XmlReader.Create(stream, readerSettings));
            docXslt.Transform(xml, wirter);
        }

        /// <summary>
        /// A StringWriter whose Encoding reports UTF-8 instead of the StringWriter default of
        /// UTF-16.
        /// </summary>
        private class Utf8StringWriter : StringWriter
        {
            public override Encoding Encoding => Encoding.UTF8;
        }
    }
}
