// Stand-in for the Unity engine (UnityEngine): WWW. It reads at once, for real: file:// from the disk, http(s):// with HttpClient;
// so it is done when constructed and a coroutine that yields it goes on at the next frame.
using System;
using System.IO;
using System.Net.Http;

namespace UnityEngine
{
	public class WWW : IDisposable
	{
		static readonly HttpClient http = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };
		public readonly byte[] bytes = new byte[0];
		public readonly string error;

		public WWW(string url)
		{
			try
			{
				if (url.StartsWith("file://")) bytes = File.ReadAllBytes(new Uri(url).LocalPath);
				else
				{
					HttpResponseMessage r = http.GetAsync(url).GetAwaiter().GetResult();
					if (r.IsSuccessStatusCode) bytes = r.Content.ReadAsByteArrayAsync().GetAwaiter().GetResult();
					else error = (int)r.StatusCode + " " + r.ReasonPhrase;
				}
			}
			catch (Exception e) { error = e.Message; }
		}
		public bool isDone { get { return true; } }
		public string text { get { return new StreamReader(new MemoryStream(bytes), System.Text.Encoding.UTF8, true).ReadToEnd(); } }
		public void LoadImageIntoTexture(Texture2D tex) { }
		public void Dispose() { }
	}
}
