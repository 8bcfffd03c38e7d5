namespace C1.C1Flash.Base
{
	#region ** Imports

	using System;
	using System.IO;
	using System.Drawing;
	using System.Collections;

	#endregion

	#region ** SWF File Header and Type

	/// <summary>
	/// Collects the tags of a movie and writes them with the SWF file header.
	/// </summary>
    internal class MovieWriter : SwfElement
    {
        #region ** Fields

        /// <summary>
        /// 3 signature bytes, 1 version byte, 4 size bytes, 10 rectangle bytes, 2 rate bytes and 2
        /// count bytes.
        /// </summary>
        private const int headerSize = 22;
        private const byte swfVersion = 7;
        private int frameCount = 0;
        private ArrayList tags = new ArrayList();
        /// <summary>
        /// Static, so every writer shares it. The first id handed out is 1.
        /// </summary>
        internal static ushort nextCharacterId = 0;
        #endregion

        #region ** Constructor
        /// <summary>
        /// Initializes a new instance of the <see cref="MovieWriter"/> class.
        /// </summary>
        public MovieWriter()
        {
        }
        #endregion

        #region ** Methods

        /// <summary>
        /// Returns the next free character id.
        /// </summary>
        public static ushort AllocateCharacterId()
        {
            // Wraps to 0 after 65535.
            return nextCharacterId = (ushort)(nextCharacterId + 1);
        }

        /// <summary>
        /// Adds a tag to the movie.
        /// </summary>
        /// <param name="tag">The tag.</param>
        public void AddTag(FlashTag tag)
        {
            // Only ShowFrame tags count toward the frame count in the header.
            if (tag.IsShowFrame())
            {
                frameCount++;
            }
            tags.Add(tag);
        }

        /// <summary>
        /// Writes the tags and the end tag, without the header.
        /// </summary>
        public void WriteTo(FSWFStream stream, int width, int height, uint frameRate)
        {
            // Unlike WriteWithHeader, no header is written and the size and rate arguments are not
            // used.
            WriteToSWFStream(stream);
            WriteEndTag(stream);
            // Resets ids so the next movie starts again at 1.
            nextCharacterId = 0;
        }

        /// <summary>
        /// Saves the movie to a file.
        /// </summary>
        public void SaveToFile(string fileName, int width, int height, float frameRate)
        {
            FSWFStream stream = new FSWFStream();
            WriteWithHeader(stream, width, height, frameRate);
            stream.DumpToFile(fileName);
        }

        /// <summary>
        /// Saves the movie to a memory stream.
        /// </summary>
        public void SaveToMemory(MemoryStream memoryStream, int width, int height, float frameRate)
        {
            FSWFStream stream = new FSWFStream();
            WriteWithHeader(stream, width, height, frameRate);
            stream.DumpToMemory(memoryStream);
        }

        /// <summary>
        /// Writes the whole movie, header included.
        /// </summary>
        public void WriteWithHeader(FSWFStream stream, int width, int height, float frameRate)
        {
            // reserve room for the header
            for (int i = 0; i < headerSize; i++)
            {
                // These placeholder bytes are overwritten by WriteHeader once the size is known.
                stream.WriteByte(0);
            }
            WriteToSWFStream(stream);
            WriteEndTag(stream);
            // The size is read after the end tag, so it covers the whole movie including the
            // header.
            WriteHeader(stream, stream.Size, width, height, frameRate);
        }

        private void WriteHeader(FSWFStream stream, uint fileSize, int width, int height, float frameRate)
        {
            FSWFStream header = new FSWFStream();
            header.WriteByte('F');
            header.WriteByte('W');
            header.WriteByte('S');
            header.WriteByte(swfVersion);
            header.WriteDWord(fileSize);
            // frame rectangle
            header.WriteBits(17, 5);
            header.WriteBits(0, 17);
            header.WriteBits((uint)width, 17);
            header.WriteBits(0, 17);
            header.WriteBits((uint)height, 17);
            header.FlushBits();
            // 8.8 fixed point. For example, 12.5 fps gives 3200.
            uint rate = (uint)(frameRate * 256f);
            header.WriteWord(rate);
            header.WriteWord((uint)frameCount);
            byte[] body = stream.GetBuffer();
            byte[] head = header.GetBuffer();
            // Copies the finished header over the reserved bytes at the start of the body.
            Array.Copy(head, 0, body, 0, headerSize);
        }

        private void WriteEndTag(FSWFStream stream)
        {
            stream.WriteTag(SwfStreamMode.End, 0, null);
        }

        #endregion

        #region ** IBase Members

        public void WriteToSWFStream(FSWFStream stream)
        {
            foreach (FlashTag tag in tags)
            {
                tag.WriteToSWFStream(stream);
            }
        }
        #endregion
    }
	#endregion
}
