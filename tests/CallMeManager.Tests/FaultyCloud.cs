/*
 * Runs an HttpListener proxy on its own loopback port in front of the CloudServer port. The
 * request's method, path, query, body, content type and cookies are passed on, and the status,
 * body and Set-Cookie headers are copied back. Fail and Clear change the fault table from the test
 * thread while Serve reads it on pool threads, so every access is locked. The constructor logs in
 * through the proxy, so the session cookie travels through it until Dispose.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using FendaTia.BelbedexHttp;
using FendaTia.JSONElements;
using USharpShared;
using Xunit;

/// <summary>
/// A proxy in front of the cloud stand-in, which the program is logged in through: every request passes unchanged
/// except those a test fails, by method and a part of the path ("DELETE /delete_site"), with the HTTP status and
/// result code given, or with a dropped connection (status 0). Disposed, it logs the program in to the stand-in again.
/// </summary>
public sealed class FaultyCloud : IDisposable
{
    readonly HttpListener listener = new HttpListener();
    /// <summary>
    /// Cookies are copied by hand rather than kept in a container, and redirects are not followed,
    /// so the proxy holds no session of its own.
    /// </summary>
    readonly HttpClient client = new HttpClient(new HttpClientHandler { UseCookies = false, AllowAutoRedirect = false });
    readonly string target;
    /// <summary>
    /// Keys look like "METHOD /path-fragment" and map to a status and a result code.
    /// </summary>
    readonly Dictionary<string, Tuple<int, EResultCodes>> faults = new Dictionary<string, Tuple<int, EResultCodes>>();

    public FaultyCloud(int targetPort)
    {
        target = "http://127.0.0.1:" + targetPort;
        // A TcpListener on port 0 borrows a free port, then releases it so that HttpListener can
        // bind it.
        var probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        int port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
        listener.Start();
        // The accept loop ends when GetContextAsync throws after the listener is closed. A failure
        // while serving aborts only that connection.
        Task.Run(async () =>
        {
            while (listener.IsListening)
            {
                HttpListenerContext c;
                try { c = await listener.GetContextAsync(); }
                catch (Exception) { return; }
                try { await Serve(c); }
                catch (Exception) { c.Response.Abort(); }
            }
        });
        // From here on the app's requests go through the proxy.
        LogIn("http://127.0.0.1:" + port + "/");
    }

    static void LogIn(string address)
    {
        SharedGlobal.SettingsManager.SetAppSetting("cloudAddress", address);
        BelbedexHttpClient.setBelbedexHttpClientBase(new[] { "eu.cloud.example", "cn.cloud.example" }, 0, "");
        // Task.Run keeps the login's awaits off the caller's thread, so blocking on the result
        // cannot deadlock a UI thread.
        Assert.Equal(HttpStatusCode.OK, Task.Run(() => BelbedexCloudAuth.UserLogin("installer@example.com", "Installer-2024")).GetAwaiter().GetResult());
    }

    public void Fail(string request, int status = 200, EResultCodes code = EResultCodes.Fail)
    {
        // A later Fail with the same key replaces the earlier fault.
        lock (faults) faults[request] = Tuple.Create(status, code);
    }

    public void Clear()
    {
        lock (faults) faults.Clear();
    }

    async Task Serve(HttpListenerContext c)
    {
        Tuple<int, EResultCodes> fault;
        // A fault matches when its key starts with the request method followed by " /", and the
        // request path contains the part after the space. For example, "DELETE /delete_site"
        // matches a DELETE to any path containing /delete_site; the first match in dictionary
        // order wins.
        lock (faults) fault = faults.Where(f => f.Key.StartsWith(c.Request.HttpMethod + " /") && c.Request.Url.AbsolutePath.Contains(f.Key.Split(' ')[1])).Select(f => f.Value).FirstOrDefault();
        byte[] data;
        if (fault != null)
        {
            // Status 0 declares 100 bytes, sends one and aborts, so the client sees a truncated
            // body rather than a clean error.
            if (fault.Item1 == 0)
            {
                // cut off within the body
                c.Response.ContentLength64 = 100;
                c.Response.OutputStream.Write(new byte[] { (byte)'{' }, 0, 1);
                c.Response.Abort();
                return;
            }
            c.Response.StatusCode = fault.Item1;
            // An error body in the cloud's shape: the result code as a number, its enum name as
            // the message, and null data.
            data = Encoding.UTF8.GetBytes("{\"result_code\":" + (int)fault.Item2 + ",\"result_msg\":\"" + fault.Item2 + "\",\"data\":null}");
        }
        else
        {
            var request = new HttpRequestMessage(new HttpMethod(c.Request.HttpMethod), target + c.Request.Url.PathAndQuery);
            using (var body = new MemoryStream())
            {
                // The request body is always drained but attached only when the request declared
                // one, so a request without a body is forwarded without one.
                c.Request.InputStream.CopyTo(body);
                if (c.Request.HasEntityBody)
                {
                    request.Content = new ByteArrayContent(body.ToArray());
                    request.Content.Headers.TryAddWithoutValidation("Content-Type", c.Request.ContentType);
                }
            }
            if (c.Request.Headers["Cookie"] != null)
                request.Headers.TryAddWithoutValidation("Cookie", c.Request.Headers["Cookie"]);
            HttpResponseMessage response = await client.SendAsync(request);
            data = await response.Content.ReadAsByteArrayAsync();
            // The upstream status and body are passed back unchanged.
            c.Response.StatusCode = (int)response.StatusCode;
            IEnumerable<string> cookies;
            if (response.Headers.TryGetValues("Set-Cookie", out cookies))
                foreach (string cookie in cookies)
                    c.Response.AppendHeader("Set-Cookie", cookie);
        }
        c.Response.ContentType = "application/json; charset=utf-8";
        c.Response.ContentLength64 = data.Length;
        c.Response.OutputStream.Write(data, 0, data.Length);
        c.Response.Close();
    }

    public void Dispose()
    {
        // Closing the listener ends the accept loop. The login that follows moves the app's
        // session back to the target directly.
        listener.Close();
        client.Dispose();
        LogIn(target + "/");
    }
}
