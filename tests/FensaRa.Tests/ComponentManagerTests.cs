/*
 * Checks how QuanoRenComComponentManager caches components against a local HttpListener on a free
 * loopback port. The server answers getComponentHash.php with the MD5 of mZip as JSON, answers
 * every other path with mZip itself, and counts those other requests as downloads. Tests place a
 * cached file under mRoot/component/version/file first, then check whether GetComponent keeps it,
 * downloads it again, or fails without a server. Dispose closes the listener and deletes the
 * temporary root.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using FensaRa;
using Xunit;

public class ComponentManagerTests : IDisposable
{
    readonly HttpListener mServer = new HttpListener();
    readonly string mRoot = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
    readonly byte[] mZip = Encoding.ASCII.GetBytes("PK component 5.5.0");
    int mDownloads;

    static int FreePort()
    {
        // Binding to port 0 lets the OS choose an unused port, which is read back and released
        // again.
        var probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        int port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        return port;
    }

    string Cached(string content)
    {
        // This layout is the path the manager returns for component uptk, version 5.5.0.
        string path = Path.Combine(mRoot, "uptk", "5.5.0", "UPTK_Extension_5.5.0.zip");
        Directory.CreateDirectory(Path.GetDirectoryName(path));
        File.WriteAllText(path, content);
        return path;
    }

    string StartServer()
    {
        string url = "http://127.0.0.1:" + FreePort() + "/QuanoRenCom/components";
        // HttpListener prefixes must end in a slash.
        mServer.Prefixes.Add(url + "/");
        mServer.Start();
        new Thread(() =>
        {
            while (true)
            {
                HttpListenerContext c;
                // GetContext throws once Dispose closes the listener, which ends this background
                // thread.
                try { c = mServer.GetContext(); } catch (Exception) { return; }
                // The hash is sent as lowercase hex without dashes.
                string md5 = BitConverter.ToString(MD5.Create().ComputeHash(mZip)).Replace("-", "").ToLowerInvariant();
                byte[] body = c.Request.Url.AbsolutePath.EndsWith("/getComponentHash.php") ? Encoding.ASCII.GetBytes("{\"md5\":\"" + md5 + "\"}") : mZip;
                if (!c.Request.Url.AbsolutePath.EndsWith("/getComponentHash.php"))
                    Interlocked.Increment(ref mDownloads);
                c.Response.OutputStream.Write(body, 0, body.Length);
                c.Response.Close();
            }
        }) { IsBackground = true }.Start();
        return url;
    }

    [Fact]
    public void ACachedComponentIsKeptWhenItsMd5MatchesAndDownloadedAgainWhenNot()
    {
        var manager = new QuanoRenComComponentManager(StartServer(), mRoot);
        string path = Cached(Encoding.ASCII.GetString(mZip));
        // The cached bytes equal mZip, so the MD5 matches, the cached path comes back and nothing
        // is downloaded.
        Assert.Equal(path, manager.GetComponent("uptk", "5.5.0", "UPTK_Extension_5.5.0.zip", "eu"));
        Assert.Equal(0, mDownloads);

        // Different content no longer matches the MD5, so exactly one download replaces the file
        // with mZip.
        Cached("damaged");
        manager.GetComponent("uptk", "5.5.0", "UPTK_Extension_5.5.0.zip", "eu");
        Assert.Equal(1, mDownloads);
        Assert.Equal(mZip, File.ReadAllBytes(path));
    }

    [Fact]
    public void WithoutTheServerACachedComponentIsUsedAndAMissingOneIsNotFound()
    {
        // Nothing listens on this fresh port, so the server cannot be reached.
        var manager = new QuanoRenComComponentManager("http://127.0.0.1:" + FreePort() + "/QuanoRenCom/components", mRoot);
        string path = Cached("cached copy");
        Assert.Equal(path, manager.GetComponent("uptk", "5.5.0", "UPTK_Extension_5.5.0.zip", "eu"));
        Assert.Equal("cached copy", File.ReadAllText(path));

        // Without a server and without a cached file, GetComponent throws
        // InvalidOperationException.
        Assert.Throws<InvalidOperationException>(() => manager.GetComponent("configurator", "3.1", "configurator_3.1.zip", "eu"));
    }

    public void Dispose()
    {
        if (mServer.IsListening)
            mServer.Close();
        Directory.Delete(mRoot, true);
    }
}
