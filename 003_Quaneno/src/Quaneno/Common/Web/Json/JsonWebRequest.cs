/*
 * Sends HTTP requests and reads JSON replies into a caller-chosen type with
 * DataContractJsonSerializer, and also re-exposes the version constants held in AssemblyInfo. Get
 * and ExecuteRequest follow the same path: they build an HttpWebRequest, write the serialized
 * request object when there is one, then deserialize the response stream as T. Both turn a
 * WebException into a plain Exception whose message carries either the transport error text or the
 * server's status code and body.
 */
using System;
using System.IO;
using System.Net;
using System.Runtime.Serialization.Json;

namespace Quaneno.Common.Web.Json
{
    /// <summary>
    /// json 請求
    /// </summary>
    public sealed class JsonWebRequest
    {
        /// <summary>
        /// 取得主版本號
        /// </summary>
        public static string Major { get { return AssemblyInfo.Major; } }

        /// <summary>
        /// 取得次版本號
        /// </summary>
        public static string Minor { get { return AssemblyInfo.Minor; } }

        // 取得主次版本號
        public static string MainVersion { get { return AssemblyInfo.MainVersion; } }

        /// <summary>
        /// Get資料
        /// </summary>
        /// <typeparam name="T">回應資料型態</typeparam>
        /// <param name="uri">請求資源</param>
        /// <returns>回應資料</returns>
        /// <exception cref="Exception">例外訊息</exception>
        public static T Get<T>(System.Uri uri)
        {
            // Only WebException is caught below, so a reply that cannot be deserialized surfaces
            // as the serializer's own exception.
            try
            {
                //Request Data Setting
                HttpWebRequest httpWebRequest = WebRequest.Create(uri) as HttpWebRequest;
                httpWebRequest.Method = "GET";
                httpWebRequest.ContentType = "application/json";

                //Read Response Data
                using (HttpWebResponse httpWebResponse = httpWebRequest.GetResponse() as HttpWebResponse)
                {
                    using (Stream stream = httpWebResponse.GetResponseStream())
                    {
                        // The serializer is built per call from typeof(T), so T alone decides
                        // which JSON members are read from the stream.
                        DataContractJsonSerializer dcSerializer = new DataContractJsonSerializer(typeof(T));
                        return ((T)dcSerializer.ReadObject(stream));
                    }
                }
            }
            catch (WebException webEx)
            {
                // A null Response means no HTTP reply arrived, for example after a failed
                // connection, so the inner exception's message is preferred when there is one.
                if (webEx.Response == null) throw new Exception("Error:" + (webEx.InnerException != null ? webEx.InnerException.Message : webEx.Message));

                HttpWebResponse webErrResponse = webEx.Response as HttpWebResponse;
                using (Stream resStream = webErrResponse.GetResponseStream())
                {
                    using (StreamReader reader = new StreamReader(resStream))
                    {
                        // Reads the whole error body so the message keeps the server's text: a 404
                        // reply with body "x" becomes "StatusCode:NotFound(404);Content:x". The
                        // WebException is not attached as an inner exception.
                        throw new Exception(string.Format("StatusCode:{0}({1});Content:{2}", webErrResponse.StatusCode, (int)webErrResponse.StatusCode, reader.ReadToEnd()));
                    }
                }
            }
        }

        /// <summary>
        /// 執行請求
        /// </summary>
        /// <typeparam name="T">回應資料型態</typeparam>
        /// <param name="uri">請求資源</param>
        /// <param name="method">Http方法</param>
        /// <param name="data">請求資料(Json轉成字串傳送)</param>
        /// <returns>回應資料</returns>
        /// <exception cref="Exception">例外訊息</exception>
        public static T ExecuteRequest<T>(System.Uri uri, object data, string method)
        {
            try
            {
                //Request Data Setting
                HttpWebRequest httpWebRequest = WebRequest.Create(uri) as HttpWebRequest;
                // With null data, ContentType stays at its default and the request goes out
                // without a body, using the method that was passed.
                httpWebRequest.Method = method;
                if (data != null)
                {
                    httpWebRequest.ContentType = "application/json";
                    // Uses the runtime type of data rather than its declared object type, so the
                    // members of the actual class are written.
                    DataContractJsonSerializer dcSerializer = new DataContractJsonSerializer(data.GetType());
                    // The body is written and its stream closed before GetResponse, which sends
                    // the finished request.
                    Stream outStream = httpWebRequest.GetRequestStream();
                    dcSerializer.WriteObject(outStream, data);
                    outStream.Close();
                }

                //Read Response Data
                using (HttpWebResponse httpWebResponse = httpWebRequest.GetResponse() as HttpWebResponse)
                {
                    // T fixes the response shape independently of the type that was sent.
                    DataContractJsonSerializer dcSerializerRes = new DataContractJsonSerializer(typeof(T));
                    using (Stream inStream = httpWebResponse.GetResponseStream())
                    {
                        return (T)dcSerializerRes.ReadObject(inStream);
                    }
                }
            }
            catch (WebException webEx)
            {
                // Matches Get: a transport failure gives "Error:" plus a message, and an HTTP
                // error reply gives the status name, number and body.
                if (webEx.Response == null) throw new Exception("Error:" + (webEx.InnerException != null ? webEx.InnerException.Message : webEx.Message));

                HttpWebResponse webErrResponse = webEx.Response as HttpWebResponse;
                using (Stream resStream = webErrResponse.GetResponseStream())
                {
                    using (StreamReader reader = new StreamReader(resStream))
                    {
                        throw new Exception(string.Format("StatusCode:{0}({1});Content:{2}", webErrResponse.StatusCode, (int)webErrResponse.StatusCode, reader.ReadToEnd()));
                    }
                }
            }
        }
    }
}
