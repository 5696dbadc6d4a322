// Stand-in for the game server: a plain HTTP server on 127.0.0.1 that takes the game's POST
// requests, keeps what it was sent (the path and the body) and answers an empty JSON object. It
// runs none of the real server's logic.
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;

public class GameServer
{
    private readonly HttpListener listener = new HttpListener();
    private readonly List<KeyValuePair<string, string>> received = new List<KeyValuePair<string, string>>();

    public GameServer(int port)
    {
        listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
        listener.Start();
        new Thread(Serve) { IsBackground = true }.Start();
    }

    /// <summary>
    /// The requests received so far, each as its path (without the leading slash) and its body.
    /// </summary>
    public List<KeyValuePair<string, string>> Received
    {
        get
        {
            lock (received)
            {
                return new List<KeyValuePair<string, string>>(received);
            }
        }
    }

    public void Stop()
    {
        listener.Stop();
    }

    private void Serve()
    {
        while (listener.IsListening)
        {
            HttpListenerContext context;
            try
            {
                context = listener.GetContext();
            }
            catch (HttpListenerException)
            {
                return;
            }
            catch (System.ObjectDisposedException)
            {
                return;
            }
            string body = new StreamReader(context.Request.InputStream, Encoding.UTF8).ReadToEnd();
            lock (received)
            {
                received.Add(new KeyValuePair<string, string>(context.Request.Url.AbsolutePath.TrimStart('/'), body));
            }
            byte[] answer = Encoding.UTF8.GetBytes("{}");
            context.Response.ContentType = "application/json";
            context.Response.OutputStream.Write(answer, 0, answer.Length);
            context.Response.Close();
        }
    }
}
