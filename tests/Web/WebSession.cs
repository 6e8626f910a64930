namespace Welririx.CDR.CodeEnforcement.Tests
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Net;
    using System.Text;
    using System.Text.RegularExpressions;
    using System.Web;

    /// <summary>A page as the browser got it: its final URL (after redirects) and its HTML.</summary>
    internal class WebPage
    {
        public WebPage(Uri url, string html)
        {
            Url = url;
            Html = html;
        }

        public Uri Url { get; private set; }
        public string Html { get; private set; }

        /// <summary>The page's text without tags, scripts and entities.</summary>
        public string Text
        {
            get
            {
                string body = Regex.Replace(Html, "<script.*?</script>", " ", RegexOptions.Singleline);
                return HttpUtility.HtmlDecode(Regex.Replace(Regex.Replace(body, "<[^>]+>", " "), @"\s+", " "));
            }
        }

        /// <summary>The href of the first link with the text.</summary>
        public string Href(string text)
        {
            Match link = Regex.Matches(Html, "<a [^>]*href=\"([^\"]*)\"[^>]*>(.*?)</a>", RegexOptions.Singleline).Cast<Match>()
                .First(m => HttpUtility.HtmlDecode(m.Groups[2].Value).Trim() == text);
            return HttpUtility.HtmlDecode(link.Groups[1].Value);
        }

        /// <summary>The links that post back (javascript:__doPostBack('target','argument')): text, target, argument.</summary>
        public IList<PostBackLink> PostBackLinks
        {
            get
            {
                return Regex.Matches(Html, "<a [^>]*href=\"javascript:__doPostBack\\(([^\"]*)\\)\"[^>]*>(.*?)</a>", RegexOptions.Singleline).Cast<Match>()
                    .Select(m => new { Args = Regex.Match(HttpUtility.HtmlDecode(m.Groups[1].Value), "'(.*)','(.*)'"), Text = HttpUtility.HtmlDecode(m.Groups[2].Value).Trim() })
                    .Select(l => new PostBackLink(l.Text, l.Args.Groups[1].Value, l.Args.Groups[2].Value))
                    .ToList();
            }
        }

        /// <summary>The node links of the tree with the ID (its links that select a node), in order.</summary>
        public IList<PostBackLink> TreeNodeLinks(string treeId)
        {
            return PostBackLinks.Where(l => l.Target == treeId && l.Argument.StartsWith("select|")).ToList();
        }

        /// <summary>The texts of the tree's nodes, in order.</summary>
        public IList<string> TreeNodes(string treeId)
        {
            return TreeNodeLinks(treeId).Select(l => l.Text).ToList();
        }

        /// <summary>The ID of the tree's one node with the text.</summary>
        public string TreeNodeId(string treeId, string text)
        {
            return TreeNodeLinks(treeId).Single(l => l.Text == text).Argument.Substring("select|".Length);
        }

        /// <summary>The menu commands of the tree's node with the ID.</summary>
        public IList<PostBackLink> TreeMenu(string treeId, string nodeId)
        {
            return PostBackLinks.Where(l => l.Target == treeId && l.Argument.StartsWith("menu|" + nodeId + "|")).ToList();
        }

        /// <summary>The menu command with the text of the tree's one node with the text.</summary>
        public PostBackLink TreeCommand(string treeId, string node, string command)
        {
            return TreeMenu(treeId, TreeNodeId(treeId, node)).Single(l => l.Text == command);
        }

        /// <summary>The values a browser posts with the form: inputs (checked boxes only, no buttons), selects and text areas.</summary>
        public Dictionary<string, string> Fields()
        {
            Dictionary<string, string> fields = new Dictionary<string, string>();
            foreach (Match input in Regex.Matches(Html, "<input [^>]*>"))
            {
                string type = Attribute(input.Value, "type") ?? "text";
                string name = Attribute(input.Value, "name");
                if (name == null || type == "submit" || type == "button" || type == "image")
                    continue;
                if ((type == "checkbox" || type == "radio") && !input.Value.Contains("checked"))
                    continue;
                fields[name] = Attribute(input.Value, "value") ?? (type == "checkbox" ? "on" : string.Empty);
            }
            foreach (Match select in Regex.Matches(Html, "<select [^>]*>(.*?)</select>", RegexOptions.Singleline))
            {
                MatchCollection options = Regex.Matches(select.Groups[1].Value, "<option [^>]*>");
                Match chosen = options.Cast<Match>().FirstOrDefault(o => o.Value.Contains("selected")) ?? options.Cast<Match>().FirstOrDefault();
                fields[Attribute(select.Value, "name")] = chosen == null ? string.Empty : Attribute(chosen.Value, "value");
            }
            foreach (Match area in Regex.Matches(Html, "<textarea [^>]*>(.*?)</textarea>", RegexOptions.Singleline))
                fields[Attribute(area.Value, "name")] = HttpUtility.HtmlDecode(area.Groups[1].Value).TrimStart('\r', '\n');
            return fields;
        }

        /// <summary>The URL the form posts to.</summary>
        public Uri FormAction
        {
            get
            {
                Match form = Regex.Match(Html, "<form [^>]*>");
                return new Uri(Url, Attribute(form.Value, "action") ?? Url.PathAndQuery);
            }
        }

        private static string Attribute(string tag, string name)
        {
            Match m = Regex.Match(tag, "\\s" + name + "=\"([^\"]*)\"");
            return m.Success ? HttpUtility.HtmlDecode(m.Groups[1].Value) : null;
        }
    }

    internal class PostBackLink
    {
        public PostBackLink(string text, string target, string argument)
        {
            Text = text;
            Target = target;
            Argument = argument;
        }

        public string Text { get; private set; }
        public string Target { get; private set; }
        public string Argument { get; private set; }
    }

    /// <summary>A browser session over HTTP: cookies, redirects, GET, and form posts as a browser makes them.</summary>
    internal class WebSession
    {
        private readonly CookieContainer m_cookies = new CookieContainer();
        private readonly Uri m_root;

        public WebSession(Uri root)
        {
            m_root = root;
        }

        public WebPage Get(string url)
        {
            return Send(new Uri(m_root, url), null);
        }

        /// <summary>The start page, then its link to the applet.</summary>
        public WebPage OpenApplet(string name)
        {
            return Get(Get("/").Href(name));
        }

        /// <summary>Posts the page's form with its current values, changed or added by the overrides (e.g. the clicked button).</summary>
        public WebPage Post(WebPage page, params (string Name, string Value)[] overrides)
        {
            Dictionary<string, string> fields = page.Fields();
            foreach ((string Name, string Value) field in overrides)
                fields[field.Name] = field.Value;
            string body = string.Join("&", fields.Select(f => HttpUtility.UrlEncode(f.Key) + "=" + HttpUtility.UrlEncode(f.Value)));
            return Send(page.FormAction, body);
        }

        /// <summary>What __doPostBack(target, argument) posts.</summary>
        public WebPage PostBack(WebPage page, string target, string argument)
        {
            return Post(page, ("__EVENTTARGET", target), ("__EVENTARGUMENT", argument));
        }

        public WebPage PostBack(WebPage page, PostBackLink link)
        {
            return PostBack(page, link.Target, link.Argument);
        }

        /// <summary>What clicking the tree's node with the ID posts.</summary>
        public WebPage SelectNode(WebPage page, string treeId, string nodeId)
        {
            return PostBack(page, treeId, "select|" + nodeId);
        }

        /// <summary>What clicking the expander of the tree's node with the ID posts.</summary>
        public WebPage ExpandNode(WebPage page, string treeId, string nodeId)
        {
            return PostBack(page, treeId, "expand|" + nodeId);
        }

        private WebPage Send(Uri url, string form)
        {
            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(url);
            request.CookieContainer = m_cookies;
            request.AllowAutoRedirect = true;
            if (form != null)
            {
                byte[] data = Encoding.UTF8.GetBytes(form);
                request.Method = "POST";
                request.ContentType = "application/x-www-form-urlencoded";
                using (Stream stream = request.GetRequestStream())
                    stream.Write(data, 0, data.Length);
            }
            WebResponse response;
            try
            {
                response = request.GetResponse();
            }
            catch (WebException e) when (e.Response != null)
            {
                // An error page is a page too: the test sees what the browser would show.
                response = e.Response;
            }
            using (response)
            using (StreamReader reader = new StreamReader(response.GetResponseStream(), Encoding.UTF8))
                return new WebPage(response.ResponseUri, reader.ReadToEnd());
        }
    }
}
