/*
 * Forwards speed optimization to the back end after loading it on first use. When no proxy is
 * available, a default BuildProjectResult is returned; the output path may equal the input path to
 * overwrite the project.
 */
using Quaneno.QSpeech.Domain.Detail;
using System;

namespace Quaneno.QSpeech.Domain
{
    partial class DomainApi_MP3Like : System.IDisposable, IDomainApi_MP3Like
    {
        /// <summary>
        /// 優化Q-Speech專案檔
        /// </summary>
        /// <param name="inputProjectPath">Q-Speech專案檔路徑</param>
        /// <param name="outputProjectPath">待產生專案檔路徑，可以與inputProjectPath相同表示覆蓋原始檔案</param>
        /// <returns>是否完成優化Q-Speech專案檔</returns>
        public BuildProjectResult Optimize(string inputProjectPath, string outputProjectPath)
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
            return handle.Optimize(inputProjectPath, outputProjectPath);
        }
    }
}
