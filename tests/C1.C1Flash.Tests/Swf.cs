using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;
using Xunit;

namespace C1.C1Flash.Tests
{
    // Reads a SWF file back: the header, the tags, and inside the tags the records the tests look at.
    // Each read of a tag body must consume it exactly.
    class Swf
    {
        public int Version, Length, Rate, FrameCount;
        public int[] Frame;
        public List<Tag> Tags = new List<Tag>();

        public static Swf Read(byte[] bytes)
        {
            var r = new Bits(bytes);
            Assert.Equal("FWS", Encoding.ASCII.GetString(bytes, 0, 3));
            r.Pos = 3;
            var swf = new Swf { Version = r.U8(), Length = (int)r.U32(), Frame = r.Rect(), Rate = r.U16(), FrameCount = r.U16() };
            Assert.Equal(bytes.Length, swf.Length);
            int code;
            do
            {
                int head = r.U16(), length = head & 0x3F;
                if (length == 0x3F)
                    length = (int)r.U32();
                code = head >> 6;
                swf.Tags.Add(new Tag { Code = code, Long = (head & 0x3F) == 0x3F, Body = r.Take(length) });
            } while (code != 0);
            Assert.Equal(bytes.Length, r.Pos);
            Assert.Equal(swf.FrameCount, swf.Tags.Count(t => t.Code == 1));
            return swf;
        }

        public static Swf Render(Action<MemoryStream> render)
        {
            var stream = new MemoryStream();
            render(stream);
            return Read(stream.ToArray());
        }

        public IEnumerable<Tag> All(int code) { return Tags.Where(t => t.Code == code); }
        public Tag One(int code) { return Assert.Single(All(code)); }
        public string Codes() { return string.Join(" ", Tags.Select(t => t.Code)); }

        // The tags of frame n (the ShowFrame left out).
        public List<Tag> FrameTags(int n)
        {
            return Tags.Where((t, i) => Tags.Take(i).Count(s => s.Code == 1) == n && t.Code != 1 && t.Code != 0).ToList();
        }

        // The shape definition (DefineShape3) of a character id.
        public Shape ShapeOf(int id) { return All(32).Select(t => new Shape(t)).Single(s => s.Id == id); }
    }

    class Tag
    {
        public int Code;
        public bool Long;
        public byte[] Body;
        public Bits Reader() { return new Bits(Body); }
        public int Id { get { return Body[0] | Body[1] << 8; } }
    }

    // PlaceObject2: depth, character, matrix (scale x, scale y, rotate-skew 0 and 1, translate x, y),
    // colour transform (multiply r, g, b, a; add r, g, b, a), name.
    class Place
    {
        public int Depth, Id = -1;
        public int[] Matrix, ColorTransform;
        public string Name;

        public Place(Tag tag)
        {
            Assert.Equal(26, tag.Code);
            var r = tag.Reader();
            int flags = r.U8();
            Assert.Equal(0, flags & 0xD1);
            Depth = r.U16();
            if ((flags & 2) != 0) Id = r.U16();
            if ((flags & 4) != 0) Matrix = r.Matrix();
            if ((flags & 8) != 0) ColorTransform = r.CxForm(true);
            if ((flags & 32) != 0) Name = r.Str();
            r.End();
        }
    }

    // DefineShape3 with its styles and records. Fill styles read "solid RRGGBBAA",
    // "linear|radial ratio:RRGGBBAA ...", "bitmap 0x41 id"; line styles "width RRGGBBAA"; records
    // "style fill0 fill1 line" (with "move x y" when it moves), "line dx dy", "curve cx cy ax ay".
    class Shape
    {
        public int Id;
        public int[] Bounds;
        public List<string> Fills = new List<string>(), Lines = new List<string>(), Records = new List<string>();
        public List<int[]> FillMatrices = new List<int[]>();

        public Shape(Tag tag) : this(tag.Reader(), true)
        {
        }

        // A glyph of DefineFont2: a shape with no styles, fill 1 and line 0.
        public Shape(Bits r, bool withStyles)
        {
            if (withStyles)
            {
                Id = r.U16();
                Bounds = r.Rect();
                Styles(r);
            }
            int fillBits = (int)r.UB(4), lineBits = (int)r.UB(4);
            while (true)
            {
                if (r.UB(1) == 0)
                {
                    uint flags = r.UB(5);
                    if (flags == 0)
                        break;
                    var s = new StringBuilder("style");
                    if ((flags & 1) != 0) { int n = (int)r.UB(5); s.Append(" move " + r.SB(n) + " " + r.SB(n)); }
                    s.Append((flags & 2) != 0 ? " " + r.UB(fillBits) : " -");
                    s.Append((flags & 4) != 0 ? " " + r.UB(fillBits) : " -");
                    s.Append((flags & 8) != 0 ? " " + r.UB(lineBits) : " -");
                    Records.Add(s.ToString());
                    if ((flags & 16) != 0)
                    {
                        Styles(r);
                        fillBits = (int)r.UB(4);
                        lineBits = (int)r.UB(4);
                    }
                }
                else if (r.UB(1) == 1)
                {
                    int n = (int)r.UB(4) + 2;
                    if (r.UB(1) == 1) Records.Add("line " + r.SB(n) + " " + r.SB(n));
                    else if (r.UB(1) == 1) Records.Add("line 0 " + r.SB(n));
                    else Records.Add("line " + r.SB(n) + " 0");
                }
                else
                {
                    int n = (int)r.UB(4) + 2;
                    Records.Add("curve " + r.SB(n) + " " + r.SB(n) + " " + r.SB(n) + " " + r.SB(n));
                }
            }
            if (withStyles)
                r.End();
            else
                r.Align();
        }

        void Styles(Bits r)
        {
            int count = r.U8();
            if (count == 0xFF) count = r.U16();
            for (int i = 0; i < count; i++)
            {
                int type = r.U8();
                if (type == 0)
                {
                    Fills.Add("solid " + r.Rgba());
                    FillMatrices.Add(null);
                }
                else if (type == 0x10 || type == 0x12)
                {
                    FillMatrices.Add(r.Matrix());
                    int stops = r.U8();
                    Fills.Add((type == 0x10 ? "linear" : "radial") + string.Concat(Enumerable.Range(0, stops).Select(k => " " + r.U8() + ":" + r.Rgba())));
                }
                else
                {
                    Fills.Add("bitmap 0x" + type.ToString("X2") + " " + r.U16());
                    FillMatrices.Add(r.Matrix());
                }
            }
            count = r.U8();
            if (count == 0xFF) count = r.U16();
            for (int i = 0; i < count; i++)
                Lines.Add(r.U16() + " " + r.Rgba());
        }
    }

    // DefineEditText: bounds, the two flag bytes, font id and height, colour, alignment, text.
    class EditText
    {
        public int[] Bounds;
        public int Flags, FontId, Height, Align = -1;
        public string Color, Text;

        public EditText(Tag tag)
        {
            Assert.Equal(37, tag.Code);
            var r = tag.Reader();
            r.U16();
            Bounds = r.Rect();
            Flags = r.U16();
            if ((Flags & 0x01) != 0) { FontId = r.U16(); Height = r.U16(); }
            if ((Flags & 0x04) != 0) Color = r.Rgba();
            if ((Flags & 0x02) != 0) r.U16();
            if ((Flags & 0x2000) != 0) { Align = r.U8(); r.Take(8); }
            Assert.Equal("", r.Str());
            if ((Flags & 0x80) != 0) Text = r.Str();
            r.End();
        }
    }

    // DefineButton2: the state records (state flags, character, depth) and the condition actions.
    class ButtonTag
    {
        public int Id;
        public List<int[]> States = new List<int[]>();
        public List<int> ActionSizes = new List<int>();
        public Dictionary<int, List<string>> Conditions = new Dictionary<int, List<string>>();

        public ButtonTag(Tag tag)
        {
            Assert.Equal(34, tag.Code);
            var r = tag.Reader();
            Id = r.U16();
            Assert.Equal(0, r.U8());
            int offset = r.U16(), start = r.Pos - 2, flags;
            while ((flags = r.U8()) != 0)
            {
                States.Add(new[] { flags, r.U16(), r.U16() });
                Assert.Equal(new[] { 65536, 65536, 0, 0, 0, 0 }, r.Matrix());
                r.CxForm(true);
            }
            Assert.Equal(start + offset, r.Pos);
            for (int size = -1; size != 0; )
            {
                int at = r.Pos;
                ActionSizes.Add(size = r.U16());
                Conditions.Add(r.U16(), Actions.Read(r));
                Assert.True(size == 0 || r.Pos == at + size);
            }
            r.End();
        }
    }

    // Action records: "code" for the one-byte actions, "code:hex of data" for the others.
    static class Actions
    {
        public static List<string> Read(Bits r)
        {
            var actions = new List<string>();
            int code;
            while ((code = r.U8()) != 0)
                actions.Add(code < 0x80 ? code.ToString("X2") : code.ToString("X2") + ":" + BitConverter.ToString(r.Take(r.U16())));
            return actions;
        }
    }

    class Bits
    {
        readonly byte[] data;
        public int Pos;
        int bit;

        public Bits(byte[] data) { this.data = data; }

        public uint UB(int n)
        {
            uint v = 0;
            for (; n > 0; n--)
            {
                v = v << 1 | (uint)(data[Pos] >> (7 - bit) & 1);
                if (++bit == 8) { bit = 0; Pos++; }
            }
            return v;
        }

        public int SB(int n)
        {
            uint v = UB(n);
            return n > 0 && n < 32 && (v >> (n - 1)) != 0 ? (int)(v | ~0u << n) : (int)v;
        }

        public void Align() { if (bit > 0) { bit = 0; Pos++; } }
        public int U8() { Align(); return data[Pos++]; }
        public int U16() { return U8() | U8() << 8; }
        public int S16() { return (short)U16(); }
        public uint U32() { return (uint)(U16() | U16() << 16); }
        public string Rgb() { return U8().ToString("X2") + U8().ToString("X2") + U8().ToString("X2"); }
        public string Rgba() { return Rgb() + U8().ToString("X2"); }
        public void End() { Align(); Assert.Equal(data.Length, Pos); }

        public byte[] Take(int n)
        {
            Align();
            byte[] b = new byte[n];
            Array.Copy(data, Pos, b, 0, n);
            Pos += n;
            return b;
        }

        public string Str()
        {
            var s = new List<byte>();
            int c;
            while ((c = U8()) != 0) s.Add((byte)c);
            return Encoding.UTF8.GetString(s.ToArray());
        }

        public int[] Rect()
        {
            Align();
            int n = (int)UB(5);
            return new[] { SB(n), SB(n), SB(n), SB(n) };
        }

        public int[] Matrix()
        {
            Align();
            int[] m = { 65536, 65536, 0, 0, 0, 0 };
            int n;
            if (UB(1) == 1) { n = (int)UB(5); m[0] = SB(n); m[1] = SB(n); }
            if (UB(1) == 1) { n = (int)UB(5); m[2] = SB(n); m[3] = SB(n); }
            n = (int)UB(5);
            m[4] = SB(n);
            m[5] = SB(n);
            return m;
        }

        public int[] CxForm(bool alpha)
        {
            Align();
            bool add = UB(1) == 1, mult = UB(1) == 1;
            int n = (int)UB(4), k = alpha ? 4 : 3;
            int[] c = { 256, 256, 256, 256, 0, 0, 0, 0 };
            for (int i = 0; mult && i < k; i++) c[i] = SB(n);
            for (int i = 0; add && i < k; i++) c[4 + i] = SB(n);
            return c;
        }

        // The rest of the body, inflated from zlib; the stream must end with the Adler-32 of the data.
        public byte[] Inflate()
        {
            byte[] z = Take(data.Length - Pos);
            Assert.Equal(0x78, z[0]);
            using (var d = new DeflateStream(new MemoryStream(z, 2, z.Length - 2), CompressionMode.Decompress))
            using (var o = new MemoryStream())
            {
                d.CopyTo(o);
                uint a = 1, b = 0;
                foreach (byte x in o.ToArray()) { a = (a + x) % 65521; b = (b + a) % 65521; }
                Assert.Equal((b << 16) | a, (uint)(z[z.Length - 4] << 24 | z[z.Length - 3] << 16 | z[z.Length - 2] << 8 | z[z.Length - 1]));
                return o.ToArray();
            }
        }
    }
}
