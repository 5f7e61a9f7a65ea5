// Stand-in for the Unity engine (UnityEngine WWW, WWWForm, AssetBundle, Resources): real HTTP to this machine only, blank assets.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine
{
    public sealed class WWWForm
    {
        internal readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();

        public Dictionary<string, string> headers { get; } = new Dictionary<string, string>();

        public void AddField(string fieldName, string value)
        {
            this.fields.Add(new KeyValuePair<string, string>(fieldName, value));
        }

        public void AddField(string fieldName, int i)
        {
            this.AddField(fieldName, i.ToString());
        }
    }

    // A GET (or a POST of a form) to 127.0.0.1/localhost, or a file:// read, done off the main thread.
    // Any other host answers at once with an error and no request is made: these machines have no network.
    public sealed class WWW : IDisposable
    {
        private static readonly HttpClient client = new HttpClient();
        private volatile bool done;
        private byte[] data = new byte[0];

        public WWW(string url) : this(url, null)
        {
        }

        public WWW(string url, WWWForm form)
        {
            this.url = url;
            Uri uri;
            if (!Uri.TryCreate(url, UriKind.Absolute, out uri))
            {
                this.Finish(null, "Malformed URL: " + url);
            }
            else if (uri.IsFile)
            {
                this.Finish(File.Exists(uri.LocalPath) ? File.ReadAllBytes(uri.LocalPath) : null, File.Exists(uri.LocalPath) ? null : "Couldn't open file " + uri.LocalPath);
            }
            else if ((uri.Scheme == "http" || uri.Scheme == "https") && (uri.Host == "127.0.0.1" || uri.Host == "localhost"))
            {
                Interlocked.Increment(ref EngineLoop.requests);
                Task.Run(() => this.Fetch(uri, form));
            }
            else
            {
                this.Finish(null, "Cannot resolve destination host: " + uri.Host);
            }
        }

        private async Task Fetch(Uri uri, WWWForm form)
        {
            try
            {
                HttpResponseMessage response = form == null
                    ? await client.GetAsync(uri)
                    : await client.PostAsync(uri, new FormUrlEncodedContent(form.fields));
                byte[] body = await response.Content.ReadAsByteArrayAsync();
                this.Finish(body, (int)response.StatusCode >= 400 ? (int)response.StatusCode + " " + response.ReasonPhrase : null);
            }
            catch (Exception e)
            {
                this.Finish(null, e.Message);
            }
            finally
            {
                Interlocked.Decrement(ref EngineLoop.requests);
            }
        }

        private void Finish(byte[] body, string error)
        {
            this.data = body ?? new byte[0];
            this.error = error;
            this.done = true;
        }

        public static WWW LoadFromCacheOrDownload(string url, int version)
        {
            return new WWW(url);
        }

        public string url { get; }

        public bool isDone
        {
            get { return this.done; }
        }

        public float progress
        {
            get { return this.done ? 1f : 0f; }
        }

        public string error { get; private set; }

        public byte[] bytes
        {
            get { return this.data; }
        }

        public int bytesDownloaded
        {
            get { return this.data.Length; }
        }

        public string text
        {
            get { return new UTF8Encoding(false).GetString(this.data).TrimStart('\uFEFF'); }
        }

        // Image data gives a blank texture; nothing is decoded.
        public Texture2D texture
        {
            get { return new Texture2D(2, 2); }
        }

        public AssetBundle assetBundle
        {
            get { return this.done && this.error == null ? new AssetBundle { name = Path.GetFileName(new Uri(this.url).AbsolutePath) } : null; }
        }

        public void Dispose()
        {
        }
    }

    public sealed class AssetBundle : Object
    {
        // Missing art is a blank placeholder of the asked type, named as asked.
        public T LoadAsset<T>(string name) where T : Object
        {
            if (typeof(T) == typeof(GameObject))
            {
                return (T)(Object)GameObject.Placeholder(name);
            }
            var asset = (T)Activator.CreateInstance(typeof(T), true);
            asset.name = name;
            return asset;
        }

        public string[] GetAllAssetNames()
        {
            return new string[0];
        }

        public void Unload(bool unloadAllLoadedObjects)
        {
        }
    }

    public static class Caching
    {
        public static bool ready
        {
            get { return true; }
        }
    }

    // The project ships no Unity assets: every path is missing; Load(path) gives null, as Unity does for a missing asset.
    public static class Resources
    {
        public static Object Load(string path)
        {
            return null;
        }

        /// <summary>
        /// Missing art is a blank placeholder named by its path: materials, sprites and textures, and a prefab asked for
        /// as a GameObject or Transform (placeholder art, whose named parts are made when asked for). The game's own
        /// components on a prefab are the engine's scene content, which is not written here: other component types
        /// give null as for a missing asset.
        /// </summary>
        public static T Load<T>(string path) where T : Object
        {
            if (typeof(T) == typeof(GameObject))
            {
                return (T)(Object)GameObject.Placeholder(path);
            }
            if (typeof(T) == typeof(Transform))
            {
                return (T)(Object)GameObject.Placeholder(path).transform;
            }
            if (typeof(Component).IsAssignableFrom(typeof(T)))
            {
                return null;
            }
            var asset = (T)Activator.CreateInstance(typeof(T), true);
            asset.name = path;
            return asset;
        }
    }
}
