/*
 * Forwards BuildProject to the back-end proxy, loading the back end on the first call of any
 * wrapper method. If loading failed, the proxy is null and a default BuildProjectResult is
 * returned; Load is not retried because it sets load first.
 */
using Quaneno.QSpeech.Domain.Detail;
using System;

namespace Quaneno.QSpeech.Domain
{
    partial class DomainApi_MP3Like : System.IDisposable, IDomainApi_MP3Like
    {
        /// <summary>
        /// 產生Q-Speech本體檔案
        /// </summary>
        /// <param name="inputProjectPath">Q-Speech專案檔路徑</param>
        /// <param name="outputBinPath">Q-Speech本體檔案路徑</param>
        /// <returns>是否完成產生Q-Speech本體檔案</returns>
        public BuildProjectResult BuildProject(string inputProjectPath, string outputBinPath)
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
            return handle.BuildProject(inputProjectPath, outputBinPath);
        }
    }
}
