/*
 * Decides whether an engineering unlock is valid on this machine. It loads a stored config, may
 * start an HTTP renewal, checks the expiry date, builds a certificate chain for the main
 * certificate, and verifies an RSA signature over a hardware ID plus the expiry date.
 * CheckX509Unlock is the public entry; it calls TryIsUnlock and turns any exception into false.
 * Messages go to the given handler, or to NullLogWriter, which discards them, when none is given.
 */
using System;
using System.Text;
using System.Threading.Tasks;

namespace Quaneno.Security
{
    /// <summary>
    /// Handler whose methods do nothing, so logging calls need no null checks.
    /// </summary>
    class NullLogWriter : IUnlockMessageHandler
    {
        public void WriteLine(string text)
        {
            
        }

        public void WriteX509ChainLink(System.Security.Cryptography.X509Certificates.X509Chain chain)
        {
            
        }

        public void WriteX509Link(string text, System.Security.Cryptography.X509Certificates.X509Certificate2 certificate)
        {
            
        }
    }
    
    public class ZennonixEngineeringUnlock
    {
        public static bool CheckX509Unlock(IUnlockMessageHandler logWriter,IHttpUnlockRequest unlockRequest)
        {
            try
            {
                return TryIsUnlock(logWriter,unlockRequest);
            }
            catch
            {
                return false;
            }
        }
        static bool TryIsUnlock(IUnlockMessageHandler logWriter,IHttpUnlockRequest unlockRequest)
        {
            if(logWriter==null)   logWriter = new NullLogWriter(); 

            ConfigModel model = ConfigModel.LoadFromAppData();
            if (model == null)
            {
                logWriter.WriteLine("not found config file");
                return false;
            }
            // The model is saved back only when AnalyzeAdditionalFlag returns true.
            if (ConfigModel.AnalyzeAdditionalFlag(model)) ConfigModel.SaveToAppData(model);
            // Renewal needs a request object, auto-renew on, a server address, and a renew date
            // before today.
            if (unlockRequest!=null&&
                model.AutoRenew&& !string.IsNullOrEmpty(model.ServerAddress) && model.RenewDate.CompareTo(DateTime.Today)<0)
            {
                // Renewal is tried only while the end date plus two months is still after today,
                // so a token that expired three months ago is not renewed.
                if(model.UnlockEndDate.AddMonths(2).CompareTo(DateTime.Today)>0)
                {
                    logWriter.WriteLine("startNyasmuto renew");
                    Task t = new Task(()=> {
                        unlockRequest.RequestUnlockViaHttp(model.ServerAddress, model.FailoverAddress,logWriter);
                    });
                    t.Start();
                    // Waits at most 5000 ms. If the request is slower, it keeps running in the
                    // background, and the checks below still use the model loaded earlier.
                    t.Wait(5000);
                }
            }
            // An end date equal to today still passes.
            if (model.UnlockEndDate < DateTime.Today)
            {
                logWriter.WriteLine("unlock token outdated. (" + model.UnlockEndDate.ToString() + ")");
                return false;
            }
            logWriter.WriteLine("unlock token expiration date: " +
                model.UnlockEndDate.ToString());
            MyX509Chain chain = new MyX509Chain(logWriter);
            // Intermediates are added before Build so the chain can link the main certificate
            // through them.
            foreach (byte[] certByte in model.CertData)
            {
                var baCert = new System.Security.Cryptography.X509Certificates.X509Certificate2(certByte);
                chain.AddIntermediaCert(logWriter,baCert);
            }
            System.Security.Cryptography.X509Certificates.X509Certificate2 cert =
                new System.Security.Cryptography.X509Certificates.X509Certificate2(model.MainCertData);
            if (!chain.Build(logWriter,cert))
            {
                logWriter.WriteLine("verify main certificate with error, please check server side.");
                return false;
            }
            string code;
            // UidType "2" picks one hardware ID source; any other value, null included, picks the
            // other.
            if (model.UidType== "2")
            {
                code = global::Miviria.Asm.Common.HardwareId.GetHardwareIdStr2() + model.UnlockEndDate.ToString("yyyy-MM-dd");
            }
            else
            {
                code = global::Miviria.Asm.Common.HardwareId.GetUIDStr3() + model.UnlockEndDate.ToString("yyyy-MM-dd");
            }
            
            byte[] byValue = new UTF8Encoding(false).GetBytes(code);
            
            // The cast throws if the key is not an RSACryptoServiceProvider, and CheckX509Unlock
            // then returns false.
            var isOk = ((System.Security.Cryptography.RSACryptoServiceProvider)
                            (cert.PublicKey.Key))
                               .VerifyData(byValue, System.Security.Cryptography.SHA256.Create(), model.UidSignature3);
            logWriter.WriteLine("unlock result: " + isOk.ToString());
            return isOk;
            
        }
    }
}
