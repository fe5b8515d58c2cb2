/*
 * Runs a small HTTP server on a background thread for one test and routes the back end to it
 * through Settings.Default. Each request other than the image is parsed into a query dictionary,
 * appended to Requests under a lock, and answered with Reply. Response builds the reply bodies
 * that the tests hand to Reply. Dispose closes the listener, which ends the serving thread.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using LocalBay.Properties;
using Xunit;

// The tests share Settings.Default and alerts.bin, so they run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace LocalBay.Tests
{
    /// <summary>
    /// Plays the Finding service for one test on 127.0.0.1: points the ServiceURL setting at
    /// itself, keeps each request's query, answers it with Reply, and serves a PNG at /gallery.png.
    /// </summary>
    sealed class FakeService : IDisposable
    {
        public readonly List<Dictionary<string, string>> Requests = new List<Dictionary<string, string>>();
        public Func<Dictionary<string, string>, string> Reply = query => "";
        public readonly string Root;
        readonly HttpListener listener = new HttpListener();

        public FakeService()
        {
            // Port 0 lets the system pick a free port. The probe is stopped at once so
            // HttpListener can bind that same port under Root.
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            Root = "http://127.0.0.1:" + ((IPEndPoint)probe.LocalEndpoint).Port + "/";
            probe.Stop();
            listener.Prefixes.Add(Root);
            listener.Start();
            // A background thread does not keep the test process alive if Dispose is never
            // reached.
            new Thread(Serve) { IsBackground = true }.Start();
            Settings.Default["ServiceURL"] = Root + "services/search/FindingService/v1?";
        }

        void Serve()
        {
            byte[] png;
            using (Bitmap bitmap = new Bitmap(3, 2))
            using (MemoryStream stream = new MemoryStream())
            {
                bitmap.Save(stream, ImageFormat.Png);
                png = stream.ToArray();
            }
            while (true)
            {
                HttpListenerContext context;
                // GetContext throws once Dispose has closed the listener, and returning here ends
                // the thread.
                try { context = listener.GetContext(); }
                catch (Exception) { return; }
                string url = context.Request.RawUrl;
                byte[] body = png;
                // Only the exact path /gallery.png gets the 3x2 image; every other URL counts as a
                // service request.
                if (url != "/gallery.png")
                {
                    Dictionary<string, string> query = Query(url);
                    lock (Requests) Requests.Add(query);
                    body = Encoding.UTF8.GetBytes(Reply(query));
                }
                // No status is set, so the default 200 is sent; Close ends the response.
                context.Response.OutputStream.Write(body, 0, body.Length);
                context.Response.Close();
            }
        }

        /// <summary>The request's query parameters, unescaped; a part without '=' maps to "".</summary>
        static Dictionary<string, string> Query(string url)
        {
            Dictionary<string, string> query = new Dictionary<string, string>();
            // With no '?', IndexOf gives -1 and the whole URL is parsed. Example: "/v1?a=1&b"
            // gives a="1" and b="". A repeated name keeps its last value.
            foreach (string part in url.Substring(url.IndexOf('?') + 1).Split('&'))
            {
                string[] pair = part.Split(new[] { '=' }, 2);
                // UnescapeDataString does not turn '+' into a space, so a '+' in a value reaches
                // the test as '+'.
                query[Uri.UnescapeDataString(pair[0])] = pair.Length > 1 ? Uri.UnescapeDataString(pair[1]) : "";
            }
            return query;
        }

        /// <summary>A findItemsAdvanced reply holding the given item elements and, optionally, its paging.</summary>
        public static string Response(string items, bool paging = true)
        {
            // The paging figures are fixed at page 2 of 4, 10 a page, 38 entries. With paging
            // false, the paginationOutput element is left out.
            return "<?xml version=\"1.0\" encoding=\"UTF-8\"?>"
                + "<findItemsAdvancedResponse xmlns=\"http://www.ebay.com/marketplace/search/v1/services\">"
                + "<ack>Success</ack><searchResult>" + items + "</searchResult>"
                + (paging ? "<paginationOutput><pageNumber>2</pageNumber><entriesPerPage>10</entriesPerPage>"
                    + "<totalPages>4</totalPages><totalEntries>38</totalEntries></paginationOutput>" : "")
                + "</findItemsAdvancedResponse>";
        }

        public void Dispose()
        {
            listener.Close();
        }
    }
}
