// Stand-in for the engine's (Unity) WWW and WWWForm: file:// read, loopback http:// requested for real, any other host fails at once.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine
{
	public class WWWForm
	{
		internal List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();
		public void AddField(string name, string value) => fields.Add(new KeyValuePair<string, string>(name, value));
		public void AddField(string name, int value) => AddField(name, value.ToString());
		// The only form with a file goes to the social graph stand-in, which reads none of it.
		public void AddBinaryData(string name, byte[] data, string fileName) { }
	}

	public class WWW
	{
		static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };
		// Loopback requests go out one after another, in the order they were made.
		static Task last = Task.CompletedTask;
		Task task;
		Texture2D tex;
		public byte[] bytes { get; private set; } = new byte[0];
		public string error { get; private set; }
		public string text => System.Text.Encoding.UTF8.GetString(bytes);
		public bool isDone => task == null || task.IsCompleted;
		public WWW(string url) : this(url, (WWWForm)null) { }
		public WWW(string url, WWWForm form)
		{
			if (!Uri.TryCreate(url, UriKind.Absolute, out var uri)) { error = "Invalid URL"; return; }
			if (uri.IsFile)
			{
				try { bytes = File.ReadAllBytes(uri.LocalPath); }
				catch (Exception e) { error = "Couldn't open file " + uri.LocalPath + ": " + e.Message; }
				return;
			}
			if ((uri.Scheme != "http" && uri.Scheme != "https") || !uri.IsLoopback) { error = "Cannot resolve destination host"; return; }
			var content = form == null ? null : new FormUrlEncodedContent(form.fields);
			task = last = last.ContinueWith(async _ =>
			{
				try
				{
					using (var resp = content == null ? await client.GetAsync(uri) : await client.PostAsync(uri, content))
					{
						bytes = await resp.Content.ReadAsByteArrayAsync();
						if (!resp.IsSuccessStatusCode) error = (int)resp.StatusCode + " " + resp.ReasonPhrase;
					}
				}
				catch (Exception e) { error = e.Message; }
			}).Unwrap();
		}
		// The host waits for a loopback reply before resuming the coroutine, so frames stay repeatable.
		internal bool WaitDone() { try { task?.Wait(TimeSpan.FromSeconds(10)); } catch { } return isDone; }
		// Images are not decoded: a texture that could not be loaded stays blank.
		public Texture2D texture => tex ?? (tex = new Texture2D(128, 128));
		public void LoadImageIntoTexture(Texture2D t) { }
	}
}
