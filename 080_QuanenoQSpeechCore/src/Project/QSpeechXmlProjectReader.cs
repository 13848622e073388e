/*
 * Picks the project reader that matches a chip series and uses it to load a project file, either
 * as a parsed QSpeechProject or as the raw XmlDocument. A static dictionary, built once, maps each
 * supported ChipSeries to a reader, and many series share one reader instance. Reader and
 * ReaderXml both look up the reader and report an unmapped series as ErrorCode.E0004. Both wrap
 * every failure in a plain Exception that keeps the message and holds the original as
 * InnerException. PreRead only checks that the file loads as XML.
 */
using Quaneno.QSpeech.Core.Collection;
using Quaneno.QSpeech.Core.Util;
using Quaneno.Util;
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;

namespace Quaneno.QSpeech.Core.Project
{
    /// <summary>
    /// Q-Speech專案xml讀取
    /// </summary>
    public class QSpeechXmlProjectReader
    {
        /// <summary>
        /// Because the field is static, the mapping is built once, and its reader instances are
        /// reused across all QSpeechXmlProjectReader objects and calls.
        /// </summary>
        private static readonly XmlProjectReaderCollection XML_PROJECT_READER_COLLECTION = new XmlProjectReaderCollection();

        private class XmlProjectReaderCollection : Dictionary<ChipSeries, AbstractXmlProjectReader>
        {
            internal XmlProjectReaderCollection()
            {
                this[ChipSeries.NY3AA] = new NY3BBXmlProjectReader();
                // A chained assignment reads the right-hand value once and stores it under every
                // key, so these series all get the same NY3BBXmlProjectReader object. NY3AA must
                // already be set, since reading a missing key through the indexer throws
                // KeyNotFoundException.
                this[ChipSeries.NY3AB]
                    = this[ChipSeries.NY3AE]
                    = this[ChipSeries.NY3AE1]
                    = this[ChipSeries.NY3AA];
                this[ChipSeries.NY3AC]
                    = this[ChipSeries.NY3AD]
                    = this[ChipSeries.NY3AD1]
                    = this[ChipSeries.NY3AA];
                this[ChipSeries.NY3BA] = this[ChipSeries.NY3AA];
                this[ChipSeries.NY3BB]
                    = this[ChipSeries.NY3BC]
                    = this[ChipSeries.NY3BD]
                    = this[ChipSeries.NY3AA];
                this[ChipSeries.NY3LA] = this[ChipSeries.NY3AA];

                // Each family starts with a new reader stored under its first series, and the
                // lines that follow reuse that same reader.
                this[ChipSeries.NY3CA] = new NY3CBXmlProjectReader();
                this[ChipSeries.NY3CB]
                    = this[ChipSeries.NY3CC]
                    = this[ChipSeries.NY3CA];
                this[ChipSeries.NY3BD_VIRTUAL_BODY] = this[ChipSeries.NY3CA];

                this[ChipSeries.NY3PE] = new NY3PEXmlProjectReader();

                this[ChipSeries.NY3DA] = new NY3DBXmlProjectReader();
                this[ChipSeries.NY3DB]
                    = this[ChipSeries.NY3DC]
                    = this[ChipSeries.NY3DA];
                this[ChipSeries.NY3PD] = this[ChipSeries.NY3DA];

                // The chained assignment gives NY4AB and NY4BB one shared reader instance.
                this[ChipSeries.NY4AB]
                    = this[ChipSeries.NY4BB]
                    = new NY4BBXmlProjectReader();

                this[ChipSeries.IxbeZo] = new IxbeZoXmlProjectReader();
            }
        }

        /// <summary>
        /// <para>讀取xml專案轉換為"專案model"</para>
        /// </summary>
        /// <param name="path">xml專案路徑</param>
        public QSpeechProject Reader(string path, ChipSeries series)
        {
            try
            {
                AbstractXmlProjectReader reader = GetXmlProjectReader(series);
                if (reader != null)
                {
                    return reader.Read(path, series);
                }
                // Reached only when the series has no mapping; the catch below intercepts this
                // FaultException, so it comes out wrapped like any other error.
                throw new FaultException<ErrorCode>(ErrorCode.E0004);
            }
            catch (Exception ex)
            {
                //不知道了, 重新丟出
                throw new Exception(ex.Message, ex);
            }
        }

        /// <summary>
        /// 預先讀取xml檔(確認是否可正常讀取為xml檔)
        /// </summary>
        /// <param name="path">路徑</param>
        /// <returns>檔案是否正確</returns>
        public bool PreRead(string path)
        {
            try
            {
                var voiceFolder = Path.GetDirectoryName(path);
                XmlUtility xmlUtility = new XmlUtility(new XmlDocument());
                // Success means only that the file loaded through XmlUtility; any exception thrown
                // while loading becomes false.
                xmlUtility.Load(path);
                return true;
            }
            catch (Exception)
            {
                //不知道了不做處理
                return false;
            }
        }

        public XmlDocument ReaderXml(string path, ChipSeries series)
        {
            try
            {
                AbstractXmlProjectReader reader = GetXmlProjectReader(series);
                if (reader != null)
                {
                    return reader.ReaderXml(path, series);
                }
                throw new FaultException<ErrorCode>(ErrorCode.E0004);
            }
            catch (Exception ex)
            {
                //不知道了, 重新丟出
                throw new Exception(ex.Message, ex);
            }
        }

        private static AbstractXmlProjectReader GetXmlProjectReader(ChipSeries series)
        {
            // Returns null rather than throwing for an unmapped series, which leaves the callers
            // to raise E0004.
            if (!XML_PROJECT_READER_COLLECTION.ContainsKey(series))
            {
                return null;
            }
            return XML_PROJECT_READER_COLLECTION[series];
        }
    }
}
