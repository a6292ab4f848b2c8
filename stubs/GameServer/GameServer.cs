// Stand-in for the game's web server (check.php, upload.php) on loopback: check.php answers from the settings below, upload.php keeps the posted image.
using System;
using System.IO;
using System.Net;
using System.Text;
using System.Threading.Tasks;

public static class GameServer
{
    // check.php reply: "LatestVersion,Online(1/0),OnlineCost,Timestamp".
    public static int LatestVersion = 1, OnlineCost = 100;
    public static bool Online = true;
    public static string UploadDir = Path.Combine(Path.GetTempPath(), "gameserver-uploads");
    static HttpListener listener;

    public static void Start(int port)
    {
        listener = new HttpListener();
        listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
        listener.Start();
        var l = listener;
        Task.Run(() => { try { while (true) Handle(l.GetContext()); } catch (Exception) when (!l.IsListening) { } });
    }

    public static void Stop() { listener.Close(); listener = null; }

    static void Handle(HttpListenerContext ctx)
    {
        var req = ctx.Request;
        string path = req.Url.AbsolutePath, body = null;
        if (req.HttpMethod == "GET" && path == "/app/check.php")
            body = LatestVersion + "," + (Online ? 1 : 0) + "," + OnlineCost + "," + DateTimeOffset.UtcNow.ToUnixTimeSeconds();
        else if (req.HttpMethod == "POST" && path == "/2048/upload.php" && SaveUpload(req))
            body = "OK";
        ctx.Response.StatusCode = body == null ? 404 : 200;
        var bytes = Encoding.UTF8.GetBytes(body ?? "Not Found");
        ctx.Response.OutputStream.Write(bytes, 0, bytes.Length);
        ctx.Response.Close();
    }

    // Keeps the first file part of a multipart/form-data body under UploadDir by its file name.
    static bool SaveUpload(HttpListenerRequest req)
    {
        int b = req.ContentType == null ? -1 : req.ContentType.IndexOf("boundary=");
        if (b < 0) return false;
        var ms = new MemoryStream();
        req.InputStream.CopyTo(ms);
        byte[] data = ms.ToArray();
        string text = Encoding.Latin1.GetString(data); // one char per byte, so indices match
        string boundary = "--" + req.ContentType.Substring(b + 9).Trim('"');
        int fn = text.IndexOf("filename=");
        if (fn < 0) return false;
        string name = text.Substring(fn + 9, text.IndexOf("\r\n", fn) - fn - 9).Split(';')[0].Trim('"');
        name = Path.GetFileName(name);
        int start = text.IndexOf("\r\n\r\n", fn) + 4, end = text.IndexOf("\r\n" + boundary, start);
        Directory.CreateDirectory(UploadDir);
        File.WriteAllBytes(Path.Combine(UploadDir, name), data.AsSpan(start, end - start).ToArray());
        return true;
    }
}
