// Stand-in for the internet and the game's config server: a small HTTP server on 127.0.0.1 that
// answers requests for any host (the scripts reach it through the HTTP_PROXY setting): "/" with
// 200, other paths from the www folder beside it, else 404. It listens on a loopback socket itself,
// since HttpListener on 127.0.0.1 turns away proxied requests that name another host.
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;

public class WebServer
{
    readonly TcpListener listener;
    readonly string root;

    public WebServer(int port, string root)
    {
        this.root = Path.GetFullPath(root);
        listener = new TcpListener(IPAddress.Loopback, port);
    }

    public static void Main(string[] args)
    {
        int port = args.Length > 0 ? int.Parse(args[0]) : 8080;
        WebServer server = new WebServer(port, Path.Combine(AppContext.BaseDirectory, "www"));
        server.Start();
        Console.WriteLine("config server on 127.0.0.1:" + port);
        Task.Delay(-1).Wait();
    }

    public void Start()
    {
        listener.Start();
        Task.Run(Serve);
    }

    public void Stop()
    {
        listener.Stop();
    }

    async Task Serve()
    {
        while (true)
        {
            TcpClient client;
            try
            {
                client = await listener.AcceptTcpClientAsync();
            }
            catch (Exception)
            {
                return;
            }
            _ = Task.Run(() => Answer(client));
        }
    }

    void Answer(TcpClient client)
    {
        using (client)
        using (NetworkStream stream = client.GetStream())
        {
            StreamReader reader = new StreamReader(stream, Encoding.ASCII);
            string[] request = (reader.ReadLine() ?? "").Split(' ');
            while (!string.IsNullOrEmpty(reader.ReadLine())) { }
            string target = request.Length > 1 ? request[1] : "/";
            string path = Uri.TryCreate(target, UriKind.Absolute, out Uri uri) ? uri.AbsolutePath : target;
            path = path.TrimStart('/');
            string file = Path.GetFullPath(Path.Combine(root, path));
            string status = "200 OK";
            byte[] body = new byte[0];
            if (path.Length > 0)
            {
                if (file.StartsWith(root) && File.Exists(file)) body = File.ReadAllBytes(file);
                else
                {
                    status = "404 Not Found";
                    body = Encoding.ASCII.GetBytes("not found");
                }
            }
            byte[] head = Encoding.ASCII.GetBytes("HTTP/1.1 " + status + "\r\nContent-Type: text/plain\r\nContent-Length: " + body.Length + "\r\nConnection: close\r\n\r\n");
            stream.Write(head, 0, head.Length);
            stream.Write(body, 0, body.Length);
        }
    }
}
