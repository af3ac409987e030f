// Stand-in for the vendor's licence and update server laus.vendor.example, which can't be had here.
// Plain HTTP on 127.0.0.1, reached through the HTTP proxy setting, answering by the request's path.
// Update pages answer from a folder laid out FOLDER/<product>/<version>/; licence pages always refuse.
// Start: mono LausServer.exe PORT FOLDER
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace LausServer
{
    public class Server
    {
        private readonly string folder;
        private readonly TcpListener listener;

        public Server(string folder, int port)
        {
            this.folder = folder;
            listener = new TcpListener(IPAddress.Loopback, port);
        }

        public int Port
        {
            get { return ((IPEndPoint)listener.LocalEndpoint).Port; }
        }

        public static void Main(string[] args)
        {
            Server server = new Server(args[1], int.Parse(args[0]));
            server.Start();
            Console.WriteLine("LausServer on 127.0.0.1:" + server.Port + " serving " + args[1]);
            Thread.Sleep(Timeout.Infinite);
        }

        public void Start()
        {
            listener.Start();
            new Thread(() =>
            {
                try
                {
                    while (true)
                    {
                        TcpClient client = listener.AcceptTcpClient();
                        ThreadPool.QueueUserWorkItem(_ => Serve(client));
                    }
                }
                catch (SocketException)
                {
                }
            }) { IsBackground = true }.Start();
        }

        public void Stop()
        {
            listener.Stop();
        }

        private void Serve(TcpClient client)
        {
            using (client)
            using (NetworkStream stream = client.GetStream())
            {
                string[] requestLine = ReadLine(stream).Split(' ');
                var headers = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
                for (string line = ReadLine(stream); line != ""; line = ReadLine(stream))
                    headers[line.Substring(0, line.IndexOf(':'))] = line.Substring(line.IndexOf(':') + 1).Trim();
                if (headers.ContainsKey("Expect"))
                    Write(stream, Encoding.ASCII.GetBytes("HTTP/1.1 100 Continue\r\n\r\n"));
                string length;
                byte[] body = new byte[headers.TryGetValue("Content-Length", out length) ? int.Parse(length) : 0];
                for (int read = 0; read < body.Length; )
                    read += stream.Read(body, read, body.Length - read);
                var form = new Dictionary<string, string>();
                foreach (string pair in Encoding.UTF8.GetString(body).Split('&').Where(p => p.Contains('=')))
                    form[WebUtility.UrlDecode(pair.Split('=')[0])] = WebUtility.UrlDecode(pair.Substring(pair.IndexOf('=') + 1));
                string product;
                form.TryGetValue("product", out product);
                byte[] answer = Answer(new Uri(new Uri("http://" + headers["Host"]), requestLine[1]), product ?? "");
                string status = answer == null ? "404 Not Found" : "200 OK";
                answer = answer ?? new byte[0];
                Write(stream, Encoding.ASCII.GetBytes("HTTP/1.1 " + status + "\r\nContent-Length: " + answer.Length + "\r\nConnection: close\r\n\r\n"));
                Write(stream, answer);
            }
        }

        private byte[] Answer(Uri url, string product)
        {
            switch (url.AbsolutePath)
            {
                case "/newestVersion.php":
                    return Encoding.UTF8.GetBytes(NewestVersion(product) ?? "");
                case "/getdownloadurl.php":
                    string version = NewestVersion(product);
                    return Encoding.UTF8.GetBytes(version == null ? "" : "http://" + url.Authority + "/" + product + "/" + version + ".zip");
                case "/checkLicense.php":
                    return Encoding.UTF8.GetBytes("False");
                case "/registerLicense.php":
                    return Encoding.UTF8.GetBytes("WRONG");
                case "/testingPhase.php":
                case "/startTestPhase.php":
                    return Encoding.UTF8.GetBytes("0");
            }
            string package = Path.Combine(folder, Uri.UnescapeDataString(url.AbsolutePath.TrimStart('/')));
            string versionFolder = package.Substring(0, package.Length - ".zip".Length);
            if (!package.EndsWith(".zip") || !Directory.Exists(versionFolder))
                return null;
            return Zip(versionFolder);
        }

        private string NewestVersion(string product)
        {
            string productFolder = Path.Combine(folder, product);
            Version parsed;
            if (!Directory.Exists(productFolder))
                return null;
            return Directory.GetDirectories(productFolder).Select(Path.GetFileName)
                .Where(name => Version.TryParse(name, out parsed))
                .OrderBy(Version.Parse).LastOrDefault();
        }

        private static byte[] Zip(string versionFolder)
        {
            using (MemoryStream memory = new MemoryStream())
            {
                using (ZipArchive zip = new ZipArchive(memory, ZipArchiveMode.Create, true))
                {
                    foreach (string file in Directory.GetFiles(versionFolder, "*", SearchOption.AllDirectories).OrderBy(f => f, StringComparer.Ordinal))
                        zip.CreateEntryFromFile(file, file.Substring(versionFolder.Length + 1).Replace('\\', '/'));
                }
                return memory.ToArray();
            }
        }

        private static string ReadLine(Stream stream)
        {
            var line = new StringBuilder();
            for (int b = stream.ReadByte(); b != -1 && b != '\n'; b = stream.ReadByte())
                if (b != '\r')
                    line.Append((char)b);
            return line.ToString();
        }

        private static void Write(Stream stream, byte[] bytes)
        {
            stream.Write(bytes, 0, bytes.Length);
        }
    }
}
