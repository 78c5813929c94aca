// Plain stand-in for Android.Net.Uri, written from the Droid code's callers: file:// and other
// hierarchical URIs, their string form encoded as Android encodes them.
using System.Text;

namespace Android.Net
{
    public class Uri
    {
        private readonly string text;

        private Uri(string text, string scheme, string authority, string path)
        {
            this.text = text;
            Scheme = scheme;
            Authority = authority;
            Path = path;
        }

        public string Scheme { get; }

        public string Authority { get; }

        /// <summary>The decoded path, e.g. "/storage/My deck.oms".</summary>
        public string Path { get; }

        public string LastPathSegment
        {
            get
            {
                var path = Path?.TrimEnd('/');
                return string.IsNullOrEmpty(path) ? null : path.Substring(path.LastIndexOf('/') + 1);
            }
        }

        /// <summary>"file://" and the file's absolute path, encoded (a space becomes %20).</summary>
        public static Uri FromFile(Java.IO.File file)
        {
            var path = file.AbsolutePath;
            return new Uri("file://" + Encode(path), "file", "", path);
        }

        public static Uri Parse(string uriString)
        {
            var rest = uriString ?? "";
            string scheme = null, authority = null;
            var colon = rest.IndexOf(':');
            var slash = rest.IndexOf('/');
            if (colon > 0 && (slash < 0 || colon < slash))
            {
                scheme = rest.Substring(0, colon);
                rest = rest.Substring(colon + 1);
            }
            if (rest.StartsWith("//"))
            {
                rest = rest.Substring(2);
                var end = rest.IndexOfAny(new[] { '/', '?', '#' });
                authority = end < 0 ? rest : rest.Substring(0, end);
                rest = end < 0 ? "" : rest.Substring(end);
            }
            var stop = rest.IndexOfAny(new[] { '?', '#' });
            if (stop >= 0)
                rest = rest.Substring(0, stop);
            // An opaque URI such as mailto:a gets a path here; Android's Uri.parse gives null as
            // the path of an opaque URI.
            return new Uri(uriString, scheme, authority, System.Uri.UnescapeDataString(rest));
        }

        public override string ToString() => text;

        public override bool Equals(object obj) => obj is Uri other && other.text == text;

        public override int GetHashCode() => text.GetHashCode();

        private static string Encode(string path)
        {
            var sb = new StringBuilder();
            foreach (var b in Encoding.UTF8.GetBytes(path))
            {
                var c = (char)b;
                if ((c >= 'a' && c <= 'z') || (c >= 'A' && c <= 'Z') || (c >= '0' && c <= '9') || "_-!.~'()*/".IndexOf(c) >= 0)
                    sb.Append(c);
                else
                    sb.Append('%').Append(b.ToString("X2"));
            }
            return sb.ToString();
        }
    }
}
