/*
 * Obtains and stores an unlock token, either online through the unlock service or offline through
 * XML files. Online, the address is resolved (default, UDP discovery or as given), and
 * GetUnlockCert returns a certificate chain that must validate before Unlock is called with host
 * details and the group-3 UID. Offline, ExportUnlockRequest writes that same request, and
 * ImportUnlockFile reads back the chain and the response. Both paths end in SaveUnlockToken, then
 * AnalyzeAdditionalFlag, then SaveToAppData, so the stored config carries the end date, signature,
 * renew date and certificates.
 */
using Quaneno.Core;
using Quaneno.Security;
using Quaneno.Tools;
using Quaneno.UnlockHost;
using Quaneno.Windows;
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Security.Cryptography.X509Certificates;
using System.ServiceModel;
using System.ServiceModel.Description;
using System.ServiceModel.Discovery;
using System.ServiceModel.Channels;
using System.Xml.Serialization;

namespace Miviria.Asm.Common
{
    internal class HttpUnlockRequest : IHttpUnlockRequest
    {
        #region public static

        /// <summary>
        /// Writes the unlock request as XML to writer, for a host that cannot reach the service;
        /// the fields match the request InvokeService sends.
        /// </summary>
        public static void ExportUnlockRequest(TextWriter writer)
        {
            var request = new UnlockRequest();
            // HostName packs the machine name, the user name, and the product name with its build
            // into one string separated by semicolons.
            request.HostName = $"{Dns.GetHostName()};{Environment.UserName};{GlobalAssemblyInfo.QuanenoProductName} {GlobalAssemblyInfo.QuanenoProductVersion}";
            request.UidString = HardwareId.GetUIDStr3();

            var serializer = new XmlSerializer(typeof(UnlockRequest));
            serializer.Serialize(writer, request);
        }

        /// <summary>
        /// Offline counterpart of InvokeService: deserializes the certificate chain and the
        /// response, checks the chain, then stores the token. A failure in either deserialization,
        /// or a rejected chain, is logged and returns false with nothing saved.
        /// </summary>
        public static bool ImportUnlockFile(IUnlockMessageHandler logWriter, Stream certStream, Stream responseStream)
        {
            CertChain certChain;
            UnlockResponse response;

            try
            {
                var serializer = new XmlSerializer(typeof(CertChain));
                certChain = (CertChain)serializer.Deserialize(certStream);
            }
            catch (Exception x)
            {
                logWriter.WriteLine("deserialize Certificate chain fail: " + x.Message);
                return false;
            }

            try
            {
                var serializer = new XmlSerializer(typeof(UnlockResponse));
                response = (UnlockResponse)serializer.Deserialize(responseStream);
            }
            catch (Exception x)
            {
                logWriter.WriteLine("deserialize response fail: " + x.Message);
                return false;
            }

            logWriter.WriteLine("......done, get response, UnlockDate=" + response.UnlockDate);
            logWriter.WriteLine("......done, get response, there " + certChain.IntermediaCert.Length + " extra certificate");

            if (!VerifyServerCertificate(certChain.MainCert, certChain.IntermediaCert, logWriter))
            {
                return false;
            }

            // Passing null as the server address leaves any stored address as it is, and stores
            // none when there was none.
            var saveModel = SaveUnlockToken(logWriter, response, certChain, null);

            ConfigModel.AnalyzeAdditionalFlag(saveModel);
            ConfigModel.SaveToAppData(saveModel);

            return true;
        }

        #endregion

        #region interface

        /// <summary>
        /// "default" and "auto", in any case, are replaced by the built-in address or by the UDP
        /// discovery result; any other text is used as given. The failover address is taken
        /// literally and is tried only after the first attempt returns false.
        /// </summary>
        public bool RequestUnlockViaHttp(string serverAddr, string failoverAddr, IUnlockMessageHandler logWriter)
        {
            if (serverAddr.Equals("default", StringComparison.OrdinalIgnoreCase))
            {
                serverAddr = "http://unlock-server.example:8732/NyasmUnlock/";
            }
            else if (serverAddr.Equals("auto", StringComparison.OrdinalIgnoreCase))
            {
                serverAddr = FindUnlockServiceAddress(logWriter);
            }

            bool success = RequestUnlockViaHttp(serverAddr, logWriter);
            if (!success && !string.IsNullOrEmpty(failoverAddr))
            {
                logWriter.WriteLine("try failover server");
                success = RequestUnlockViaHttp(failoverAddr, logWriter);
            }
            return success;
        }

        #endregion

        #region private static

        /// <summary>
        /// Broadcasts a discovery probe for IUnlockService, waits up to five seconds and stops at
        /// the first result; returns the first endpoint address, or null when nothing answers.
        /// </summary>
        private static string FindUnlockServiceAddress(IUnlockMessageHandler logWriter)
        {
            DiscoveryClient discoveryClient = new DiscoveryClient(new UdpDiscoveryEndpoint());
            FindCriteria criteria = new FindCriteria(typeof(IUnlockService));
            criteria.Duration = TimeSpan.FromSeconds(5);
            criteria.MaxResults = 1;

            logWriter.WriteLine("discovery unlock server via UDP broadcast");
            FindResponse findResponse = discoveryClient.Find(criteria);
            if (findResponse.Endpoints.Count > 0)
            {
                logWriter.WriteLine("found " + findResponse.Endpoints.Count + " end points");
                for (int i = 0; i < findResponse.Endpoints.Count; ++i)
                {
                    logWriter.WriteLine($"  * {findResponse.Endpoints[0].Address.ToString()}");
                }
                return findResponse.Endpoints[0].Address.ToString();
            }
            else
            {
                logWriter.WriteLine("not found any server");
                return null;
            }
        }

        /// <summary>
        /// Picks the earlier of the two working days before the end date that is still after today,
        /// otherwise the end date itself. Example: an end date on a Monday gives d1 = Friday and d2
        /// = Thursday; if today is Wednesday the result is Thursday, if today is Thursday it is
        /// Friday, and if today is Friday or later it is the Monday end date.
        /// </summary>
        private static DateTime GetNextRenewDate(DateTime unlockEndDate)
        {
            var d1 = GetPreviousWorkDay(unlockEndDate);
            if (d1.CompareTo(DateTime.Today) <= 0)
            {   
                return unlockEndDate;
            }

            var d2 = GetPreviousWorkDay(d1);
            if (d2.CompareTo(DateTime.Today) <= 0)
            {   
                return d1;
            }

            return d2;
        }

        /// <summary>
        /// Steps back at least one day and keeps stepping past Saturday and Sunday; only weekends
        /// are skipped, not holidays.
        /// </summary>
        private static DateTime GetPreviousWorkDay(DateTime date)
        {
            do
            {
                date = date.AddDays(-1);
            } while (date.DayOfWeek == DayOfWeek.Saturday || date.DayOfWeek == DayOfWeek.Sunday);

            return date;
        }

        /// <summary>
        /// Runs the online exchange in a fixed order: fetch the certificate chain, verify it, and
        /// only then send the unlock request, so no request goes to a server whose chain fails. The
        /// binding ignores the system default web proxy, and exceptions from the calls pass up to
        /// RequestUnlockViaHttp.
        /// </summary>
        private static bool InvokeService(EndpointAddress endpointAddress, IUnlockMessageHandler logWriter)
        {
            if (endpointAddress == null)
            {
                return false;
            }

            // create a client
            var client = new UnlockServiceClient(
                new BasicHttpBinding() { UseDefaultWebProxy = false }, endpointAddress);

            // invoke GetUnlockCert()
            logWriter.WriteLine("Invoke GetUnlockCert() via network......");
            CertChain certChain = client.GetUnlockCert();
            logWriter.WriteLine("......done, get response, there " + certChain.IntermediaCert.Length + " extra certificate");

            if (!VerifyServerCertificate(certChain.MainCert, certChain.IntermediaCert, logWriter))
            {
                return false;
            }

            // invoke Unlock(request)
            var request = new UnlockRequest();
            request.HostName = $"{Dns.GetHostName()};{Environment.UserName};{GlobalAssemblyInfo.QuanenoProductName} {GlobalAssemblyInfo.QuanenoProductVersion}";
            request.UidString = HardwareId.GetUIDStr3();
            
            logWriter.WriteLine("Invoke Unlock(request) via network......");
            UnlockResponse response = client.Unlock(request);
            logWriter.WriteLine("......done, get response, UnlockDate=" + response.UnlockDate);

            // The endpoint URI is passed on for storage, but SaveUnlockToken keeps any address
            // already in the config.
            var saveModel = SaveUnlockToken(logWriter, response, certChain, endpointAddress.Uri.ToString());

            ConfigModel.AnalyzeAdditionalFlag(saveModel);
            ConfigModel.SaveToAppData(saveModel);

            return true;
        }

        /// <summary>
        /// Any exception, whether from a malformed address or from a network or service fault, is
        /// logged and reported as false, so the caller can move on to the failover.
        /// </summary>
        private static bool RequestUnlockViaHttp(string serverAddr, IUnlockMessageHandler logWriter)
        {
            try
            {
                var ep = new EndpointAddress(serverAddr);
                return InvokeService(ep, logWriter);
            }
            catch (Exception x)
            {
                logWriter.WriteLine(" request unlock error: " + x.Message);
            }

            return false;
        }

        /// <summary>
        /// Updates the saved config, or a new one when none loads, with the response's end date,
        /// signature and flag, a renew date from GetNextRenewDate, and the certificates. It clears
        /// RevWarning and replaces any earlier certificate list. Nothing is written here: callers
        /// pass the result to AnalyzeAdditionalFlag and then SaveToAppData.
        /// </summary>
        private static ConfigModel SaveUnlockToken(IUnlockMessageHandler logWriter, UnlockResponse response, CertChain certChain, string serverAddr)
        {
            var config = ConfigModel.LoadFromAppData();

            ConfigModel unlockInfo;
            if (config != null)
            {
                unlockInfo = config;
            }
            else
            {
                unlockInfo = new ConfigModel();
            }

            // DateTime.Parse uses the current thread culture, and an unparseable date throws to
            // the caller.
            unlockInfo.UnlockEndDate = DateTime.Parse(response.UnlockDate);
            unlockInfo.UidSignature3 = response.Signature;
            unlockInfo.UidType = "3";
            unlockInfo.AdditionalFlag = response.AdditionalFlag;
            unlockInfo.RenewDate = GetNextRenewDate(unlockInfo.UnlockEndDate);
            unlockInfo.RevWarning = new List<ConfigRevWarningModel>();

            if (unlockInfo.ServerAddress == null)
            {
                unlockInfo.ServerAddress = serverAddr;
            }
            unlockInfo.CertData = new List<byte[]>();

            foreach (byte[] data in certChain.IntermediaCert)
            {
                unlockInfo.CertData.Add(data);
            }

            unlockInfo.MainCertData = certChain.MainCert;

            logWriter.WriteLine("save certificate to local AppData");
            return unlockInfo;
        }

        /// <summary>
        /// Adds each intermediate certificate to a MyX509Chain, then builds the chain for the main
        /// certificate; only a successful Build returns true. Certificate bytes that cannot be read
        /// throw from the X509Certificate2 constructor.
        /// </summary>
        private static bool VerifyServerCertificate(byte[] mainCertData, byte[][] caCertData, IUnlockMessageHandler logWriter)
        {
            var chain = new Quaneno.Security.MyX509Chain(logWriter);
            foreach (byte[] cacert in caCertData)
            {
                X509Certificate2 cert = new X509Certificate2(cacert);
                chain.AddIntermediaCert(logWriter, cert);
            }

            X509Certificate2 maincert = new X509Certificate2(mainCertData);
            bool valid = chain.Build(logWriter, maincert);
            if (!valid)
            {
                logWriter.WriteLine("verify main certificate with error, please check server side.");
                return false;
            }
            return true;
        }
        #endregion
    }
}
