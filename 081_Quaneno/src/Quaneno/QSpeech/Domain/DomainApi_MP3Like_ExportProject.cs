/*
 * Forwards the project check and export to the back-end proxy. The first call of any wrapper runs
 * Load, and while the proxy is missing both methods report false instead of throwing.
 */
using Quaneno.QSpeech.Domain.Detail;
using System;

namespace Quaneno.QSpeech.Domain
{
    partial class DomainApi_MP3Like : System.IDisposable, IDomainApi_MP3Like
    {
        /// <summary>
        /// 確認是否為有效的Q-Speech專案檔
        /// </summary>
        /// <param name="inputProjectPath"><para>Q-Speech專案檔路徑</para>
        /// <para type="">支援多版本nspr專案檔以及靜態nsfx專案檔</para></param>
        /// <returns>是否為有效的Q-Speech專案檔</returns>
        public bool SupportProject(string inputProjectPath)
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
            return handle.SupportProject(inputProjectPath);
        }

        /// <summary>
        /// 匯出Q-Speech專案檔
        /// </summary>
        /// <param name="inputProjectPath">Q-Speech專案檔路徑</param>
        /// <param name="outputProjectPath">待產生專案檔路徑</param>
        /// <returns>是否執行匯出，如果執行失敗則回傳偽</returns>
        public bool ExportProject(string inputProjectPath, string outputProjectPath)
        {
            //初始化
            if (load == false)
            {
                // SupportProject or another wrapper may already have run Load. Since load stays
                // true afterwards, a failed load is not attempted again here.
                this.Load();
            }
            //執行
            if (handle == null)
            {
                return false;
            }
            return handle.ExportProject(inputProjectPath, outputProjectPath);
        }
    }
}
