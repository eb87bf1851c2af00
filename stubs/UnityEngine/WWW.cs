// Stand-in for the Unity engine (not the engine itself): see the README's section on stubs/.
// WWW: a real request to the URL it is given, and nowhere else. A file:// URL is read at once in
// the constructor (so a missing file shows in `error` straight away); any other URL is fetched
// with System.Net on a pool thread and `isDone` turns true when it ends. `error` is null on
// success and holds the failure's message otherwise.
using System;
using System.Collections.Specialized;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;

namespace UnityEngine
{
    public sealed class WWW : IDisposable
    {
        private readonly string url;
        private volatile bool done;
        private byte[] data;
        private string failure;

        public WWW(string url)
            : this(url, null)
        {
        }

        /// <summary>With a form, the request is a POST of the form's fields.</summary>
        public WWW(string url, WWWForm form)
        {
            this.url = url;
            Uri uri;
            if (Uri.TryCreate(url, UriKind.Absolute, out uri) && uri.IsFile)
            {
                try
                {
                    this.data = File.ReadAllBytes(uri.LocalPath);
                }
                catch (Exception e)
                {
                    this.failure = e.Message;
                }
                this.done = true;
                return;
            }
            NameValueCollection fields = form == null ? null : form.fields;
            ThreadPool.QueueUserWorkItem(delegate { this.Fetch(fields); });
        }

        private void Fetch(NameValueCollection fields)
        {
            try
            {
                using (WebClient client = new WebClient())
                {
                    if (fields != null)
                        this.data = client.UploadValues(this.url, "POST", fields);
                    else
                        this.data = client.DownloadData(this.url);
                }
            }
            catch (Exception e)
            {
                this.failure = e.Message;
            }
            this.done = true;
        }

        public bool isDone
        {
            get { return this.done; }
        }

        public string error
        {
            get { return this.done ? this.failure : null; }
        }

        /// <summary>The body received, or null while not done or after a failure.</summary>
        public byte[] bytes
        {
            get { return this.done ? this.data : null; }
        }

        public string text
        {
            get
            {
                byte[] b = this.bytes;
                return b == null ? string.Empty : Encoding.UTF8.GetString(b);
            }
        }

        /// <summary>
        /// A new texture with the size read from the PNG or JPEG header (no pixels); 8x8 when the
        /// size can't be read. Null while not done or after a failure.
        /// </summary>
        public Texture2D texture
        {
            get
            {
                byte[] b = this.bytes;
                if (b == null)
                    return null;
                int w, h;
                if (!ImageSize.TryRead(b, out w, out h))
                {
                    w = 8;
                    h = 8;
                }
                return new Texture2D(w, h, Path.GetFileName(this.url));
            }
        }

        /// <summary>A clip that turns ready once the data has been read without error.</summary>
        public AudioClip audioClip
        {
            get { return new AudioClip(this); }
        }

        public void Dispose()
        {
        }
    }

    public sealed class WWWForm
    {
        internal readonly NameValueCollection fields = new NameValueCollection();

        public void AddField(string fieldName, string value)
        {
            this.fields.Add(fieldName, value);
        }
    }

    /// <summary>Reads width and height from a PNG (IHDR) or JPEG (SOFn marker) header.</summary>
    internal static class ImageSize
    {
        public static bool TryRead(byte[] b, out int width, out int height)
        {
            width = 0;
            height = 0;
            if (b.Length >= 24 && b[0] == 0x89 && b[1] == (byte)'P' && b[2] == (byte)'N' && b[3] == (byte)'G')
            {
                width = (b[16] << 24) | (b[17] << 16) | (b[18] << 8) | b[19];
                height = (b[20] << 24) | (b[21] << 16) | (b[22] << 8) | b[23];
                return width > 0 && height > 0;
            }
            if (b.Length >= 4 && b[0] == 0xFF && b[1] == 0xD8)
            {
                int i = 2;
                while (i + 9 < b.Length)
                {
                    if (b[i] != 0xFF)
                        return false;
                    byte marker = b[i + 1];
                    int length = (b[i + 2] << 8) | b[i + 3];
                    bool isFrame = marker >= 0xC0 && marker <= 0xCF && marker != 0xC4 && marker != 0xC8 && marker != 0xCC;
                    if (isFrame)
                    {
                        height = (b[i + 5] << 8) | b[i + 6];
                        width = (b[i + 7] << 8) | b[i + 8];
                        return width > 0 && height > 0;
                    }
                    i += 2 + length;
                }
            }
            return false;
        }
    }
}
