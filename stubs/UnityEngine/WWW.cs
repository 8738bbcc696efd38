// Stand-ins for UnityEngine's WWW (a real HTTP GET through HttpClient; HTTP_PROXY, read per request, may point
// it at a server on this machine), Texture2D (size read from PNG or JPEG bytes), Sprite and UI.Image.
using System;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading;

namespace UnityEngine {
	public sealed class WWW {
		volatile bool done;
		byte[] data;
		string failure;

		/// <summary>Starts the GET at once on a thread of its own; a coroutine that yields this waits until it is done.</summary>
		public WWW(string url) {
			this.url = url;
			new Thread(Get) { IsBackground = true }.Start();
		}
		void Get() {
			try {
				string proxy = Environment.GetEnvironmentVariable("HTTP_PROXY") ?? Environment.GetEnvironmentVariable("http_proxy");
				var handler = new HttpClientHandler { UseProxy = proxy != null, Proxy = proxy == null ? null : new WebProxy(proxy) };
				using (var client = new HttpClient(handler) { Timeout = TimeSpan.FromSeconds(30) })
				using (HttpResponseMessage response = client.Send(new HttpRequestMessage(HttpMethod.Get, url)))
				using (var body = new MemoryStream()) {
					response.Content.ReadAsStream().CopyTo(body);
					data = body.ToArray();
					if (!response.IsSuccessStatusCode) { failure = (int)response.StatusCode + " " + response.ReasonPhrase; }
				}
			} catch (Exception e) {
				failure = e.InnerException?.Message ?? e.Message;
			}
			done = true;
		}
		public string url { get; }
		public bool isDone { get { return done; } }
		/// <summary>Null on success; the status line or the failure otherwise.</summary>
		public string error { get { return done ? failure : null; } }
		public byte[] bytes { get { return done && data != null ? data : new byte[0]; } }
		public string text { get { return Encoding.UTF8.GetString(bytes); } }
		public Texture2D texture {
			get {
				var tex = new Texture2D(2, 2);
				tex.LoadImage(bytes);
				return tex;
			}
		}
	}

	public class Texture2D : Object {
		public int width { get; private set; }
		public int height { get; private set; }
		public Texture2D(int width, int height) { this.width = width; this.height = height; }

		/// <summary>Takes the size from PNG or JPEG bytes; other data leaves an 8x8 texture and false, as Unity's
		/// question-mark texture.</summary>
		public bool LoadImage(byte[] data) {
			if (data.Length >= 24 && data[0] == 0x89 && data[1] == 'P' && data[2] == 'N' && data[3] == 'G') {
				width = BigEndian(data, 16, 4);
				height = BigEndian(data, 20, 4);
				return true;
			}
			for (int i = 2; data.Length >= 4 && data[0] == 0xFF && data[1] == 0xD8 && i + 9 < data.Length;) {
				byte marker = data[i + 1];
				if (data[i] != 0xFF) { break; }
				if (marker >= 0xC0 && marker <= 0xCF && marker != 0xC4 && marker != 0xC8 && marker != 0xCC) {
					height = BigEndian(data, i + 5, 2);
					width = BigEndian(data, i + 7, 2);
					return true;
				}
				i += 2 + BigEndian(data, i + 2, 2);
			}
			width = height = 8;
			return false;
		}
		static int BigEndian(byte[] data, int at, int count) {
			int v = 0;
			for (int i = 0; i < count; i++) { v = (v << 8) | data[at + i]; }
			return v;
		}
	}

	public class Sprite : Object {
		public Texture2D texture { get; private set; }
		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) { return new Sprite { texture = texture }; }
	}
}

namespace UnityEngine.UI {
	/// <summary>Shows a sprite tinted by a colour (nothing is drawn here).</summary>
	public class Image : MonoBehaviour {
		public Sprite sprite;
		public Color color = Color.white;
	}
}
