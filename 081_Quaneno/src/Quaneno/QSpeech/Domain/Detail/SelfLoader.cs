/*
 * Starts the Q-Speech back end in a separate AppDomain rooted at the tool directory and returns a
 * remoting proxy to it. The directory and this assembly's file inside it are checked first. Then a
 * domain is created, SelfApi_MP3Like is instantiated from that file, and a ClientSponsor is
 * registered to renew the proxy's lease. The result carries the domain and sponsor, which Dispose
 * later closes and unloads.
 */
using Quaneno.QSpeech.Domain;
using System;
using System.IO;
using System.Runtime.Remoting.Lifetime;

namespace Quaneno.QSpeech.Domain.Detail
{
    /// <summary>
    /// 組合MP3外掛版 API作法
    /// </summary>
    internal class SelfLoader
    {
        /// <summary>
        /// 載入Q-Speech
        /// </summary>
        /// <param name="toolDirectory">工具目錄</param>
        /// <returns>檢查是否可以執行外掛，如果不行提供錯誤代碼</returns>
        public LoadResult_MP3Like Load_MP3Like(string toolDirectory)
        {
            //工具目錄檢查
            if (string.IsNullOrEmpty(toolDirectory) || !Directory.Exists(toolDirectory))
            {
                // A missing or empty directory reports NotInstall without creating a domain, and
                // so does a missing assembly file.
                return new LoadResult_MP3Like
                {
                    ErrorCode = LoadErrorCode.NotInstall,
                };
            }
            //檢查是否有外掛
            var dllPath = Path.Combine(toolDirectory, DLL_ASSEMBLY_NAME);
            if (!File.Exists(dllPath))
            {
                return new LoadResult_MP3Like
                {
                    ErrorCode = LoadErrorCode.NotInstall,
                };
            }
            //初始化環境
            var appset = new AppDomainSetup
            {
                //設定MP3主程式DLL路徑
                ApplicationBase = toolDirectory,
            };
            //初始化資源區
            var domain = AppDomain.CreateDomain(DOMAIN_NAME, null, appset);
            var sponsor = new ClientSponsor();
            //執行載入
            try
            {
                //注入資源
                var instance = domain.CreateInstanceFromAndUnwrap(dllPath, DLL_API_CLASS_NAME);
                // Registering keeps the remote object's lifetime lease renewed. ErrorCode is left
                // at its default value, Success.
                sponsor.Register((MarshalByRefObject)instance);
                //回應載入結果
                return new LoadResult_MP3Like
                {
                    Instance = (IDomainApi_MP3Like)instance,
                    Sponsor = sponsor,
                    Domain = domain,
                };
            }
            //錯誤時退回錯誤容器
            catch
            {
                return new LoadResult_MP3Like
                {
                    ErrorCode = LoadErrorCode.LoadDllError,
                    Domain = domain,
                };
            }
        }

        /// <summary>
        /// The Q-Speech back end is built into the library assembly that holds this loader.
        /// </summary>
        private static readonly string DLL_ASSEMBLY_NAME = Path.GetFileName(typeof(SelfLoader).Assembly.Location);
        /// <summary>
        /// The domain name is only its friendly name. The class name must match SelfApi_MP3Like's
        /// full name for CreateInstanceFromAndUnwrap to find it.
        /// </summary>
        private const string DOMAIN_NAME = "qtone";
        private const string DLL_API_CLASS_NAME = "Quaneno.QSpeech.Domain.Detail.SelfApi_MP3Like";
    }
}
