// Stand-in for the game server's web side (not the real one): serves the content files of
// Assets/Resources over HTTP on 127.0.0.1 in the layout FileContentSystemHandler requests
// (<host><content path><platform>.xml for the manifest, <host><content path><file> for a file)
// and a plain status page at /status/.
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Xml.Linq;
using com.pelroFen.chaosSphere.common.networkObject;

namespace GameServer
{
    public class ContentHost : IDisposable
    {
        private readonly string folder;
        private readonly HttpListener listener = new HttpListener();
        private Thread thread;

        public ContentHost(string folder)
        {
            this.folder = folder;
            Version = "1.0.0";
        }

        /// <summary>http://127.0.0.1:port, with no path: the game appends its content path.</summary>
        public string BaseUrl { get; private set; }

        public string Version { get; set; }

        /// <summary>The manifest's root element: the product's name in upper snake case, then _FILE.</summary>
        public static string ManifestRoot
        {
            get
            {
                string[] parts = typeof(Inventory).Namespace.Split('.');
                return Regex.Replace(parts[2], "([a-z])([A-Z])", "$1_$2").ToUpperInvariant() + "_FILE";
            }
        }

        public string Start()
        {
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            BaseUrl = "http://127.0.0.1:" + port;
            listener.Prefixes.Add(BaseUrl + "/");
            listener.Start();
            thread = new Thread(Serve) { IsBackground = true, Name = "ContentHost" };
            thread.Start();
            return BaseUrl;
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
                catch (Exception)
                {
                    return;
                }
                try
                {
                    Answer(context);
                }
                catch (Exception)
                {
                    context.Response.StatusCode = 500;
                }
                context.Response.Close();
            }
        }

        private void Answer(HttpListenerContext context)
        {
            string path = Uri.UnescapeDataString(context.Request.Url.AbsolutePath);
            byte[] body = null;
            if (path.TrimEnd('/') == "/status")
            {
                body = Encoding.UTF8.GetBytes("online");
            }
            else
            {
                int at = path.IndexOf("/data/", StringComparison.Ordinal);
                string name = at < 0 ? null : path.Substring(at + "/data/".Length);
                if (name != null && !name.Contains(".."))
                {
                    string file = Path.Combine(folder, name);
                    if (File.Exists(file)) body = File.ReadAllBytes(file);
                    else if (name.EndsWith(".xml", StringComparison.Ordinal) && !name.Contains("/")) body = Encoding.UTF8.GetBytes(Manifest(name.Substring(0, name.Length - 4)));
                }
            }
            if (body == null)
            {
                context.Response.StatusCode = 404;
                return;
            }
            context.Response.ContentType = "text/plain; charset=utf-8";
            context.Response.ContentLength64 = body.Length;
            context.Response.OutputStream.Write(body, 0, body.Length);
        }

        /// <summary>The version manifest: every file under the folder with its hash, CRC and size.</summary>
        public string Manifest(string platform)
        {
            XElement root = new XElement(ManifestRoot);
            uint all = 0;
            foreach (string file in Directory.Exists(folder) ? Directory.GetFiles(folder, "*", SearchOption.AllDirectories).OrderBy(f => f, StringComparer.Ordinal).ToArray() : new string[0])
            {
                byte[] data = File.ReadAllBytes(file);
                uint crc = Crc32(data);
                all = all * 31 + crc;
                root.Add(new XElement("FILE",
                    new XAttribute("NAME", Path.GetRelativePath(folder, file).Replace('\\', '/')),
                    new XAttribute("HASH", Convert.ToHexString(MD5.HashData(data)).ToLowerInvariant()),
                    new XAttribute("CRC", crc.ToString()),
                    new XAttribute("SIZE", data.Length.ToString())));
            }
            root.SetAttributeValue("VERSION", Version);
            root.SetAttributeValue("PLATFORM", platform);
            root.SetAttributeValue("BASE_URL", BaseUrl);
            root.SetAttributeValue("STORE_URL", "");
            root.SetAttributeValue("CRC", all.ToString());
            return root.ToString();
        }

        private static uint Crc32(byte[] data)
        {
            uint crc = 0xFFFFFFFF;
            foreach (byte b in data)
            {
                crc ^= b;
                for (int k = 0; k < 8; k++) crc = (crc & 1) != 0 ? (crc >> 1) ^ 0xEDB88320u : crc >> 1;
            }
            return ~crc;
        }

        public void Dispose()
        {
            if (listener.IsListening) listener.Stop();
            listener.Close();
        }
    }
}
