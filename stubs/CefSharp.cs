// Stand-in for CefSharp, the embedded Chromium renderer and printer: a plain replacement that keeps
// the loaded page and "prints" it to printed.html in the working directory.
using System;
using System.IO;
using System.Text;

namespace CefSharp
{
    public class CefSettings
    {
    }

    public class BrowserSettings
    {
        public string DefaultEncoding { get; set; }
    }

    public static class Cef
    {
        public static void Initialize(CefSettings settings)
        {
        }

        public static void Shutdown()
        {
        }
    }
}

namespace CefSharp.OffScreen
{
    public class ChromiumWebBrowser : IDisposable
    {
        private string html;
        private Encoding encoding;

        public ChromiumWebBrowser(string address, BrowserSettings settings)
        {
        }

        public event EventHandler FrameLoadEnd;

        public void LoadHtml(string html, string url, Encoding encoding)
        {
            this.html = html;
            this.encoding = encoding;
            FrameLoadEnd?.Invoke(this, EventArgs.Empty);
        }

        public void Print()
        {
            File.WriteAllText("printed.html", html, encoding);
        }

        public void Dispose()
        {
        }
    }
}
