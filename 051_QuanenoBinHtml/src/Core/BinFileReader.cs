/*
 * Loads a bin file from a path, a stream or an already parsed IBinFile, and keeps it wrapped in
 * the IBinFileWarp that BinWarpFactory builds from the file, the config and the optional OTP id.
 * Later calls read that one wrapper through GetBinFile or build an option reader over it. GetXslt
 * compiles the stylesheet that matches a config's document type. The path and stream constructors
 * throw a FaultException carrying the reader's error code when the read fails.
 */
using System.IO;
using System.Xml;
using System.Xml.Xsl;
using Quaneno.Bin.Core;
using Quaneno.Bin.Html.Core.OptionReader;
using Quaneno.Bin.Html.Factories;
using Quaneno.Bin.Html.Res;
using Quaneno.Core;
using Quaneno.Util;

namespace Quaneno.Bin.Html.Core
{
    class BinFileReader
    {
        #region Fields and Constructor
        /// <summary>
        /// Set once by whichever constructor runs; every accessor below hands out or reads this
        /// same wrapper.
        /// </summary>
        private readonly IBinFileWarp _fileWarp;
        public BinFileReader(string path, IConfig config, OtpId? otp)
        {
            BinFileResult readindResult = BinFileManager.Read(path);
            // A failed path read throws with the reader's error code, like the stream
            // constructor.
            if (!readindResult.IsReadOk)
            {
                throw new FaultException<BinFileErrorCode>(readindResult.BinFileErrorCode);
            }

            var file = readindResult.BinFile;
            _fileWarp = BinWarpFactory.Get(file, config, otp);
        }

        /// <summary>
        /// Bypasses BinFileManager and its IsReadOk check, so the given file is wrapped as it is.
        /// </summary>
        public BinFileReader(IBinFile binfile, IConfig config, OtpId? otp)
        {
            _fileWarp = BinWarpFactory.Get(binfile, config, otp);
        }

        public BinFileReader(Stream stream, IConfig config, OtpId? otp)
        {
            BinFileResult readindResult = BinFileManager.Read(stream, true);
            // A failed stream read throws with the reader's error code.
            if (!readindResult.IsReadOk)
            {
                throw new FaultException<BinFileErrorCode>(readindResult.BinFileErrorCode);
            }

            var file = readindResult.BinFile;
            _fileWarp = BinWarpFactory.Get(file, config, otp);
        }
        #endregion

        /// <summary>
        /// Picks CmtNoRaw only for the CMT document type and the CMT stylesheet for every other
        /// type, then compiles it. The config must implement IConfigImp, or the cast throws
        /// InvalidCastException; it need not be the config given to the constructor.
        /// </summary>
        public XslCompiledTransform GetXslt(IConfig config)
        {
            string xslt;
            if (((IConfigImp)config).DocType == DocType.CMT)
            {
                xslt = Xslts.CmtNoRaw;	//MINTEST-159
            }
            else
            {
                xslt = Xslts.CMT;
            }

            // The stylesheet string is encoded as UTF-8 bytes, the encoding the helper writer
            // reports, so the XmlReader reads it from a byte stream.
            var stream = new MemoryStream(new Utf8StringWriter().Encoding.GetBytes(xslt));
            var xlstTrans = new XslCompiledTransform();
            // XmlReader prohibits DTDs by default, so without Parse a stylesheet carrying a
            // DOCTYPE would fail to load.
            var settings = new XmlReaderSettings { DtdProcessing = DtdProcessing.Parse };
            xlstTrans.Load(XmlReader.Create(stream, settings));
            return xlstTrans;
        }

        public IBinFileWarp GetBinFile()
        {
            return _fileWarp;
        }

        /// <summary>
        /// Each call builds a new reader over the same wrapped file.
        /// </summary>
        public IBinfileOptionReader GetOptionReader(IConfigImp configImp)
        {
            return OptionReaderFactory.Get(_fileWarp, configImp);
        }

        #region Helper Class
        //MINTEST-1234
        public class Utf8StringWriter : StringWriter
        {
            /// <summary>
            /// GetXslt uses this override only to obtain the UTF-8 encoding; nothing is ever
            /// written through the writer.
            /// </summary>
            public override System.Text.Encoding Encoding => System.Text.Encoding.UTF8;
        }
        #endregion
    }
}
