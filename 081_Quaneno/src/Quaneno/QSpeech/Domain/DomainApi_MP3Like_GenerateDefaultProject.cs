/*
 * Forwards default-project generation to the back end, which picks a strategy from the chip
 * generation of body. The first wrapper call loads the back end, and with no proxy the result is a
 * default BuildProjectResult.
 */
using Quaneno.QSpeech.Domain.Detail;
using System;
using System.Collections.Generic;

namespace Quaneno.QSpeech.Domain
{
    partial class DomainApi_MP3Like : System.IDisposable, IDomainApi_MP3Like
    {
        /// <summary>
        /// 產生Q-Speech專案檔
        /// </summary>
        /// <param name="outputProjectPath">待產生專案檔路徑</param>
        /// <param name="body">COB型號，例如NY102A016N_VA，NY288A032N，分別支援QS2R4、QS288L啟動語系，以及32M-Bits大小啟動條件</param>
        /// <param name="sections"><para>定義記錄內容，每個元素會產生一個專案檔記錄內容，依照序列索引產生記錄內容流水號，即索引值1產生流水號1</para></param>
        /// <returns>是否完成產生Q-Speech專案檔</returns>
        public BuildProjectResult GenerateDefaultProject(string outputProjectPath, string body, List<VoiceSectionInformation> sections)
        {
            //初始化
            if (load == false)
            {
                this.Load();
            }
            //執行
            if (handle == null)
            {
                return new BuildProjectResult();
            }
            return handle.GenerateDefaultProject(outputProjectPath, body, sections);
        }
    }
}
