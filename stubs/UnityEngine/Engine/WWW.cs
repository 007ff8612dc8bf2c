// Stands in for the engine (Unity): WWW (real HTTP(S) through HttpClient; file:// and plain paths read from disk), Hash128 and Caching
// (LoadFromCacheOrDownload keeps downloads in a folder under the run's cache path, keyed as the engine keys them: by the file
// name at the end of the url and the hash, whatever the address's host and path).
// `yield return www` waits until the request is done.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine
{
	public struct Hash128 : IEquatable<Hash128>
	{
		readonly uint m_U0, m_U1, m_U2, m_U3;

		public Hash128(uint u0, uint u1, uint u2, uint u3) { m_U0 = u0; m_U1 = u1; m_U2 = u2; m_U3 = u3; }


		// 32 hex digits, as ToString writes them; anything else gives the invalid (all zero) hash.
		public static Hash128 Parse(string hashString)
		{
			if (hashString == null) return new Hash128();
			string s = hashString.Trim().PadRight(32, '0');
			uint[] u = new uint[4];
			for (int i = 0; i < 4; i++)
			{
				uint v;
				if (!uint.TryParse(s.Substring(i * 8, 8), System.Globalization.NumberStyles.HexNumber, null, out v)) return new Hash128();
				u[i] = v;
			}
			return new Hash128(u[0], u[1], u[2], u[3]);
		}

		public override string ToString() { return string.Format("{0:x8}{1:x8}{2:x8}{3:x8}", m_U0, m_U1, m_U2, m_U3); }
		public bool Equals(Hash128 other) { return m_U0 == other.m_U0 && m_U1 == other.m_U1 && m_U2 == other.m_U2 && m_U3 == other.m_U3; }
		public override bool Equals(object obj) { return obj is Hash128 && Equals((Hash128)obj); }
		public override int GetHashCode() { return (int)(m_U0 ^ m_U1 ^ m_U2 ^ m_U3); }
		public static bool operator ==(Hash128 a, Hash128 b) { return a.Equals(b); }
		public static bool operator !=(Hash128 a, Hash128 b) { return !a.Equals(b); }
	}

	public static class Caching
	{
		public static bool ready { get { return true; } }
		/// <summary>
		/// This value is only stored and nothing in this stub reads it, while Unity compresses
		/// cache data when it is on.
		/// </summary>
		public static bool compressionEnabled { get; set; } = true;
		public static long maximumAvailableDiskSpace { get; set; } = 4L * 1024 * 1024 * 1024;
		static long spaceOccupied
		{
			get
			{
				if (!Directory.Exists(CachePath)) return 0;
				long n = 0;
				foreach (string f in Directory.GetFiles(CachePath)) n += new FileInfo(f).Length;
				return n;
			}
		}
		public static long spaceFree { get { return Math.Max(0, maximumAvailableDiskSpace - spaceOccupied); } }

		internal static string CachePath { get { return Path.Combine(Application.temporaryCachePath, "UnityCache"); } }

		internal static string FileFor(string url, Hash128 hash)
		{
			string file = (url ?? "").Split('?')[0];
			file = file.Substring(file.LastIndexOf('/') + 1);
			return Path.Combine(CachePath, file + "_" + hash);
		}


		// Marks a cached download as just used; false when it is not in the cache.
		public static bool MarkAsUsed(string url, Hash128 hash)
		{
			string f = FileFor(url, hash);
			if (!File.Exists(f)) return false;
			File.SetLastWriteTimeUtc(f, DateTime.UtcNow);
			return true;
		}

		public static bool CleanCache()
		{
			try { if (Directory.Exists(CachePath)) Directory.Delete(CachePath, true); return true; }
			catch (IOException) { return false; }
		}
	}

	public class WWW : CustomYieldInstruction, IDisposable
	{
		static readonly HttpClient s_Http = new HttpClient();

		readonly Task m_Task;
		readonly System.Threading.CancellationTokenSource m_Cancel = new System.Threading.CancellationTokenSource();
		byte[] m_Bytes;
		string m_Error;
		Dictionary<string, string> m_Headers = new Dictionary<string, string>();
		Texture2D m_Texture;
		AssetBundle m_AssetBundle;
		string m_CacheFile;

		public string url { get; private set; }

		public WWW(string url) : this(url, null) { }

		WWW(string url, string cacheFile)
		{
			this.url = url;
			m_CacheFile = cacheFile;
			if (cacheFile != null && File.Exists(cacheFile))
			{
				m_Task = Task.Run(() => ReadFile(cacheFile));
				return;
			}
			m_Task = Task.Run(() => Fetch(url));
		}

		/// <summary>
		/// The crc argument is ignored, so a mismatch never fails the load here; Unity compares a
		/// non-zero crc with the downloaded content and reports an error when they differ.
		/// </summary>
		public static WWW LoadFromCacheOrDownload(string url, Hash128 hash, uint crc)
		{
			return new WWW(url, Caching.FileFor(url, hash));
		}

		async Task Fetch(string u)
		{
			try
			{
				Uri uri;
				if (Uri.TryCreate(u, UriKind.Absolute, out uri) && (uri.Scheme == Uri.UriSchemeHttp || uri.Scheme == Uri.UriSchemeHttps))
				{
					using (HttpResponseMessage resp = await s_Http.GetAsync(uri, m_Cancel.Token).ConfigureAwait(false))
					{
						var headers = new Dictionary<string, string>();
						headers["STATUS"] = "HTTP/" + resp.Version + " " + (int)resp.StatusCode + " " + resp.ReasonPhrase;
						foreach (var h in resp.Headers) headers[h.Key.ToUpperInvariant()] = string.Join(", ", h.Value);
						foreach (var h in resp.Content.Headers) headers[h.Key.ToUpperInvariant()] = string.Join(", ", h.Value);
						byte[] body = await resp.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
						m_Headers = headers;
						m_Bytes = body;
						if (!resp.IsSuccessStatusCode) m_Error = (int)resp.StatusCode + " " + resp.ReasonPhrase;
						else if (m_CacheFile != null) { Directory.CreateDirectory(Path.GetDirectoryName(m_CacheFile)); File.WriteAllBytes(m_CacheFile, body); }
					}
				}
				else if (uri != null && uri.IsFile) ReadFile(uri.LocalPath);
				else if (u != null && Path.IsPathRooted(u)) ReadFile(u);
				else m_Error = "<url> malformed";
			}
			catch (OperationCanceledException) { m_Error = "Request aborted"; }
			catch (Exception e) { m_Error = e.InnerException != null ? e.InnerException.Message : e.Message; }
		}

		void ReadFile(string path)
		{
			try { m_Bytes = File.ReadAllBytes(path); }
			catch (Exception e) { m_Error = "Couldn't open file " + path + ": " + e.Message; m_Bytes = new byte[0]; }
		}

		public bool isDone { get { return m_Task.IsCompleted; } }
		/// <summary>
		/// This is only 0 while the request runs and 1 once it ends; Unity's WWW reports the
		/// fraction of the download received so far.
		/// </summary>
		public float progress { get { return isDone ? 1f : 0f; } }
		public override bool keepWaiting { get { return !isDone; } }

		public string error { get { return isDone ? m_Error : null; } }
		public byte[] bytes { get { return isDone && m_Bytes != null ? m_Bytes : new byte[0]; } }
		public Dictionary<string, string> responseHeaders { get { return isDone ? m_Headers : new Dictionary<string, string>(); } }

		public string text
		{
			get
			{
				byte[] b = bytes;
				int skip = b.Length >= 3 && b[0] == 0xEF && b[1] == 0xBB && b[2] == 0xBF ? 3 : 0;
				return System.Text.Encoding.UTF8.GetString(b, skip, b.Length - skip);
			}
		}

		// The image's size only: no image decoder here.
		public Texture2D texture
		{
			get
			{
				if (m_Texture == null)
				{
					m_Texture = new Texture2D(2, 2);
					if (isDone && m_Error == null) m_Texture.LoadImage(bytes);
				}
				return m_Texture;
			}
		}

		public AssetBundle assetBundle
		{
			get
			{
				if (m_AssetBundle == null && isDone && m_Error == null) m_AssetBundle = AssetBundle.LoadFromMemory(bytes);
				return m_AssetBundle;
			}
		}

		public void Dispose() { if (!m_Task.IsCompleted) m_Cancel.Cancel(); }
	}
}
