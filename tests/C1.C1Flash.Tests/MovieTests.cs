using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using C1.C1Flash.Base;
using Xunit;

// The designer tests open modal windows on one display, and the movies share the static
// character-id counter: one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace C1.C1Flash.Tests
{
    // The movie writer, through C1FlashMovie and C1FlashCanvas, read back with Swf.
    public class MovieTests
    {
        static Swf Render(C1FlashMovie movie) { return Swf.Render(movie.RenderToStream); }

        [Fact]
        public void MovieWritesHeaderBackgroundAndFrames()
        {
            var movie = new C1FlashMovie(4000, 3000, 12.5f) { BackgroundColor = Color.Navy };
            var oval = new FOval(new Rectangle(200, 300, 1000, 600));
            movie[0].AddObject(oval);
            movie.Frames(2).RemoveObject(oval);
            string file = Path.GetTempFileName();
            movie.RenderToFile(file);
            byte[] bytes = File.ReadAllBytes(file);
            File.Delete(file);

            Swf swf = Swf.Read(bytes);
            Assert.Equal(7, swf.Version);
            Assert.Equal(new[] { 0, 4000, 0, 3000 }, swf.Frame);
            Assert.Equal(3200, swf.Rate);
            Assert.Equal(3, swf.FrameCount);
            Assert.Equal("9 32 26 1 1 28 1 0", swf.Codes());
            Assert.Equal(new byte[] { 0, 0, 0x80 }, swf.One(9).Body);
            Assert.Equal(new byte[] { 1, 0 }, swf.One(28).Body);
            var stream = new MemoryStream();
            movie.RenderToStream(stream);
            Assert.Equal(bytes, stream.ToArray());
        }

        [Fact]
        public void ShapesAreDefinedWithTheirStylesAndPlacedWithTransformAndOpacity()
        {
            var movie = new C1FlashMovie();
            var rect = new FRectangle(new Rectangle(2200, 1600, 1000, 800)) { LineColor = Color.Blue, LineWidth = 40 };
            rect.FillSolidColor(Color.FromArgb(128, 255, 0, 0));
            var oval = new FOval(new Rectangle(0, 0, 400, 200));
            oval.FillGradientColor(Color.Red, Color.Lime, true);
            oval.Rotate(30);
            oval.Scale(1.5f, 0.5f);
            var circle = new FCircle(500, 500, 100) { Opacity = 0.5 };
            circle.FillGradientColor(new ColorBlend { Colors = new[] { Color.Red, Color.White, Color.Blue }, Positions = new[] { 0f, 0.5f, 1f } }, false);
            var beziers = new FBeziers(new[] { new Point(0, 0), new Point(100, 300), new Point(200, 0), new Point(300, -300), new Point(400, 0) });
            foreach (FShape shape in new FShape[] { rect, oval, circle, beziers })
                movie[0].AddObject(shape);

            Swf swf = Render(movie);
            Assert.Equal("32 26 32 26 32 26 32 26 1 0", swf.Codes());
            Place[] places = swf.All(26).Select(t => new Place(t)).ToArray();
            Assert.Equal(new[] { 1, 2, 3, 4 }, places.Select(p => p.Depth));
            Assert.Equal(new[] { "f0_1", "f0_2", "f0_3", "f0_4" }, places.Select(p => p.Name));

            Shape r = swf.ShapeOf(places[0].Id);
            Assert.Equal(new[] { 2200, 3200, 1600, 2400 }, r.Bounds);
            Assert.Equal(new[] { "solid FF000080" }, r.Fills);
            Assert.Equal(new[] { "40 0000FFFF" }, r.Lines);
            Assert.Equal(new[] { "style move 2200 1600 - 1 1", "line 1000 0", "line 0 800", "line -1000 0", "line 0 -800" }, r.Records);
            Assert.Null(places[0].Matrix);
            Assert.Null(places[0].ColorTransform);

            Assert.Equal(new[] { "linear 0:FF0000FF 255:00FF00FF" }, swf.ShapeOf(places[1].Id).Fills);
            Assert.Equal(new[] { 85133, 28377, 49152, -16384 }, places[1].Matrix.Take(4));

            Assert.Equal(new[] { "radial 0:FF0000FF 127:FFFFFFFF 255:0000FFFF" }, swf.ShapeOf(places[2].Id).Fills);
            Assert.Equal(new[] { 256, 256, 256, 128, 0, 0, 0, 0 }, places[2].ColorTransform);

            Shape b = swf.ShapeOf(places[3].Id);
            Assert.Empty(b.Fills);
            Assert.Equal(new[] { "style move 0 0 - 0 1", "curve 100 300 100 -300", "curve 100 -300 100 300" }, b.Records);
        }

        [Fact]
        public void ArcsAreFilledOnlyWhenClosed()
        {
            var movie = new C1FlashMovie();
            var open = new FArc(new Rectangle(0, 0, 1000, 1000), 0, 90);
            var full = new FArc(new Rectangle(0, 0, 1000, 1000), 90, 360);
            var pie = new FArc(new Rectangle(0, 0, 1000, 1000), 0, 90, true, false);
            foreach (FArc arc in new[] { open, full, pie })
            {
                arc.FillSolidColor(Color.Red);
                movie[0].AddObject(arc);
            }

            Shape[] shapes = Render(movie).All(32).Select(t => new Shape(t)).ToArray();
            Assert.EndsWith(" - 0 1", shapes[0].Records[0]);
            Assert.EndsWith(" - 1 1", shapes[1].Records[0]);
            Assert.EndsWith(" - 1 1", shapes[2].Records[0]);
            Assert.Equal(new[] { "line", "line" }, shapes[2].Records.Skip(shapes[2].Records.Count - 2).Select(s => s.Split(' ')[0]));
            Assert.Throws<ArgumentException>(() => new FArc(new Rectangle(0, 0, 10, 10), 0, 90, true, true));
        }

        // Bitmaps in 8, 24 and 32 bits go lossless (format 3 with its palette, format 5 as
        // pad-or-alpha, R, G, B; alpha makes it DefineBitsLossless2); other images go to JPEG.
        [Fact]
        public void ImagesBecomeLosslessOrJpegCharactersUnderTheirShape()
        {
            var bmp24 = new Bitmap(2, 1, PixelFormat.Format24bppRgb);
            bmp24.SetPixel(0, 0, Color.FromArgb(0x11, 0x22, 0x33));
            bmp24.SetPixel(1, 0, Color.FromArgb(0x44, 0x55, 0x66));
            var argb = new Bitmap(1, 1, PixelFormat.Format32bppArgb);
            argb.SetPixel(0, 0, Color.FromArgb(0x80, 0x10, 0x20, 0x30));
            var indexed = new Bitmap(3, 1, PixelFormat.Format8bppIndexed);
            var pargb = new Bitmap(1, 1, PixelFormat.Format32bppPArgb);
            pargb.SetPixel(0, 0, Color.FromArgb(0x80, 0x10, 0x20, 0x30));

            Tag[] tags = new[] { Reload(bmp24, ImageFormat.Bmp), argb, indexed, Reload(bmp24, ImageFormat.Png), pargb }.Select(image =>
            {
                var movie = new C1FlashMovie();
                movie[0].AddObject(new FImage(new Rectangle(100, 100, 400, 200), image));
                Swf swf = Render(movie);
                Assert.Equal(new[] { 32, 26, 1, 0 }, swf.Tags.Skip(1).Select(t => t.Code));
                Shape shape = new Shape(swf.One(32));
                Assert.Equal(new[] { "bitmap 0x41 65535", "bitmap 0x41 " + swf.Tags[0].Id }, shape.Fills);
                Assert.Empty(shape.Lines);
                Assert.Equal("style move 100 100 - 2 0", shape.Records[0]);
                return swf.Tags[0];
            }).ToArray();

            Bits r;
            Assert.Equal(new[] { 20, 5, 2, 1 }, new[] { tags[0].Code }.Concat(Lossless(tags[0], out r)));
            Assert.True(tags[0].Long);
            Assert.Equal(new byte[] { 0, 0x11, 0x22, 0x33, 0, 0x44, 0x55, 0x66 }, r.Inflate());

            Assert.Equal(new[] { 36, 5, 1, 1 }, new[] { tags[1].Code }.Concat(Lossless(tags[1], out r)));
            Assert.Equal(new byte[] { 0x80, 0x10, 0x20, 0x30 }, r.Inflate());

            Assert.Equal(new[] { 20, 3, 3, 1 }, new[] { tags[2].Code }.Concat(Lossless(tags[2], out r)));
            Assert.Equal(0xFF, r.U8());
            Assert.Equal(768 + 4, r.Inflate().Length);

            Assert.Equal(21, tags[3].Code);
            Assert.Equal(new byte[] { 0xFF, 0xD8 }, tags[3].Body.Skip(2).Take(2));

            Assert.Equal(36, tags[4].Code);
            Lossless(tags[4], out r);
            Assert.Equal(0x80, r.Inflate()[0]);
        }

        // Metafile playback needs Windows; the bitmaps of its records go through FlashBitmap and
        // FPage.AddImageFromSource, which run anywhere: a 24-bit DIB (bottom-up, B, G, R) becomes
        // a lossless bitmap of 0, R, G, B pixels.
        [Fact]
        public void MetafileDibBecomesALosslessBitmap()
        {
            var dib = new MemoryStream();
            var w = new BinaryWriter(dib);
            w.Write(40); w.Write(2); w.Write(1); w.Write((short)1); w.Write((short)24);
            w.Write(new byte[24]);
            w.Write(new byte[] { 0x33, 0x22, 0x11, 0x66, 0x55, 0x44, 0, 0 });
            byte[] data = dib.ToArray();
            var canvas = new C1FlashCanvas(100, 100);
            canvas.AddImageFromSource(new FlashBitmap(new BinaryReader(new MemoryStream(data)), data, 8, 40, 48, 8), new RectangleF(0, 0, 2, 1));

            Bits r;
            Swf swf = Swf.Render(canvas.RenderToStream);
            Assert.Equal(new[] { 5, 2, 1 }, Lossless(swf.One(20), out r));
            Assert.Equal(new byte[] { 0, 0x11, 0x22, 0x33, 0, 0x44, 0x55, 0x66 }, r.Inflate());
        }

        // DefineFont2 carries the glyphs ' ' to '~' (offsets from the offset table, wide codes,
        // layout); DefineText gives each character its glyph index and advance. The font is
        // defined once per movie: again only after a Clean.
        [Fact]
        public void TextEmbedsItsFontOncePerMovie()
        {
            var movie = new C1FlashMovie();
            var text = new FText("Hello, AV World!", new FFont(new Font("DejaVu Sans", 12)));
            movie[0].AddObject(text);
            movie[1].AddObject(text);

            Swf swf = Render(movie);
            Assert.Equal("48 11 26 1 26 1 0", swf.Codes());
            Bits r = swf.Tags[0].Reader();
            int fontId = r.U16();
            Assert.Equal(0x94, r.U8());
            r.U8();
            Assert.Equal("DejaVu Sans", System.Text.Encoding.ASCII.GetString(r.Take(r.U8())));
            int glyphs = r.U16(), table = r.Pos;
            int[] offsets = Enumerable.Range(0, glyphs + 1).Select(k => r.U16()).ToArray();
            for (int k = 0; k < glyphs; k++)
            {
                Assert.Equal(table + offsets[k], r.Pos);
                List<string> records = new Shape(r, false).Records;
                Assert.True(k == 0 || records[0].StartsWith("style move") && records[0].EndsWith(" 1 - -"), records.FirstOrDefault());
            }
            Assert.Equal(table + offsets[glyphs], r.Pos);
            Assert.Equal(Enumerable.Range(32, 95), Enumerable.Range(0, glyphs).Select(k => r.U16()));
            Assert.Equal(new[] { 950, 242 }, new[] { r.S16(), r.S16() });
            r.S16();
            int[] advances = Enumerable.Range(0, glyphs).Select(k => r.S16()).ToArray();
            Assert.Equal(701, advances['A' - 32]);
            for (int k = 0; k < glyphs; k++)
                r.Rect();
            int kernings = r.U16();
            Assert.NotEqual(0, kernings);
            r.Take(kernings * 6);
            r.End();

            r = swf.Tags[1].Reader();
            Assert.Equal(new Place(swf.Tags[2]).Id, r.U16());
            r.Rect();
            r.Matrix();
            int glyphBits = r.U8(), advanceBits = r.U8();
            Assert.Equal(0x88, r.U8() & 0x88);
            Assert.Equal(fontId, r.U16());
            r.Rgb();
            Assert.Equal(1024, r.U16());
            Assert.Equal(16, r.U8());
            foreach (char c in "Hello, AV World!")
                Assert.Equal(new[] { c - 32, advances[c - 32] }, new[] { (int)r.UB(glyphBits), r.SB(advanceBits) });
            Assert.Equal(0, r.U8());
            r.End();
            Assert.Equal(new[] { swf.Tags[1].Id, swf.Tags[1].Id }, swf.All(26).Select(t => new Place(t).Id));

            movie.Clean();
            movie[0].AddObject(text);
            Assert.Equal("48 11 26 1 0", Render(movie).Codes());
        }

        [Fact]
        public void EditTextUsesADeviceFont()
        {
            var movie = new C1FlashMovie();
            FEditText text = FPage.CreateEditText("Page header\r\nline 2", new Font("DejaVu Sans", 12, FontStyle.Bold), Brushes.Blue,
                new Rectangle(10, 230, 200, 40), true, StringFormat.GenericDefault);
            movie[0].AddObject(text);

            Swf swf = Render(movie);
            Assert.Equal("48 37 26 1 0", swf.Codes());
            Bits r = swf.Tags[0].Reader();
            int fontId = r.U16();
            Assert.Equal(0x95, r.U8());
            r.U8();
            Assert.Equal("DejaVu Sans", System.Text.Encoding.ASCII.GetString(r.Take(r.U8())));
            Assert.Equal(0, r.U16());

            var edit = new EditText(swf.Tags[1]);
            Assert.Equal(new[] { 200, 4200, 4600, 5400 }, edit.Bounds);
            Assert.Equal(0x80 | 0x40 | 0x20 | 0x08 | 0x04 | 0x01 | 0x2000, edit.Flags);
            Assert.Equal(new[] { fontId, 320, 0 }, new[] { edit.FontId, edit.Height, edit.Align });
            Assert.Equal("0000FFFF", edit.Color);
            Assert.Equal("Page header\rline 2", edit.Text);
        }

        [Fact]
        public void ButtonDefinesItsStateShapesAndActions()
        {
            var movie = new C1FlashMovie();
            FShape[] states = Enumerable.Range(0, 4).Select(k => (FShape)new FRectangle(new Rectangle(0, 0, 600, 400))).ToArray();
            var button = new FButton(states[0], states[1], states[2], states[3]);
            button.AddAction(FButtonEvent.RELEASE, new FActionGotoFrame(3));
            button.AddAction(FButtonEvent.RELEASE, new FActionPlay());
            button.AddAction(FButtonEvent.PRESS, new FActionGetURL("http://a.b/", "_blank"));
            button.AddAction(FButtonEvent.PRESS, new FActionGotoLabel("Kör"));
            movie[0].AddObject(button);

            Swf swf = Render(movie);
            Assert.Equal("32 32 32 32 34 26 1 0", swf.Codes());
            var b = new ButtonTag(swf.One(34));
            Assert.Equal(b.Id, new Place(swf.One(26)).Id);
            Assert.Equal(new[] { 1, 2, 4, 8 }, b.States.Select(s => s[0]));
            Assert.Equal(swf.All(32).Select(t => t.Id), b.States.Select(s => s[1]));
            Assert.Equal(new[] { "81:03-00", "06" }, b.Conditions[0x08]);
            Assert.Equal(new[] { "83:68-74-74-70-3A-2F-2F-61-2E-62-2F-00-5F-62-6C-61-6E-6B-00", "8C:4B-C3-B6-72-00" }, b.Conditions[0x04]);
        }

        [Fact]
        public void CanvasDrawsPixelsAsTwipsOneShapePerCall()
        {
            var canvas = new C1FlashCanvas(200, 100);
            canvas.FillRectangle(Brushes.Blue, new RectangleF(10, 10, 50, 30));
            canvas.DrawLine(new Pen(Color.Red, 2), new PointF(0, 0), new PointF(100, 0));
            canvas.DrawLine(null, new PointF(0, 0), new PointF(100, 0));
            canvas.FillEllipse(Brushes.Transparent, new RectangleF(0, 0, 10, 10));
            canvas.Transform = new Matrix(1, 0, 0, 1, 100, 0);
            canvas.FillEllipse(Brushes.Lime, new RectangleF(0, 0, 10, 10));
            canvas.DrawString("Hi", new Font("DejaVu Sans", 12), Brushes.Black, new PointF(0, 0), StringFormat.GenericDefault);

            Swf swf = Swf.Render(canvas.RenderToStream);
            Assert.Equal(new[] { 0, 4000, 0, 2000 }, swf.Frame);
            Assert.Equal(12 * 256, swf.Rate);
            Assert.Equal("32 26 32 26 32 26 32 26 1 0", swf.Codes());
            Shape[] shapes = swf.All(32).Select(t => new Shape(t)).ToArray();
            Assert.Equal(new[] { 1, 2, 3, 4 }, swf.All(26).Select(t => new Place(t).Depth));

            Assert.Equal(new[] { 200, 1200, 200, 800 }, shapes[0].Bounds);
            Assert.Equal(new[] { "solid 0000FFFF" }, shapes[0].Fills);
            Assert.Empty(shapes[0].Lines);
            Assert.Equal(new[] { "style move 200 200 - 1 0", "line 1000 0", "line 0 600", "line -1000 0", "line 0 -600" }, shapes[0].Records);
            Assert.Empty(shapes[1].Fills);
            Assert.Equal(new[] { "40 FF0000FF" }, shapes[1].Lines);
            Assert.Equal(new[] { 2000, 2200 }, shapes[2].Bounds.Take(2));
            Assert.Equal(new[] { "solid 000000FF" }, shapes[3].Fills);

            canvas.Clear(Color.Red);
            canvas.FillRectangle(Brushes.Blue, new RectangleF(10, 10, 50, 30));
            swf = Swf.Render(canvas.RenderToStream);
            Assert.Equal("9 32 26 1 0", swf.Codes());
            Assert.Equal(new byte[] { 0xFF, 0, 0 }, swf.Tags[0].Body);
        }

        // Coordinates in pixels become twips (x 20); each edge takes the bits its deltas need,
        // the short forms for vertical and horizontal edges; the movie header holds 57600 twips.
        [Fact]
        public void TwipsAndBitWidthsReadBack()
        {
            var canvas = new C1FlashCanvas(2880, 2880);
            var points = new[] { new PointF(1000.5f, -3), new PointF(1000.5f, 1600), new PointF(-1600, 1600), new PointF(0.05f, 0.05f) };
            canvas.DrawPolygon(new Pen(Color.Black, 1), points);

            Swf swf = Swf.Render(canvas.RenderToStream);
            Assert.Equal(new[] { 0, 57600, 0, 57600 }, swf.Frame);
            Shape shape = new Shape(swf.One(32));
            Assert.Equal(new[] { "style move 20010 -60 - 0 1", "line 0 32060", "line -52010 0", "line 32001 -31999", "line 20009 -61" }, shape.Records);
            Assert.Equal(new[] { -32010, 20020, -70, 32010 }, shape.Bounds);
        }

        // A definition is written once per movie under a new id; a changed shape is defined again;
        // a Clean starts the definitions and depths over.
        [Fact]
        public void CharacterIdsAreDefinedBeforeUseAndOncePerMovie()
        {
            var movie = new C1FlashMovie();
            var rect = new FRectangle(new Rectangle(0, 0, 100, 100));
            rect.FillSolidColor(Color.Red);
            movie[0].AddObject(rect);
            movie[0].AddObject(new FOval(new Rectangle(0, 0, 100, 100)));
            movie[1].AddObject(rect);
            rect.ClearFilling();
            movie[2].AddObject(rect);

            Swf swf = Render(movie);
            Assert.Equal("32 26 32 26 1 26 1 32 26 1 0", swf.Codes());
            int[] ids = swf.All(32).Select(t => t.Id).ToArray();
            Assert.Equal(ids.Distinct().OrderBy(k => k), ids);
            Assert.Equal(new[] { ids[0], ids[1], ids[0], ids[2] }, swf.All(26).Select(t => new Place(t).Id));
            Assert.Empty(swf.ShapeOf(ids[2]).Fills);

            movie.Clean();
            movie[0].AddObject(rect);
            swf = Render(movie);
            Assert.Equal("32 26 1 0", swf.Codes());
            Assert.Equal(1, new Place(swf.Tags[1]).Depth);
        }

        // A movie made while another is still being built leaves that movie's ids distinct.
        [Fact]
        public void ANewMovieLeavesTheIdsOfAMovieBeingBuiltDistinct()
        {
            var movie = new C1FlashMovie();
            movie[0].AddObject(new FRectangle(new Rectangle(0, 0, 100, 100)));
            new C1FlashMovie();
            movie[0].AddObject(new FOval(new Rectangle(0, 0, 100, 100)));

            Swf swf = Render(movie);
            Assert.Equal(2, swf.All(32).Select(t => t.Id).Distinct().Count());
        }

        // Each mouse event has its own condition bit; the last condition has size 0. Actions from
        // 0x80 up carry the length of their data.
        [Fact]
        public void ButtonConditionsAndActionLengths()
        {
            var movie = new C1FlashMovie();
            var shape = new FRectangle(new Rectangle(0, 0, 10, 10));
            var button = new FButton(shape, shape, shape, shape);
            var actions = new FActionRecord[] { new FActionGotoLabel("intro"), new FActionSetTarget("clip"),
                new FActionGetURL2(FActionGetURL2.SendMethod.POST, true, false), new FActionWaitForFrame2(2), new FActionGotoFrame2(true),
                new FActionWaitForFrame(5, 1), new FActionStop(), new FActionNextFrame(), new FActionPrevFrame() };
            var events = (FButtonEvent[])Enum.GetValues(typeof(FButtonEvent));
            for (int k = 0; k < events.Length; k++)
                button.AddAction(events[k], actions[k]);
            movie[0].AddObject(button);

            var b = new ButtonTag(Render(movie).One(34));
            Assert.Equal(new[] { "8C:69-6E-74-72-6F-00", "8B:63-6C-69-70-00", "9A:82", "8D:02", "9F:01", "8A:05-00-01", "07", "04", "05" },
                new[] { 1, 2, 4, 8, 0x10, 0x20, 0x40, 0x80, 0x100 }.Select(c => Assert.Single(b.Conditions[c])));
            Assert.Equal(0, b.ActionSizes.Last());
        }

        // At most 8 gradient stops, written in ratio order.
        [Fact]
        public void GradientTakesEightStopsInRatioOrder()
        {
            var shape = new FRectangle(new Rectangle(0, 0, 100, 100));
            Color[] colors = { Color.Red, Color.Lime, Color.Blue, Color.White, Color.Black, Color.Yellow, Color.Cyan, Color.Magenta, Color.Gray };
            float[] positions = { 1, 0.5f, 0, 0.25f, 0.75f, 0.1f, 0.9f, 0.6f, 0.3f };
            shape.FillGradientColor(new ColorBlend { Colors = colors.Take(8).ToArray(), Positions = positions.Take(8).ToArray() }, true);
            var movie = new C1FlashMovie();
            movie[0].AddObject(shape);

            Assert.Equal("linear 0:0000FFFF 25:FFFF00FF 63:FFFFFFFF 127:00FF00FF 153:FF00FFFF 191:000000FF 229:00FFFFFF 255:FF0000FF",
                Assert.Single(new Shape(Render(movie).One(32)).Fills));
            Exception e = Assert.Throws<Exception>(() => shape.FillGradientColor(new ColorBlend { Colors = colors, Positions = positions }, true));
            Assert.Equal("No more gradient record could be added, limitation is 8.", e.Message);
        }

        [Fact]
        public void WrongSizesRatesColoursAndFilesThrow()
        {
            Assert.Throws<ArgumentOutOfRangeException>(() => new C1FlashMovie(57601, 100));
            Assert.Throws<ArgumentOutOfRangeException>(() => new C1FlashMovie(100, 0));
            Assert.Throws<ArgumentOutOfRangeException>(() => new C1FlashMovie(100, 100, 0));
            Assert.Throws<ArgumentOutOfRangeException>(() => new C1FlashCanvas(2881, 100));
            Assert.Throws<ArgumentException>(() => new C1FlashMovie().BackgroundColor = Color.Transparent);

            var shape = new FRectangle(new Rectangle(0, 0, 100, 100));
            shape.FillSolidColor(Color.Red);
            Assert.Throws<FileNotFoundException>(() => shape.FillImage("/no/such/image.png"));
            Assert.Equal(-1, shape.FillImage((Image)null));
            var movie = new C1FlashMovie();
            movie[0].AddObject(shape);
            Assert.Equal("solid FF0000FF", Assert.Single(new Shape(Render(movie).One(32)).Fills));
        }

        // The format, width and height of DefineBitsLossless(2), the reader left at the table size or data.
        static int[] Lossless(Tag tag, out Bits r)
        {
            r = tag.Reader();
            r.U16();
            return new[] { r.U8(), r.U16(), r.U16() };
        }

        static Image Reload(Image image, ImageFormat format)
        {
            var stream = new MemoryStream();
            image.Save(stream, format);
            return Image.FromStream(stream);
        }
    }
}