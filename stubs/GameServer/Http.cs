// Stand-in for the game's servers (SmartFox game server and web service): plain in-memory state on 127.0.0.1, not the real servers.
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Web;

namespace GameServer
{
    public sealed partial class StandInServer
    {
        private HttpListener http;

        // HttpListener takes no port 0: a free port is found first.
        private void StartHttp()
        {
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            this.BaseUrl = "http://127.0.0.1:" + port;
            this.http = new HttpListener();
            this.http.Prefixes.Add(this.BaseUrl + "/");
            this.http.Start();
            Run(this.AcceptHttp);
        }

        private void AcceptHttp()
        {
            try
            {
                while (true)
                {
                    var context = this.http.GetContext();
                    Run(() => this.Answer(context));
                }
            }
            catch (HttpListenerException)
            {
                // stopped
            }
            catch (ObjectDisposedException)
            {
            }
        }

        // "/" answers the client's connectivity check, "/ws" is the web service, anything else a data/ file with {base} put in.
        private void Answer(HttpListenerContext context)
        {
            var response = context.Response;
            try
            {
                string path = context.Request.Url.AbsolutePath;
                string text = null;
                byte[] body = null;
                Log?.Invoke("HTTP " + path);
                if (path == "/")
                {
                    text = "ok";
                }
                else if (path == "/ws")
                {
                    string form = new StreamReader(context.Request.InputStream, Utf8).ReadToEnd();
                    text = Json.Write(WebService.Call(this, HttpUtility.ParseQueryString(form)));
                    Log?.Invoke("web service " + form + " -> " + text);
                    response.ContentType = "application/json";
                }
                else
                {
                    string root = Path.GetFullPath(this.World.DataDir);
                    string file = Path.GetFullPath(Path.Combine(root, Uri.UnescapeDataString(path).TrimStart('/')));
                    if (!file.StartsWith(root + Path.DirectorySeparatorChar) || !File.Exists(file))
                    {
                        response.StatusCode = 404;
                        text = "Not found";
                    }
                    else if (file.EndsWith(".json") || file.EndsWith(".txt"))
                    {
                        text = File.ReadAllText(file).Replace("{base}", this.BaseUrl);
                    }
                    else
                    {
                        body = File.ReadAllBytes(file);
                    }
                }
                body = body ?? Utf8.GetBytes(text);
                response.ContentLength64 = body.Length;
                response.OutputStream.Write(body, 0, body.Length);
            }
            catch (ObjectDisposedException)
            {
                // stopped while answering
            }
            catch (Exception e)
            {
                // The answer is cut off: the server may have stopped while the response was being written.
                Console.Error.WriteLine("GameServer: " + context.Request.Url + " failed: " + e);
                response.Abort();
            }
            finally
            {
                response.Close();
            }
        }
    }
}
