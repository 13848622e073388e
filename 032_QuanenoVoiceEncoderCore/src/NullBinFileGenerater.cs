/*
 * Fulfils the bin-file generator contract without doing any work: Build returns at once without
 * encoding, writing or compiling anything, and VerifySection returns false, so a project checked
 * through it never passes the section check.
 */
using System;
using System.IO;
using System.Threading;
using Quaneno.Core;

namespace Quaneno.VoiceEncoder.Core
{
    internal class NullBinFileGenerater : IBinFileGenerater
    {
        #region IBinFileGenerater Members
        public void Build(VoiceEncoderProject project, string qcPath, CancellationTokenSource cancellationTokenSource, RelayProgressHandler handler, Action<ErrorEventArgs> warningMessage, ExportTypes exportTypes = ExportTypes.WithoutBinFile, bool download = false)
        {
        }

        /// <summary>
        /// 判断Section那占用大小是否为空
        /// </summary>
        /// <param name="project"></param>
        /// <returns></returns>
        public bool VerifySection(VoiceEncoderProject project)
        {
            return false;
        }
        #endregion
    }
}
