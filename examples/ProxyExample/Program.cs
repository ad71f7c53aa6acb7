using System;
using System.Net;
using BranoLix.UI.Forms;

namespace ProxyExample
{
    /// <summary>
    /// Opens the proxy form, then sends one request to the URL on the command line through the
    /// default proxy and prints the response status.
    /// </summary>
    internal static class Program
    {
        [STAThread]
        private static void Main(string[] args)
        {
            using (var form = new ProxyForm()) form.ShowDialog();

            // Mono ignores the config's defaultProxy module, so the host sets the proxy itself.
            WebRequest.DefaultWebProxy = new BranoLix.Proxy.Proxy();
            HttpWebResponse response;
            try { response = (HttpWebResponse)WebRequest.Create(args[0]).GetResponse(); }
            catch (WebException ex) when (ex.Response != null) { response = (HttpWebResponse)ex.Response; }
            using (response) Console.WriteLine($"{(int)response.StatusCode} {response.StatusDescription}");
        }
    }
}
