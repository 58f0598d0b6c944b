// Stands in for the application's server (see README): what one request sent.
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Primitives;

namespace Server
{
    /// <summary>
    /// The fields of one request, form first, then query. The client glues its values onto URL
    /// stems, so a key can come twice (e.g. "curpage"); the last non-empty value wins.
    /// </summary>
    internal sealed class Args
    {
        private readonly HttpRequest request;
        private readonly IFormCollection form;

        public Args(HttpRequest request, IFormCollection form)
        {
            this.request = request;
            this.form = form;
        }

        public string this[string key]
        {
            get
            {
                if (form != null && form.TryGetValue(key, out StringValues f))
                {
                    return Last(f);
                }
                return request.Query.TryGetValue(key, out StringValues q) ? Last(q) : "";
            }
        }

        /// <summary>True when the request carries the key at all (even empty).</summary>
        public bool Has(string key)
        {
            return (form != null && form.ContainsKey(key)) || request.Query.ContainsKey(key);
        }

        public string Header(string key)
        {
            return request.Headers[key].ToString();
        }

        /// <summary>Page number asked for, 1 when absent or not a number.</summary>
        public int Page
        {
            get
            {
                return int.TryParse(this["curpage"], out int p) && p > 0 ? p : 1;
            }
        }

        /// <summary>A data path ("/files/...") as a full URL on this server; other values as they are.</summary>
        public string Abs(string path)
        {
            if (string.IsNullOrEmpty(path) || !path.StartsWith("/"))
            {
                return path ?? "";
            }
            return request.Scheme + "://" + request.Host + path;
        }

        private static string Last(StringValues values)
        {
            string last = "";
            foreach (string v in values)
            {
                if (!string.IsNullOrEmpty(v))
                {
                    last = v.Trim();
                }
            }
            return last;
        }
    }
}
