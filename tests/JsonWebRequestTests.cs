/*
 * Stands up a one-shot HTTP server on the loopback address and checks three things about
 * JsonWebRequest: it reads a JSON reply into a data-contract type, it posts a request body as
 * JSON, and it turns a non-success status into an exception. Serve returns the base URL at once
 * while a background task waits for exactly one request, so each test makes a single call against
 * its own port.
 */
using System;
using System.Net;
using System.Net.Sockets;
using System.Runtime.Serialization;
using System.Text;
using System.Threading.Tasks;
using Quaneno.Common.Web.Json;
using Xunit;

namespace Quaneno.Tests
{
    /// <summary>
    /// The JSON requests that Q-Writer's web service makes, against a server on this machine.
    /// </summary>
    public class JsonWebRequestTests
    {
        /// <summary>
        /// DataContract with DataMember on both properties lets the contract serializer map the
        /// JSON keys Name and Count in both directions.
        /// </summary>
        [DataContract]
        public class VersionResult
        {
            [DataMember] public string Name { get; set; }
            [DataMember] public int Count { get; set; }
        }

        private static string Serve(int status, string body, Action<HttpListenerRequest> seen = null)
        {
            // Binding to port 0 lets the system pick a free port. The probe is stopped so that
            // HttpListener can take that same port under its prefix.
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            string prefix = "http://127.0.0.1:" + port + "/";
            var listener = new HttpListener();
            listener.Prefixes.Add(prefix);
            listener.Start();
            Task.Run(() =>
            {
                // GetContext blocks until the one request arrives; after replying to it the
                // listener serves nothing more.
                var context = listener.GetContext();
                // The callback runs before the reply is written, so whatever it records is in
                // place by the time the client call returns and the test asserts on it.
                seen?.Invoke(context.Request);
                byte[] bytes = Encoding.UTF8.GetBytes(body);
                context.Response.StatusCode = status;
                context.Response.ContentLength64 = bytes.Length;
                context.Response.OutputStream.Write(bytes, 0, bytes.Length);
                context.Response.Close();
            });
            return prefix;
        }

        [Fact]
        public void GetReadsTheJsonReply()
        {
            string url = Serve(200, "{\"Name\":\"NY5\",\"Count\":3}");
            var result = JsonWebRequest.Get<VersionResult>(new Uri(url + "Check/Version/x"));
            Assert.Equal("NY5", result.Name);
            Assert.Equal(3, result.Count);
        }

        [Fact]
        public void ExecuteRequestPostsTheDataAsJson()
        {
            string method = null, content = null;
            string url = Serve(200, "{\"Name\":\"ok\",\"Count\":1}", r =>
            {
                method = r.HttpMethod;
                content = new System.IO.StreamReader(r.InputStream).ReadToEnd();
            });
            var result = JsonWebRequest.ExecuteRequest<VersionResult>(new Uri(url), new VersionResult { Name = "a", Count = 2 }, "POST");
            Assert.Equal("ok", result.Name);
            Assert.Equal("POST", method);
            Assert.Contains("\"Count\":2", content);
        }

        [Fact]
        public void AnHttpErrorGivesItsStatusAndBody()
        {
            string url = Serve(404, "no such file");
            var error = Assert.Throws<Exception>(() => JsonWebRequest.Get<VersionResult>(new Uri(url + "InfoEx/File/1")));
            // The message carries the status enum name, its number in parentheses, then the
            // response body.
            Assert.Equal("StatusCode:NotFound(404);Content:no such file", error.Message);
        }
    }
}
