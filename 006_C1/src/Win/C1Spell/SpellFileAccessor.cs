using System;
using System.IO;
using System.Windows.Forms; 

namespace C1.Win.C1Spell
{
	/// <summary>
	/// Wraps one FileStream with optional text and binary readers and writers that all share its
	/// position, so a seek through any of them moves the others too.
	/// </summary>
	internal class SpellFileAccessor
	{
		private FileStream fileStream;
		private StreamReader streamReader;
		private BinaryReader binaryReader;
		private BinaryWriter binaryWriter;
		private StreamWriter streamWriter;
		private string filePath;

		/// <summary>
		/// When false, Open creates only the FileStream, and the read, write and seek helpers throw
		/// until a Create* method adds the reader or writer they need.
		/// </summary>
		private bool wrapStreams;
			
		public SpellFileAccessor()
		{
			InitializeFields();
		}

		public SpellFileAccessor(string filePath)
		{
			InitializeFields();

			this.filePath = filePath;
		}

		private void InitializeFields()
		{
			fileStream = null;
			streamReader = null;
			binaryReader = null;
			binaryWriter = null;
			streamWriter = null;
			filePath = "";
		}

		/// <summary>
		/// Returns FilePath property so user will know which file is opened by this class
		/// </summary>
		public string FilePath
		{
			get{return filePath;}
			set{filePath = value;}
		}


		public bool WrapStreams
		{
			get{return wrapStreams;}
			set{wrapStreams = value;}
		}

		/// <summary>
		/// Opens file with specified MODE and ACCESS
		/// </summary>
		public FileStatus Open(FileMode mode, FileAccess access, FileShare share)
		{
			// Checks only for the empty string, so a null or whitespace path gets past this test
			// and fails in File.Exists or the FileStream constructor instead.
			if(filePath == "")
			{
				throw new Exception("File path is not initialized.");
			}

			bool createNew = false;

			// These modes may create the file, so a missing file is not reported as FileNotFound
			// for them.
			if(mode == FileMode.Append || mode == FileMode.CreateNew || mode == FileMode.OpenOrCreate || mode == FileMode.Create)
			{
				createNew = true;
			}

			// Open, Truncate and OpenOrCreate-less modes return FileNotFound here rather than
			// throwing from the FileStream constructor.
			if(!File.Exists(filePath) && !createNew)
			{
				return(FileStatus.FileNotFound);
			}

			try
			{
				fileStream = new FileStream(filePath, mode, access, share);
			}
			catch
			{ 
				// The field still holds any stream left by an earlier Open on this instance, so
				// that stream is the one closed here.
				if(fileStream != null)
				{
					fileStream.Close();
				}
				
				return FileStatus.CannotOpenFile;
			}

			// Depending on whether we want new instance by stream or bin reader positioned at any place we create them here.
			if(wrapStreams)
			{
				// Readers and writers are created to match the access mode, so any other helper
				// stays null and throws if it is used.
				switch (access) 
				{
					case FileAccess.Read:
					{
						streamReader = new StreamReader(fileStream);
						binaryReader = new BinaryReader(fileStream);
						break;
					}
					case FileAccess.ReadWrite:
					{
						streamReader = new StreamReader(fileStream);
						binaryReader = new BinaryReader(fileStream);
						streamWriter = new StreamWriter(fileStream);
						binaryWriter = new BinaryWriter(fileStream);
						break;
					}
					case FileAccess.Write:
					{
						streamWriter = new StreamWriter(fileStream);
						binaryWriter = new BinaryWriter(fileStream);
						break;
					}
				}
			}

			return FileStatus.Ok;
		}

		public FileStatus OpenForReading(bool isDynamicOperation)
		{
			wrapStreams = isDynamicOperation;
			return Open(FileMode.Open, FileAccess.Read, FileShare.Read);
		}

		public FileStatus OpenForWriting(bool isDynamicOperation)
		{
			wrapStreams = isDynamicOperation;
			// FileMode.Open here means that writing never creates the file, and a missing file
			// returns FileNotFound.
			return Open(FileMode.Open, FileAccess.Write, FileShare.Write);
		}

		public FileStatus OpenReadWrite(bool isDynamicOperation)
		{
			wrapStreams = isDynamicOperation;
			// Opening for both reading and writing creates the file if it is missing, unlike
			// OpenForReading.
			return Open(FileMode.OpenOrCreate, FileAccess.ReadWrite, FileShare.ReadWrite);
		}
		
		public FileStatus OpenOrCreateForWriting(bool isDynamicOperation)
		{
			wrapStreams = isDynamicOperation;
			return Open(FileMode.OpenOrCreate, FileAccess.Write, FileShare.Write);
		}

		public FileStatus CreateForWriting(bool isDynamicOperation)
		{
			wrapStreams = isDynamicOperation;
			return Open(FileMode.Create, FileAccess.Write, FileShare.Write);
		}

		// Seeks to the specified position in the file and reads y characters from the file.
		// Moves the cursor to the end of the read data.
		public byte[] ReadBlockAt(long dataOffset, long dataSize, out long elementsRead)
		{
			// Both arguments are checked before the reader, so a bad argument throws
			// ArgumentOutOfRangeException even when no reader exists.
			if(dataOffset < 0 || dataSize < 0)
			{
				throw new ArgumentOutOfRangeException();
			}

			if(streamReader == null)
			{
				throw new Exception("StreamReader is not initialized.");
			}
			
			// Sets the cursor & reads 
			byte[] bytes = new byte[ dataSize ];

			streamReader.BaseStream.Seek(dataOffset, SeekOrigin.Begin);

			// Reads the base stream directly and skips StreamReader's buffer; the cast to int
			// truncates sizes above int.MaxValue.
			elementsRead = streamReader.BaseStream.Read(bytes, 0, (int)dataSize);

			// At end of file this returns null. A short read still returns the whole buffer, with
			// the unread tail left as zeros, and elementsRead gives the real count.
			if(elementsRead <= 0)
			{
				return null;
			}

			return bytes;
		}

		// Reads y characters from the file. Returns read data and moves the cursor to the end.
		public byte[] ReadBlock(long dataSize, out long elementsRead)
		{
			if(dataSize < 0)
			{
				throw new ArgumentOutOfRangeException();
			}

			if(streamReader == null)
			{
				throw new Exception("StreamReader is not initialized.");
			}

			// Reads from the current position
			byte[] bytes = new byte [dataSize];
				
			// Reads from wherever the shared stream is now, which may be past text that the
			// StreamReader has already buffered.
			elementsRead = streamReader.BaseStream.Read(bytes, 0, (int)dataSize);

			if(elementsRead <= 0)
			{
				return null;
			}

			return bytes;
		}

		// Sets the cursor at the specified place and reads bytes
		public byte[] ReadBytesAt(long dataOffset, int elementsToRead)
		{
			return (byte[])ReadData(dataOffset, elementsToRead, BinaryValueKind.TypeBytes);
		}

		// Reads bytes from the current position
		public byte [] ReadBytes(int elementsToRead)
		{
			// An offset of -1 tells ReadData to skip the seek and read from the current position.
			return ReadBytesAt(-1, elementsToRead);
		}

		// Sets the cursor at the specified place and reads characters
		public char[] ReadCharsAt(long dataOffset, int elementsToRead)
		{
			return (char[])ReadData(dataOffset, elementsToRead, BinaryValueKind.TypeChars);
		}
		
		// Reads characters from the current position
		public char [] ReadChars(int elementsToRead)
		{
			return ReadCharsAt(-1, elementsToRead);
		}

		// Sets the cursor at the specified place and reads short
		public short ReadInt16At(long dataOffset)
		{
			return (short)ReadData(dataOffset, 0, BinaryValueKind.TypeShort);
		}

		// Reads a short from the current position
		public short ReadInt16()
		{
			return ReadInt16At(-1);
		}

		// Sets the cursor at the specified place and reads int
		public int ReadInt32At(long dataOffset)
		{
			return (int)ReadData(dataOffset, 0, BinaryValueKind.TypeInt);
		}

		// Reads a int from the current position
		public int ReadInt32()
		{
			return ReadInt32At(-1);
		}

		// Sets the cursor at the specified place and reads long
		public long ReadInt64At(long dataOffset)
		{
			return (long)ReadData(dataOffset, 0, BinaryValueKind.TypeLong);
		}

		// Reads a long from the current position
		public long ReadInt64()
		{
			return ReadInt64At(-1);
		}

		// Sets the cursor at the specified place and reads bool
		public bool ReadBooleanAt(long dataOffset)
		{
			return (bool)ReadData(dataOffset, 0, BinaryValueKind.TypeBool);
		}

		// Reads a bool from the current position
		public bool ReadBoolean()
		{
			return ReadBooleanAt(-1);
		}

		// Sets the cursor at the specified place and reads float
		public float ReadSingleAt(long dataOffset)
		{
			return (float)ReadData(dataOffset, 0, BinaryValueKind.TypeFloat);
		}

		// Reads a float from the current position
		public float ReadSingle()
		{
			return ReadSingleAt(-1);
		}

		// Sets the cursor at the specified place and reads double
		public double ReadDoubleAt(long dataOffset)
		{
			return (double)ReadData(dataOffset, 0, BinaryValueKind.TypeDouble);
		}

		// Reads a double from the current position
		public double ReadDouble()
		{
			return ReadDoubleAt(-1);
		}

		// Sets the cursor at the specified place and reads byte
		public byte ReadByteAt(long dataOffset)
		{
			return (byte)ReadData(dataOffset, 0, BinaryValueKind.TypeByte);
		}

		// Reads a byte from the current position
		public byte ReadByte()
		{
			return ReadByteAt(-1);
		}

		// Sets the cursor at the specified place and reads char
		public char ReadCharAt(long dataOffset)
		{
			return (char)ReadData(dataOffset, 0, BinaryValueKind.TypeChar);
		}

		// Reads a char from the current position
		public char ReadChar()
		{
			return ReadCharAt(-1);
		}

		// Sets the position and reads requested data
		private object ReadData(long dataOffset, int elementsToRead, BinaryValueKind typeToRead)
		{
			if(binaryReader == null)
			{
				throw new Exception("BinaryReader is not initialized.");
			}
			
			// Sets position
			if( dataOffset >= 0 )
			{
				binaryReader.BaseStream.Seek(dataOffset, SeekOrigin.Begin);
			}
		
			// This placeholder is returned only for a kind with no case below, and casting it to a
			// value type in the typed wrappers would throw InvalidCastException.
			object dataToReturn = new Object();

			// Reads
			switch(typeToRead)
			{
				case BinaryValueKind.TypeBool:
				{
					dataToReturn = binaryReader.ReadBoolean();
					break;
				}
				case BinaryValueKind.TypeInt:
				{
					dataToReturn = binaryReader.ReadInt32();
					break;
				}
				case BinaryValueKind.TypeLong:
				{
					dataToReturn = binaryReader.ReadInt64();
					break;
				}
				case BinaryValueKind.TypeShort:
				{
					dataToReturn = binaryReader.ReadInt16();
					break;
				}
				case BinaryValueKind.TypeFloat:
				{
					dataToReturn = binaryReader.ReadSingle();
					break;
				}
				case BinaryValueKind.TypeDouble:
				{
					dataToReturn = binaryReader.ReadDouble();
					break;
				}
				case BinaryValueKind.TypeByte:
				{
					dataToReturn = binaryReader.ReadByte();
					break;
				}
				case BinaryValueKind.TypeChar:
				{
					dataToReturn = binaryReader.ReadChar();
					break;
				}
				case BinaryValueKind.TypeBytes:
				{
					dataToReturn = binaryReader.ReadBytes(elementsToRead);
					break;
				}
				case BinaryValueKind.TypeChars:
				{
					dataToReturn = binaryReader.ReadChars(elementsToRead);
					break;
				}
			}

			return dataToReturn;
		}

		// Returns true if the cursor is at the end of the stream
		public bool IsAtBinaryEnd()
		{
			// PeekChar decodes a character, so a trailing byte that does not form a valid
			// character can make this report the end early or throw.
			if(binaryReader.PeekChar() != -1)
			{
				return false;
			}

			return true;
		}

		// Returns current binary reader's position in the stream
		public long GetBinaryPosition()
		{
			// This throws NullReferenceException, not the usual "not initialized" exception, when
			// no binary reader exists.
			return binaryReader.BaseStream.Position;
		}

		// Writes a short to the specified position
		public void WriteInt16At(long dataOffset, short value)
		{
			SetDataToWrite(dataOffset, value, BinaryValueKind.TypeShort);
		}

		// Writes a int to the specified position
		public void WriteInt32At(long dataOffset, int value)
		{
			SetDataToWrite(dataOffset, value, BinaryValueKind.TypeInt);
		}

		// Writes a long to the specified position
		public void WriteInt64At(long dataOffset, long value)
		{
			SetDataToWrite(dataOffset, value, BinaryValueKind.TypeLong);
		}

		// Writes a bool to the specified position
		public void WriteBooleanAt(long dataOffset, bool value)
		{
			SetDataToWrite(dataOffset, value, BinaryValueKind.TypeBool);
		}

		// Writes a byte to the specified position
		public void WriteByteAt(long dataOffset, byte value)
		{
			SetDataToWrite(dataOffset, value, BinaryValueKind.TypeByte);
		}

		// Writes a byte array to the specified position
		public void WriteBytesAt(long dataOffset, byte[] value)
		{
			SetDataToWrite(dataOffset, value, BinaryValueKind.TypeBytes);
		}

		// Writes a char to the specified position
		public void WriteCharAt(long dataOffset, char value)
		{
			SetDataToWrite(dataOffset, value, BinaryValueKind.TypeChar);
		}

		// Writes a char array to the specified position
		public void WriteCharsAt(long dataOffset, char[] value)
		{
			SetDataToWrite(dataOffset, value, BinaryValueKind.TypeChars);
		}

		// Writes a double to the specified position
		public void WriteDoubleAt(long dataOffset, double value)
		{
			SetDataToWrite(dataOffset, value, BinaryValueKind.TypeDouble);
		}

		// Writes a float to the specified position
		public void WriteSingleAt(long dataOffset, float value)
		{
			SetDataToWrite(dataOffset, value, BinaryValueKind.TypeFloat);
		}

		// Writes to the specified position
		private void SetDataToWrite(long dataOffset, object value, BinaryValueKind typeToRead)
		{
			// Every write needs an explicit offset; unlike the readers, there is no write-in-place
			// form.
			if(dataOffset < 0)
			{
				throw new ArgumentOutOfRangeException();
			}

			if(binaryWriter == null)
			{
				throw new Exception("BinaryWriter is not initialized.");
			}

			// Sets position
			binaryWriter.BaseStream.Seek(dataOffset, SeekOrigin.Begin);
		
			// Writes
			switch(typeToRead)
			{
				case BinaryValueKind.TypeBool:
				{
					binaryWriter.Write((bool)value);
					break;
				}
				case BinaryValueKind.TypeInt:
				{
					binaryWriter.Write((int)value);
					break;
				}
				case BinaryValueKind.TypeLong:
				{
					binaryWriter.Write((long)value);
					break;
				}
				case BinaryValueKind.TypeShort:
				{
					binaryWriter.Write((short)value);
					break;
				}
				case BinaryValueKind.TypeFloat:
				{
					binaryWriter.Write((float)value);
					break;
				}
				case BinaryValueKind.TypeDouble:
				{
					binaryWriter.Write((double)value);
					break;
				}
				case BinaryValueKind.TypeByte:
				{
					binaryWriter.Write((byte)value);
					break;
				}
				case BinaryValueKind.TypeChar:
				{
					binaryWriter.Write((char)value);
					break;
				}
				case BinaryValueKind.TypeBytes:
				{
					binaryWriter.Write((byte[])value);
					break;
				}
				case BinaryValueKind.TypeChars:
				{
					binaryWriter.Write((char[])value);
					break;
				}
			}

			// Each write is flushed at once so the readers sharing the stream see it.
			binaryWriter.Flush();
		}
	
		// Repositions the cursor at the beginning of the stream
		public long SeekBinaryStart()
		{
			if(binaryReader == null)
			{
				throw new Exception("BinaryReader is not initialized.");
			}

			return binaryReader.BaseStream.Seek(0, SeekOrigin.Begin);
		}

		// Moves the cursor at the end of the stream
		public long SeekBinaryEnd()
		{
			if(binaryReader == null)
			{
				throw new Exception("BinaryReader is not initialized.");
			}

			return binaryReader.BaseStream.Seek(0, SeekOrigin.End);
		}

		// Moves the cursor at the specified position in the stream
		public long SeekBinary(long seekToThisPosition)
		{
			if(seekToThisPosition < 0)
			{
				throw new ArgumentOutOfRangeException();
			}

			if(binaryReader == null)
			{
				throw new Exception("BinaryReader is not initialized.");
			}

			return binaryReader.BaseStream.Seek(seekToThisPosition, SeekOrigin.Begin);
		}

		// Repositions the cursor at the beginning of the stream
		public long SeekTextStart()
		{
			if(streamReader == null)
			{
				throw new Exception("StreamReader is not initialized.");
			}
			
			return streamReader.BaseStream.Seek(0, SeekOrigin.Begin);
		}

		// Repositions the cursor at the end of the stream
		public long SeekTextEnd()
		{
			if(streamReader == null)
			{
				throw new Exception("StreamReader is not initialized.");
			}
			
			return streamReader.BaseStream.Seek(0, SeekOrigin.End);
		}

		// Seek the cursor to the specified position in the stream
		public long SeekText(long seekToThisPosition)
		{
			if(seekToThisPosition < 0)
			{
				throw new ArgumentOutOfRangeException();
			}

			if(streamReader == null)
			{
				throw new Exception("StreamReader is not initialized.");
			}

			return streamReader.BaseStream.Seek(seekToThisPosition, SeekOrigin.Begin);
		}

		// Returns true if there is more text to read
		public bool HasMoreText()
		{
			if(streamReader == null)
			{
				throw new Exception("StreamReader is not initialized.");
			}

			// Peek returns -1 at the end of the stream, so any lower value is also treated as no
			// more text.
			if(streamReader.Peek() <= -1)
			{
				return false;
			}
			return true;
		}

		// Positions the cursor at the beginning of the stream. Returns the next line.
		public string ReadFirstTextLine()
		{
			if(streamReader == null)
			{
				throw new Exception("StreamReader is not initialized.");
			}

			// The StreamReader keeps its internal buffer after a base-stream seek, so that buffer
			// is discarded to make the line come from offset 0.
			streamReader.BaseStream.Seek(0, SeekOrigin.Begin);
			streamReader.DiscardBufferedData();

			return streamReader.ReadLine();
		}

		// Reads the next line
		public string ReadTextLine()
		{
			if(streamReader == null)
			{
				throw new Exception("StreamReader is not initialized.");
			}

			return streamReader.ReadLine();
		}

		// Moves the cursor at the end. Returns the current BaseStream. Seek.
		public long GetTextLength()
		{
			if(streamReader == null)
			{
				throw new Exception("StreamReader is not initialized.");
			}

			// This returns the length, but it also leaves the stream positioned at the end.
			return streamReader.BaseStream.Seek(0, SeekOrigin.End);
		}

		// Gets to the end of the stream. Writes a line to the StreamWriter. 
		public void AppendNewLine()
		{
			if(streamWriter == null)
			{
				throw new Exception("StreamWriter is not initialized.");
			}
			
			// Seeking first makes every appended line land after existing content, wherever the
			// readers last left the position.
			streamWriter.BaseStream.Seek(0, SeekOrigin.End);
			
			streamWriter.WriteLine();

			// Flushing right away keeps the bytes on disk in step with the shared position used by
			// the readers.
			streamWriter.Flush();
		}

		// Gets to the end of the stream. Writes a line to the StreamWriter
		public void AppendTextLine(string theString)
		{
			if(streamWriter == null)
			{
				throw new Exception("StreamWriter is not initialized.");
			}
			
			streamWriter.BaseStream.Seek(0, SeekOrigin.End);
			
			streamWriter.WriteLine(theString);

			streamWriter.Flush();
		}

		/// <summary>
		/// Opens a new stream reader.
		/// </summary>
		public void CreateStreamReader()
		{
			// This replaces any existing reader without closing it, and the FileStream must
			// already be open.
			streamReader = new StreamReader(fileStream);
		}
		
		/// <summary>
		/// Opens a new binary reader.
		/// </summary>
		public void CreateBinaryReader()
		{
			binaryReader = new BinaryReader(fileStream);
		}

		/// <summary>
		/// Opens a stream writer.
		/// </summary>
		public void CreateStreamWriter()
		{
			streamWriter = new StreamWriter(fileStream);
		}
		
		public void CreateBinaryWriter()
		{
			binaryWriter = new BinaryWriter(fileStream);
		}

		public void CloseStreamReader()
		{
			if(streamReader != null)
			{
				// Closing a wrapper also closes the shared FileStream, so after this the other
				// wrappers cannot use the file.
				streamReader.Close();
				streamReader = null;
			}
		}
		
		public void CloseBinaryReader()
		{
			if(binaryReader != null)
			{
				binaryReader.Close();
				binaryReader = null;
			}
		}
		
		public void CloseStreamWriter()
		{
			if(streamWriter != null)
			{
				streamWriter.Close();
				streamWriter = null;
			}
		}
		
		public void CloseBinaryWriter()
		{
			if(binaryWriter != null)
			{
				binaryWriter.Close();
				binaryWriter = null;
			}
		}

		// Dispose
		public void Close()
		{
			CloseStreamWriter();
			CloseBinaryWriter();
			CloseStreamReader();
			CloseBinaryReader();

			if(fileStream != null)
			{
				fileStream.Close();
				fileStream = null;
			}
		}
	}
}
