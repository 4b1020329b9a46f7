// Stand-in for the Unity engine: WWW over file:// URLs and loopback http(s) only.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
	public class WWW : CustomYieldInstruction, IDisposable
	{
		static readonly HttpClient s_Http = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };
		static readonly List<Task> s_Pending = new List<Task>();
		readonly Task m_Task;
		readonly int m_Frame = Engine.Frame;

		public string url { get; }
		public string error { get; private set; }
		public byte[] bytes { get; private set; } = new byte[0];
		public string text => Encoding.UTF8.GetString(bytes);
		public int bytesDownloaded => bytes.Length;
		// As in Unity, a request is done on a later frame at the soonest, even when it reads a local file.
		public bool isDone => Engine.Frame > m_Frame && (m_Task == null || m_Task.IsCompleted);
		public override bool keepWaiting => !isDone;

		public WWW(string url) : this(url, null, null)
		{
		}

		/// <summary>
		/// Apart from file URLs, only http or https to a loopback host is sent here; any other host
		/// fails at once with the connect error, whereas Unity's WWW contacts any host.
		/// </summary>
		public WWW(string url, byte[] postData, Dictionary<string, string> headers)
		{
			this.url = url;
			if (!Uri.TryCreate(url, UriKind.Absolute, out Uri uri))
				error = "Invalid URL";
			else if (uri.IsFile)
			{
				if (File.Exists(uri.LocalPath))
					bytes = File.ReadAllBytes(uri.LocalPath);
				else
					error = "Cannot read file: " + uri.LocalPath;
			}
			else if (!uri.IsLoopback || uri.Scheme != "http" && uri.Scheme != "https")
				error = "Cannot connect to destination host";
			else
				lock (s_Pending)
					s_Pending.Add(m_Task = Send(uri, postData, headers));
		}

		async Task Send(Uri uri, byte[] postData, Dictionary<string, string> headers)
		{
			var req = new HttpRequestMessage(postData == null ? HttpMethod.Get : HttpMethod.Post, uri);
			if (postData != null)
				req.Content = new ByteArrayContent(postData);
			if (headers != null)
				foreach (KeyValuePair<string, string> h in headers)
					if (!req.Headers.TryAddWithoutValidation(h.Key, h.Value))
						req.Content?.Headers.TryAddWithoutValidation(h.Key, h.Value);
			try
			{
				HttpResponseMessage res = await s_Http.SendAsync(req).ConfigureAwait(false);
				bytes = await res.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
				if (!res.IsSuccessStatusCode)
					error = (int)res.StatusCode + " " + res.ReasonPhrase;
			}
			catch (Exception e)
			{
				error = e is TaskCanceledException ? "Request timeout" : "Cannot connect to destination host";
			}
		}

		/// <summary>
		/// Nothing is decoded here: a PNG gives the width and height from its header and anything
		/// else gives 128 by 128, whereas Unity decodes the image into the texture.
		/// </summary>
		public Texture2D texture
		{
			get
			{
				bool png = bytes.Length > 24 && bytes[1] == 'P' && bytes[2] == 'N' && bytes[3] == 'G';
				return new Texture2D(png ? Be(16) : 128, png ? Be(20) : 128) { name = Path.GetFileNameWithoutExtension(url) };
			}
		}

		int Be(int i) => bytes[i] << 24 | bytes[i + 1] << 16 | bytes[i + 2] << 8 | bytes[i + 3];

		internal static void WaitPending()
		{
			Task[] all;
			lock (s_Pending)
			{
				all = s_Pending.ToArray();
				s_Pending.Clear();
			}
			Task.WaitAll(all, TimeSpan.FromSeconds(15));
		}

		public void Dispose()
		{
		}
	}
}
