/*
 * Saves pictures as XML and loads them back from either of two stored layouts. Save turns the
 * Picture into FasData and hands it to FasXMLWriter. Open tries FasRiffReader first and falls back
 * to FasXMLReader, returning true as soon as one of them succeeds.
 */
using Quaneno.QFan.Wpf.Service;
using Quaneno.QFan.Wpf.Core;
using Quaneno.QFan.Wpf.Files.Project;
using Quaneno.Util;
using Quaneno.Tools;
using Quaneno.QFan.Wpf.Properties;
using System.IO;

namespace Quaneno.QFan.Wpf.Files
{
    class FASFile
    {
        /// <summary>
        /// 儲存為XML格式。附檔名.fas
        /// </summary>
        /// <param name="path"></param>
        /// <param name="pic"></param>
        public void Save(string path, Picture pic)
        {
            FasXMLWriter writer = new FasXMLWriter();
            // Conversion happens on every save, so only what FasData.Create keeps from the Picture
            // reaches the file.
            writer.Write(path, FasData.Create(pic));
        }

        /// <summary>
        /// 讀取FAS(RIFF或XML格式)
        /// </summary>
        /// <param name="path"></param>
        /// <param name="pic"></param>
        /// <returns></returns>
        public bool Open(string path, out FasData pic)
        {
            // On a missing file the caller gets an empty FasData rather than null.
            pic = new FasData();
            if (!File.Exists(path))
                return false;

            // RIFF is tried first. When both readers fail, pic holds whatever the XML reader
            // produced on its failing path.
            if (new FasRiffReader().Read(path, out pic))
                return true;
            if (new FasXMLReader().Read(path, out pic))
                return true;
            return false;
        }
    }
}
