/*
 * Treats this chip as a QRemote view bin file built on NY9UP01A's OTP and EV handling. It keeps
 * QRemote settings and IR protocol sections of its own, and never reports rolling-code support.
 */
using Quaneno.Configure.Core;
using Quaneno.Tools;
using System.Collections.Generic;
using System.Linq;

namespace Quaneno.Bin.Core
{
    internal class NY9US01AViewBinFile : NY9UP01AViewBinFile
    {
        public QRemoteBinFileInfo QRemoteBinFileInfo { get; private set; } = new QRemoteBinFileInfo();

        public List<IRProtocolSection> IRProtocolSections { get; } = new List<IRProtocolSection>();
        internal NY9US01AViewBinFile(BinFileReader binFileReader)
            : base(binFileReader)
        {
            // The chip set by the base constructor is replaced with one whose id comes from
            // MaskRomManager.
            Chip = new Chip(Quaneno.Core.MaskRomManager.GetBody(binFileReader.BinFileInfo.Chip).Id, binFileReader.BinFileInfo.Chip);
        }

        #region Overrides of OtpBinFile

        public override bool IsSupportRollingCode
        {
            get
            {
                // The result is false whatever the OTP buffer holds.
                return false;
            }
        }
        #endregion

        /// <summary>
        /// Returns a new list holding only the sections of type T.
        /// </summary>
        public override IEnumerable<T> GetSections<T>()
        {
            return IRProtocolSections.OfType<T>().ToList();
        }

        internal bool Convert(QuanenoRiffQRemoteBinFileInfo qRemoteBinFileInfo)
        {
            try
            {
                // The QRemote tool id is registered once, and a null argument makes the method
                // return false.
                if (!ApplicationIds.Contains(ToolId.QRemote))
                {
                    ApplicationIds.Add(ToolId.QRemote);
                }
                QRemoteBinFileInfo = qRemoteBinFileInfo.QRemoteBinFileInfo;
                return true;
            }
            catch
            {
                return false;
            }
        }



        /// <summary>
        /// QRemote is reported as the main tool.
        /// </summary>
        protected override ToolId MainToolTool
        {
            get { return ToolId.QRemote; }
        }
    }
}
