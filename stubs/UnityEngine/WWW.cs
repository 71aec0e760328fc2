// Stand-in for the Unity engine: WWW. jar:file://<dataPath>!/assets/X reads <dataPath>/assets/X,
// file:// reads a file, http:// is a real GET on a background task. A missing local .assetbundle
// file gives an empty bundle (missing art is a blank placeholder); any other failure sets error.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine {
	public sealed class WWW : IDisposable {
		static readonly HttpClient http = new HttpClient(new SocketsHttpHandler { UseProxy = false }) { Timeout = TimeSpan.FromSeconds(20) };
		static readonly List<Task> pending = new List<Task>();

		readonly string _url;
		volatile bool _done;
		byte[] _bytes;
		string _error;
		AssetBundle _bundle;
		bool _bundleMade;

		public WWW(string url) {
			_url = url;
			if (url.StartsWith("http://") || url.StartsWith("https://")) {
				Task t = Task.Run(() => Get(url));
				lock (pending)
					pending.Add(t);
				return;
			}
			string path = LocalPath(url);
			if (File.Exists(path)) {
				_bytes = File.ReadAllBytes(path);
			} else if (path.EndsWith(".assetbundle")) {
				_bytes = new byte[0];
				_bundle = new AssetBundle(Path.GetFileNameWithoutExtension(path), null);
				_bundleMade = true;
			} else {
				_error = "Couldn't open file " + path;
			}
			_done = true;
		}

		static string LocalPath(string url) {
			if (url.StartsWith("jar:file://"))
				return url.Substring("jar:file://".Length).Replace("!/", "/");
			if (url.StartsWith("file://"))
				return url.Substring("file://".Length);
			return url;
		}

		async Task Get(string url) {
			try {
				using (HttpResponseMessage r = await http.GetAsync(url)) {
					byte[] body = await r.Content.ReadAsByteArrayAsync();
					if (r.IsSuccessStatusCode)
						_bytes = body;
					else
						_error = (int)r.StatusCode + " " + r.ReasonPhrase;
				}
			} catch (Exception e) {
				_error = e.InnerException != null ? e.InnerException.Message : e.Message;
			}
			_done = true;
		}

		// Called by the engine before each frame: a GET in flight ends within the frame it was sent in,
		// so that runs repeat exactly whatever the machine's speed.
		internal static void WaitPending() {
			Task[] tasks;
			lock (pending) {
				tasks = pending.ToArray();
				pending.Clear();
			}
			if (tasks.Length > 0)
				Task.WaitAll(tasks, TimeSpan.FromSeconds(30));
		}

		public string url { get { return _url; } }

		public bool isDone { get { return _done; } }

		public string error { get { return _done ? _error : null; } }

		public byte[] bytes { get { return _done ? _bytes : null; } }

		public int bytesDownloaded { get { return _done && _bytes != null ? _bytes.Length : 0; } }

		public string text {
			get { return _done && _bytes != null ? System.Text.Encoding.UTF8.GetString(_bytes) : ""; }
		}

		// The body read as a bundle (a zip archive); null when it is not one.
		public AssetBundle assetBundle {
			get {
				if (!_bundleMade && _done && _bytes != null) {
					_bundleMade = true;
					_bundle = AssetBundle.FromBytes(Path.GetFileNameWithoutExtension(LocalPath(_url.Split('?')[0])), _bytes);
				}
				return _bundle;
			}
		}

		public void Dispose() {}
	}
}
