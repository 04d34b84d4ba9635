// Stand-in for the game's HTTP servers (game, score, shop, Facebook hosts): answers from a data folder, used as an http proxy.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;

namespace GameServer
{
	public class Server
	{
		TcpListener listener;
		string folder;
		readonly List<string> lines = new List<string>();

		public int port { get; private set; }

		public event Action<string> printed;

		public void Start(string folder, int port)
		{
			this.folder = Path.GetFullPath(folder);
			listener = new TcpListener(IPAddress.Loopback, port);
			listener.Start();
			this.port = ((IPEndPoint)listener.LocalEndpoint).Port;
			Task.Run(Accept);
		}

		public void Stop()
		{
			listener.Stop();
		}

		public string[] Lines()
		{
			lock (lines)
				return lines.ToArray();
		}

		async Task Accept()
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
				new System.Threading.Thread(() => Serve(client)) { IsBackground = true }.Start();
			}
		}

		void Serve(TcpClient client)
		{
			using (client)
			using (NetworkStream stream = client.GetStream())
			{
				try
				{
					Answer(stream);
				}
				catch (IOException)
				{
				}
			}
		}

		void Answer(NetworkStream stream)
		{
			Stream input = new BufferedStream(stream);
			string[] request = ReadLine(input).Split(' ');
			if (request.Length < 2)
				return;
			int length = 0;
			string header;
			while ((header = ReadLine(input)) != "")
			{
				int colon = header.IndexOf(':');
				if (colon < 0)
					continue;
				string name = header.Substring(0, colon).Trim().ToLowerInvariant();
				string value = header.Substring(colon + 1).Trim();
				if (name == "content-length")
					length = int.Parse(value);
				else if (name == "expect" && value.ToLowerInvariant() == "100-continue")
					Write(stream, "HTTP/1.1 100 Continue\r\n\r\n");
			}
			byte[] body = new byte[length];
			for (int read = 0; read < length; )
			{
				int n = input.Read(body, read, length - read);
				if (n == 0)
					return;
				read += n;
			}

			string url = request[1];
			StringBuilder line = new StringBuilder(request[0] + " " + url);
			foreach (string field in Encoding.UTF8.GetString(body).Split('&', StringSplitOptions.RemoveEmptyEntries))
			{
				string[] pair = field.Split('=', 2);
				line.Append(" " + Decode(pair[0]) + "=" + (pair.Length > 1 ? Decode(pair[1]) : ""));
			}
			Print(line.ToString());

			string path = url.StartsWith("/") ? url.Split('?')[0] : new Uri(url).AbsolutePath;
			string fileName = path.TrimStart('/').Replace('/', '_');
			byte[] content = new byte[0];
			string status = "200 OK";
			if (fileName != "")
			{
				string file = Path.Combine(folder, fileName);
				if (File.Exists(file))
					content = File.ReadAllBytes(file);
				else
					status = "404 Not Found";
			}
			Write(stream, "HTTP/1.1 " + status + "\r\nContent-Length: " + content.Length + "\r\nConnection: close\r\n\r\n");
			stream.Write(content, 0, content.Length);
		}

		void Print(string line)
		{
			lock (lines)
			{
				lines.Add(line);
				Console.WriteLine(line);
			}
			Action<string> handler = printed;
			if (handler != null)
				handler(line);
		}

		static string Decode(string s)
		{
			return Uri.UnescapeDataString(s.Replace('+', ' '));
		}

		static void Write(Stream stream, string text)
		{
			byte[] bytes = Encoding.ASCII.GetBytes(text);
			stream.Write(bytes, 0, bytes.Length);
		}

		static string ReadLine(Stream input)
		{
			List<byte> bytes = new List<byte>();
			int b;
			while ((b = input.ReadByte()) >= 0 && b != '\n')
				bytes.Add((byte)b);
			if (b < 0 && bytes.Count == 0)
				throw new IOException("connection closed");
			return Encoding.UTF8.GetString(bytes.ToArray()).TrimEnd('\r');
		}
	}
}
