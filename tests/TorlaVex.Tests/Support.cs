/*
 * Gives tests a local HTTP server and a way to run a test under a chosen data-services channel.
 * LoopbackServer finds a free port, accepts connections on a background thread and hands each
 * request to the thread pool. There it is recorded, then answered by the handler mapped to its
 * path, or with a 404. Channel.Run copies the channel and the test delegate into a new AppDomain,
 * sets AppConfig.Group there, runs the test and rethrows any failure text in the calling domain.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Torlavex.Models.App;
using TorlaVex.Common.Enums;

namespace TorlaVex.Tests
{
    /// <summary>
    /// An HTTP listener on 127.0.0.1 that answers mapped paths (404 elsewhere) and records each request.
    /// </summary>
    public sealed class LoopbackServer : IDisposable
    {
        public sealed class Request
        {
            /// <summary>
            /// Path is the URL's absolute path without the query string, and Body is the whole
            /// request body read as text.
            /// </summary>
            public string Method, Path, Body;
            public WebHeaderCollection Headers = new WebHeaderCollection();
        }

        private readonly HttpListener _listener = new HttpListener();
        private readonly Dictionary<string, Action<HttpListenerContext>> _routes = new Dictionary<string, Action<HttpListenerContext>>();
        private readonly List<Request> _requests = new List<Request>();

        public string Url { get; }

        public LoopbackServer()
        {
            // Port 0 makes the OS pick a free port, and the probe is stopped so HttpListener can
            // register that port in its prefix.
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            Url = $"http://127.0.0.1:{((IPEndPoint)probe.LocalEndpoint).Port}/";
            probe.Stop();
            _listener.Prefixes.Add(Url);
            _listener.Start();
            // The accept loop runs on a background thread so it does not keep the test process
            // alive.
            new Thread(Serve) { IsBackground = true }.Start();
        }

        public List<Request> Requests
        {
            // Returns a copy taken under the lock, so a test can enumerate it while workers are
            // still adding requests.
            get { lock (_requests) return new List<Request>(_requests); }
        }

        /// <summary>
        /// Keys are compared exactly against the request's AbsolutePath, such as "/page", and
        /// mapping a path again replaces its handler.
        /// </summary>
        public void Map(string path, Action<HttpListenerContext> handler) => _routes[path] = handler;

        public void Map(string path, string body, int status = 200) => Map(path, c => Reply(c, status, body));

        public static void Reply(HttpListenerContext context, int status, string body)
        {
            var bytes = Encoding.UTF8.GetBytes(body);
            context.Response.StatusCode = status;
            // Content length counts UTF-8 bytes, not characters: "<p>域名</p>" has 9 characters but
            // 13 bytes.
            context.Response.ContentLength64 = bytes.Length;
            context.Response.OutputStream.Write(bytes, 0, bytes.Length);
            context.Response.Close();
        }

        private void Serve()
        {
            while (true)
            {
                HttpListenerContext context;
                try
                {
                    // GetContext blocks; after Dispose closes the listener it throws, and the loop
                    // ends.
                    context = _listener.GetContext();
                }
                catch
                {
                    return;
                }
                // Handling each request on the pool keeps a slow handler from delaying the next
                // accept.
                ThreadPool.QueueUserWorkItem(_ => Handle(context));
            }
        }

        private void Handle(HttpListenerContext context)
        {
            var request = new Request { Method = context.Request.HttpMethod, Path = context.Request.Url.AbsolutePath };
            request.Headers.Add(context.Request.Headers);
            using (var reader = new StreamReader(context.Request.InputStream))
            {
                request.Body = reader.ReadToEnd();
            }
            // Recorded before routing, so requests that get a 404 or whose handler throws still
            // appear in Requests.
            lock (_requests) _requests.Add(request);
            // Any exception from a handler or a reply is swallowed so it cannot end the process
            // from a pool thread.
            try
            {
                if (_routes.TryGetValue(request.Path, out var handler))
                {
                    handler(context);
                }
                else
                {
                    Reply(context, 404, "");
                }
            }
            catch
            {
            }
        }

        public void Dispose() => _listener.Close();
    }

    /// <summary>
    /// AccountConfig reads the channel once per process, so a test of a channel runs in an AppDomain of its own.
    /// </summary>
    public static class Channel
    {
        public static void Run(DataServicesPlatform channel, CrossAppDomainDelegate test)
        {
            // The new domain reuses the current setup information so it resolves the same
            // assemblies and configuration.
            var domain = AppDomain.CreateDomain(channel.ToString(), null, AppDomain.CurrentDomain.SetupInformation);
            try
            {
                domain.SetData("channel", (int)channel);
                domain.SetData("test", test);
                // SetGroup runs first so the group is already set when the test reads it.
                domain.DoCallBack(SetGroup);
                domain.DoCallBack(RunTest);
                if (domain.GetData("failure") is string failure)
                {
                    throw new Xunit.Sdk.XunitException(failure);
                }
            }
            finally
            {
                // Unloading in finally discards the domain's statics even when the test fails.
                AppDomain.Unload(domain);
            }
        }

        /// <summary>
        /// Runs inside the new domain, so only that domain's copy of AppConfig.Group changes.
        /// </summary>
        private static void SetGroup() => AppConfig.Group = (int)AppDomain.CurrentDomain.GetData("channel");

        // xunit's exceptions do not cross AppDomains, so the failure goes back as text.
        private static void RunTest()
        {
            try
            {
                ((CrossAppDomainDelegate)AppDomain.CurrentDomain.GetData("test"))();
            }
            catch (Exception e)
            {
                // ToString keeps the exception type, message and stack trace in the text sent
                // back.
                AppDomain.CurrentDomain.SetData("failure", e.ToString());
            }
        }
    }
}
