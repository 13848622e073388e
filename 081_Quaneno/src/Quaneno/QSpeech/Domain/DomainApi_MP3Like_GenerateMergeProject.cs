/*
 * Forwards project merging to the back end, which switches the chip to body and rewrites voice
 * sections and sentence steps from sections. Loading happens on first use, and a missing proxy
 * yields false.
 */
using Quaneno.QSpeech.Domain.Detail;
using System;
using System.Collections.Generic;

namespace Quaneno.QSpeech.Domain
{
    partial class DomainApi_MP3Like : System.IDisposable, IDomainApi_MP3Like
    {
        /// <summary>
        /// 混合Q-Speech專案檔
        /// </summary>
        /// <param name="inputProjectPath">Q-Speech專案檔路徑</param>
        /// <param name="outputProjectPath">待產生專案檔路徑，可以與inputProjectPath相同表示覆蓋原始檔案</param>
        /// <param name="body">COB型號，例如NY102A016N_VA，NY288A032N，分別支援QS2R4、QS288L啟動語系，以及32M-Bits大小啟動條件</param>
        /// <param name="sections"><para>專案檔記錄內容，包含有效的流程表，需要符合IC型號</para></param>
        /// <returns>是否完成混合Q-Speech專案檔</returns>
        public bool GenerateMergeProject(string inputProjectPath, string outputProjectPath, string body, List<VoiceSectionInformation> sections)
        {
            //初始化
            if (load == false)
            {
                this.Load();
            }
            //執行
            if (handle == null)
            {
                return false;
            }
            // Passing the same path for input and output overwrites the source project.
            return handle.GenerateMergeProject(inputProjectPath, outputProjectPath, body, sections);
        }
    }
}
