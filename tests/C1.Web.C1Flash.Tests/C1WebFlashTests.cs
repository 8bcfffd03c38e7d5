using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Web;
using System.Web.UI;
using System.Windows.Forms;
using System.Windows.Forms.VisualStyles;
using C1.C1Flash;
using C1.Web.C1Flash.Design;
using Xunit;
using HorizontalAlignment = System.Windows.Forms.HorizontalAlignment;

namespace C1.Web.C1Flash.Tests
{
    public class C1WebFlashTests
    {
        // A page whose code holds a movie, as the page designer writes it, and shows it.
        class MoviePage : Page
        {
            /// <summary>
            /// The control is given the name "movie1". With FlashName "nothing" the page renders
            /// empty output, as the last assert of the first test shows.
            /// </summary>
            protected C1FlashMovie movie1;
            public string FlashName = "movie1";

            protected override void OnInit(EventArgs e)
            {
                base.OnInit(e);
                movie1 = new C1FlashMovie(4000, 3000);
                var oval = new FOval(new System.Drawing.Rectangle(0, 0, 1000, 1000));
                oval.FillSolidColor(Color.Red);
                movie1[0].AddObject(oval);
                Controls.Add(new C1WebFlash { ID = "flash1", FlashName = FlashName, Width = 200, Height = 150,
                    HorizontalAlign = HorizontalAlignment.Left, VerticalAlign = VerticalAlignment.Top });
            }

            /// <summary>
            /// Renders this page's movie so its bytes can be compared with what the request served.
            /// </summary>
            public byte[] Movie()
            {
                var stream = new MemoryStream();
                movie1.RenderToStream(stream);
                return stream.ToArray();
            }
        }

        [Fact]
        public void PageShowsTheMovieAndServesItsBytes()
        {
            var page = new MoviePage();
            Worker html = Request(page, "id=7");
            // Each request runs on a page of its own.
            var movie = new MoviePage();
            // The c1webflash parameter names the control whose movie is served, in place of the
            // HTML.
            Worker swf = Request(movie, "id=7&c1webflash=flash1");

            Assert.Equal("text/html", html.ContentType);
            // In the HTML the query's & is written as &amp;. The v parameter carries a number that
            // may be negative, matched as -?[0-9]+.
            string url = System.Text.RegularExpressions.Regex.Escape("/app/page.aspx?id=7&amp;c1webflash=flash1&amp;v=");
            Assert.Matches("^<object classid=\"clsid:D27CDB6E-AE6D-11cf-96B8-444553540000\" codebase=\"[^\"]*swflash.cab#version=7,0,0,0\" id=\"flash1\" style=\"height:150px;width:200px;\">" +
                "<param name=\"movie\" value=\"" + url + "-?[0-9]+\" /><param name=\"salign\" value=\"LT\" />" +
                "<embed src=\"" + url + "-?[0-9]+\" salign=\"LT\" width=\"200px\" height=\"150px\" type=\"application/x-shockwave-flash\" /></object>$",
                html.Text.Replace("\r", "").Replace("\n", "").Replace("\t", ""));
            Assert.Equal("application/x-shockwave-flash", swf.ContentType);
            Assert.Equal(movie.Movie(), swf.Body.ToArray());

            // An empty query with an unknown FlashName renders no output at all.
            Assert.Equal("", Request(new MoviePage { FlashName = "nothing" }, "").Text);
        }

        // The drop-down of FlashName lists the flash components of the active designer, by name.
        [Fact]
        public void FlashNameEditorListsTheFlashComponents()
        {
            var manager = new DesignSurfaceManager();
            DesignSurface surface = manager.CreateDesignSurface();
            // Loading a Form gives the surface a root component, which the host needs before it
            // can create components.
            surface.BeginLoad(typeof(Form));
            manager.ActiveDesignSurface = surface;
            var host = (IDesignerHost)surface.GetService(typeof(IDesignerHost));
            host.CreateComponent(typeof(C1FlashSlide), "slide1");
            var movie = (C1FlashMovie)host.CreateComponent(typeof(C1FlashMovie), "movie1");
            host.CreateComponent(typeof(Component), "component1");
            host.CreateComponent(typeof(C1FlashCanvas), "canvas1");
            var list = new System.Windows.Forms.ListBox();

            // The editor reaches the designer only through the instance's Site. Context.GetService
            // returns null, so it cannot get services through the context.
            new FlashNameEditor().FillListBox(list, new Context { Instance = new C1WebFlash { Site = movie.Site } });

            // The plain Component is left out and the names come back sorted.
            Assert.Equal(new[] { "canvas1", "movie1", "slide1" }, list.Items.Cast<string>());
        }

        class Context : ITypeDescriptorContext
        {
            public object Instance { get; set; }
            public IContainer Container { get { return null; } }
            public PropertyDescriptor PropertyDescriptor { get { return null; } }
            public bool OnComponentChanging() { return true; }
            public void OnComponentChanged() { }
            public object GetService(Type serviceType) { return null; }
        }

        // Runs the page for GET /app/page.aspx?query as the ASP.NET host would: the host marks the
        // request as one Response.End may end.
        static Worker Request(Page page, string query)
        {
            var worker = new Worker { Query = query };
            var context = new HttpContext(worker);
            // Reflection on a non-public member: if it is renamed, GetMethod returns null and
            // Invoke throws a NullReferenceException.
            typeof(HttpContext).GetMethod("BeginTimeoutPossible", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(context, null);
            page.ProcessRequest(context);
            // Without the flush, the buffered output would not reach Body and Text would be empty.
            context.Response.Flush();
            return worker;
        }

        class Worker : HttpWorkerRequest
        {
            public string Query, ContentType;
            public MemoryStream Body = new MemoryStream();
            public string Text { get { return System.Text.Encoding.UTF8.GetString(Body.ToArray()); } }

            public override string GetUriPath() { return "/app/page.aspx"; }
            public override string GetQueryString() { return Query; }
            /// <summary>
            /// With an empty query no "?" is added, so the raw URL is the bare path.
            /// </summary>
            public override string GetRawUrl() { return "/app/page.aspx" + (Query == "" ? "" : "?" + Query); }
            public override string GetHttpVerbName() { return "GET"; }
            public override string GetHttpVersion() { return "HTTP/1.0"; }
            public override string GetRemoteAddress() { return "127.0.0.1"; }
            public override int GetRemotePort() { return 0; }
            public override string GetLocalAddress() { return "127.0.0.1"; }
            public override int GetLocalPort() { return 80; }
            public override void SendStatus(int statusCode, string statusDescription) { }
            /// <summary>
            /// Only the media type is kept, e.g. "text/html; charset=utf-8" becomes "text/html".
            /// </summary>
            public override void SendKnownResponseHeader(int index, string value) { if (index == HeaderContentType) ContentType = value.Split(';')[0]; }
            public override void SendUnknownResponseHeader(string name, string value) { }
            public override void SendResponseFromMemory(byte[] data, int length) { Body.Write(data, 0, length); }
            public override void SendResponseFromFile(string filename, long offset, long length) { }
            public override void SendResponseFromFile(IntPtr handle, long offset, long length) { }
            public override void FlushResponse(bool finalFlush) { }
            public override void EndOfRequest() { }
        }
    }
}
