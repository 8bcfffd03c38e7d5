using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using Xunit;

namespace C1.C1Flash.Tests
{
    // Slide shows: a frame per page, navigation buttons, header, footer and page numbers.
    public class SlideTests
    {
        static C1FlashSlide ThreePages()
        {
            var slide = new C1FlashSlide(300, 200);
            slide.PageHeader.Text = "Head";
            for (int k = 0; k < 3; k++)
                slide.AddPage().FillRectangle(Brushes.Blue, new RectangleF(10 + k, 50, 40, 40));
            return slide;
        }

        [Fact]
        public void SlideShowHasAFramePerPageWithButtonsTextsAndPageNumbers()
        {
            C1FlashSlide slide = ThreePages();
            Swf swf = Swf.Render(slide.RenderToStream);

            Assert.Equal(new[] { 0, 6000, 0, 4000 }, swf.Frame);
            Assert.Equal(3, swf.FrameCount);
            Assert.Equal(85, swf.Rate);
            var buttons = swf.All(34).Select(t => new ButtonTag(t)).ToList();
            Assert.Equal(4, buttons.Count);
            List<Tag> first = swf.FrameTags(0);
            Place[] places = first.Where(t => t.Code == 26).Select(t => new Place(t)).ToArray();
            Assert.Equal(new[] { 1, 65435, 65436, 65437, 65438, 65455, 65456, 65457 }, places.Select(p => p.Depth));
            Assert.Equal(buttons.Select(b => b.Id), places.Skip(1).Take(4).Select(p => p.Id));
            Assert.Equal(new[] { 2000, 2800, 3600, 4400 }, buttons.Select(b => swf.ShapeOf(b.States[0][1]).Bounds[0]));
            Assert.Equal(new[] { "81:00-00", "05", "04", "81:FF-FF" }, buttons.Select(b => Assert.Single(b.Conditions[0x08])));

            // The hit area is the whole button, so it is filled.
            Assert.All(buttons, b => Assert.Single(swf.ShapeOf(b.States.Single(s => s[0] == 8)[1]).Fills));

            EditText[] texts = swf.All(37).Select(t => new EditText(t)).ToArray();
            Assert.Equal(new[] { "Head", "Page Footer", "Page 1", "Page 2", "Page 3" }, texts.Select(t => t.Text));
            Assert.Equal(new[] { 400, 1600, 100, 500 }, texts[0].Bounds);
            Assert.Equal(new[] { 220, 0x000000FF }, new[] { texts[2].Height, Convert.ToInt32(texts[2].Color, 16) });

            // Each later frame takes the page drawn before and the page number off, and places
            // the buttons again.
            for (int k = 1; k < 3; k++)
            {
                List<Tag> frame = swf.FrameTags(k);
                int[] removed = frame.Where(t => t.Code == 28).Select(t => t.Body[0] | t.Body[1] << 8).ToArray();
                Assert.Equal(new[] { k, 65435, 65436, 65437, 65438, 65457 }, removed.OrderBy(d => d));
                Assert.Equal(new[] { k + 1, 65435, 65436, 65437, 65438, 65457 }, frame.Where(t => t.Code == 26).Select(t => new Place(t).Depth).OrderBy(d => d));
            }

            // A second render and a render to file write the same tags again.
            string file = Path.GetTempFileName();
            slide.RenderToFile(file);
            Swf fromFile = Swf.Read(File.ReadAllBytes(file));
            File.Delete(file);
            Assert.Equal(swf.Codes(), fromFile.Codes());
            Assert.Equal(swf.Codes(), Swf.Render(slide.RenderToStream).Codes());
        }

        // Manual mode stops at each page (a DoAction with Stop per frame) and shows the buttons;
        // Auto mode plays the pages at the interval.
        [Fact]
        public void ManualModeStopsAtEachPageAutoModePlaysAtTheInterval()
        {
            C1FlashSlide slide = ThreePages();
            for (int k = 0; k < 3; k++)
                Assert.Equal(new byte[] { 7, 0 }, Assert.Single(Swf.Render(slide.RenderToStream).FrameTags(k), t => t.Code == 12).Body);

            slide.SlideMode = SlideMode.Auto;
            slide.Interval = 500;
            Assert.Throws<ArgumentOutOfRangeException>(() => slide.Interval = 5);
            Assert.Equal(500, slide.Interval);
            Swf swf = Swf.Render(slide.RenderToStream);
            Assert.Equal(512, swf.Rate);
            Assert.Empty(swf.All(12));
            Assert.Empty(swf.All(34));
        }

        // Style 0 draws the buttons, styles 1 to 3 load their images (JPEG, or BMP with a red
        // transparency key), style 4 takes the custom images; the over state shows the over image.
        [Fact]
        public void ButtonStylesTakeTheirImages()
        {
            C1FlashSlide slide = ThreePages();
            var codes = new List<string>();
            foreach (int style in new[] { 0, 1, 2 })
            {
                slide.ImageIndex = style;
                codes.Add(string.Join(" ", Swf.Render(slide.RenderToStream).Tags.Select(t => t.Code).Where(c => c == 20 || c == 21 || c == 36).Distinct()));
            }
            slide.CustomButtonImages = Enumerable.Range(0, 12).Select(k => (Image)new Bitmap(30, 20)).ToArray();
            slide.ImageIndex = 4;
            codes.Add(string.Join(" ", Swf.Render(slide.RenderToStream).Tags.Select(t => t.Code).Where(c => c == 20 || c == 21 || c == 36).Distinct()));
            Assert.Equal(new[] { "20", "21", "36", "36" }, codes);

            slide.ImageIndex = 2;
            Swf swf = Swf.Render(slide.RenderToStream);
            ButtonTag next = new ButtonTag(swf.All(34).First());
            Assert.Equal(new[] { "C0C0C0", "E0E0E0", "808080" }, new[] { 1, 2, 4 }.Select(state =>
            {
                Shape shape = swf.ShapeOf(next.States.Single(s => s[0] == state)[1]);
                int bitmap = int.Parse(shape.Fills[1].Split(' ')[2]);
                Bits r = swf.All(36).Single(t => t.Id == bitmap).Reader();
                r.Take(7);
                byte[] pixels = r.Inflate();
                return BitConverter.ToString(pixels, 1, 3).Replace("-", "");
            }));
        }

        // The custom style with a custom image missing draws the buttons, as style 0 does.
        [Fact]
        public void CustomStyleWithoutAllItsImagesDrawsTheButtons()
        {
            C1FlashSlide slide = ThreePages();
            slide.CustomButtonImages[0] = new Bitmap(30, 20);
            slide.ImageIndex = 4;
            Assert.Equal(Swf.Render(ThreePages().RenderToStream).Codes(), Swf.Render(slide.RenderToStream).Codes());
        }
    }
}
