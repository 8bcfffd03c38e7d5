using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using C1.Win;
using C1.C1Flash.Base;
using C1.Util.Localization;
using C1.C1Flash.Design;

namespace C1.C1Flash
{
	/// <summary>
	/// Represents a flash movie.
	/// </summary>
	[LicenseProvider(typeof(ProviderInfo))]
	[ToolboxItem(true)]
	[Designer(typeof(C1FlashDesigner))]
	[ToolboxBitmap(typeof(C1FlashMovie))]
	public class C1FlashMovie : Component, ILicensedComponent, IWebFlashSink
	{
		internal FrameList frames = new FrameList();
		private int frameCount = 0;
		private float fps = 12.0f;
		private int width = 11000;
		private int height = 8000;
		private Color backgroundColor = Color.Empty;
		internal Hashtable attachedData = new Hashtable();
		internal int cleanCount = 0;

		private System.Reflection.Assembly m_callingAssembly = System.Reflection.Assembly.GetCallingAssembly();

		internal C1FlashMovie(bool internalUse)
		{
			// The character id counter is shared and not reset here, so a movie still being built
			// keeps ids that no later movie hands out again.
		}

		internal C1FlashMovie(int width, int height, bool internalUse)
		{
			// This internal constructor skips the license validation that the public constructors
			// run.
			if (width <= 0 || width > 2880 * Constants.TWIPS || height <= 0 || height > 2880 * Constants.TWIPS)
			{
				throw new ArgumentOutOfRangeException(Localizer.GetString("Please use value between 1 and 57600 for Width and Height."));
			}
			this.width = width;
			this.height = height;
		}

		/// <summary>
		/// Initialize a new instance of C1FlashMovie object.
		/// </summary>
		[LocalizedDescription("Initialize a new instance of C1FlashMovie object.")]
		public C1FlashMovie()
		{
			C1.Win.ProviderInfo.Validate(typeof(C1FlashMovie), this);
		}

		/// <summary>
		/// Initialize a new instance of C1FlashMovie object with the specified width and height.
		/// </summary>
		[LocalizedDescription("Initialize a new instance of C1FlashMovie object with the specified width and height.")]
		public C1FlashMovie(int width, int height)
			: this()
		{
			if (width <= 0 || width > 2880 * Constants.TWIPS || height <= 0 || height > 2880 * Constants.TWIPS)
			{
				throw new ArgumentOutOfRangeException(Localizer.GetString("Please use value between 1 and 57600 for Width and Height."));
			}
			this.width = width;
			this.height = height;
		}

		/// <summary>
		/// Initialize a new instance of C1FlashMovie object with the specified width, height and frame rate.
		/// </summary>
		[LocalizedDescription("Initialize a new instance of C1FlashMovie object with the specified width, height and frame rate.")]
		public C1FlashMovie(int width, int height, float frameRate)
			: this(width, height)
		{
			// The constructor rejects zero and below, while the FrameRate setter rejects values
			// under 0.01, so the accepted lower bounds differ slightly.
			if (frameRate <= 0.0f || frameRate > 120.0f)
			{
				throw new ArgumentOutOfRangeException();
			}
			fps = frameRate;
		}

		/// <summary>
		/// Gets the current Assembly using C1.C1Flash.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public virtual System.Reflection.Assembly GetCallingAssembly()
		{
			return m_callingAssembly;
		}

		/// <summary>
		/// Is used internally.
		/// </summary>
		public override int GetHashCode()
		{
			// The sum may overflow and wrap; only frames below frameCount are counted, not the
			// spare ones allocated ahead.
			int code = 0;
			for (int i = 0; i < frameCount; i++)
			{
				FFrame frame = frames[i];
				ShapeCollection flist = frame.GetTags();
				foreach (FlashTag item in flist)
					code += item.GetHashCode();
			}
			return code;
		}
		
		/// <summary>
		/// Gets or sets the frame rate of the movie.
		/// </summary>
		[DefaultValue(12.0f)]
		[LocalizedDescription("Gets or sets the frame rate of the movie.")]
		public float FrameRate
		{
			get
			{
				return fps;
			}
			set
			{
				if (value < 0.01f || value > 120.0f)
				{
					throw new ArgumentOutOfRangeException();
				}
				fps = value;
			}
		}

		/// <summary>
		/// Gets or sets the width of the movie.
		/// </summary>
		[LocalizedCategory("Size")]
		[DefaultValue(11000)]
		[LocalizedDescription("Gets or sets the width of the movie.")]
		public int Width
		{
			get
			{
				return this.width;
			}
			set
			{
				if (value <= 0 || value > 2880 * Constants.TWIPS)
				{
					throw new ArgumentOutOfRangeException(Localizer.GetString("Please use value between 1 and 57600 for Width and Height."));
				}
				this.width = value;
			}
		}

		/// <summary>
		/// Gets or sets the height of the movie.
		/// </summary>
		[LocalizedCategory("Size")]
		[DefaultValue(8000)]
		[LocalizedDescription("Gets or sets the height of the movie.")]
		public int Height
		{
			get
			{
				return this.height;
			}
			set
			{
				if (value <= 0 || value > 2880 * Constants.TWIPS)
				{
					throw new ArgumentOutOfRangeException(Localizer.GetString("Please use value between 1 and 57600 for Width and Height."));
				}
				this.height = value;
			}
		}

		/// <summary>
		/// Gets or sets the back ground color.
		/// </summary>
		[DefaultValue(typeof(Color), "Empty")]
		[LocalizedCategory("Appearance")]
		[LocalizedDescription("Gets or sets the back ground color.")]
		public Color BackgroundColor
		{
			get
			{
				return this.backgroundColor;
			}
			set
			{
				if (value == Color.Transparent)
				{
					throw new System.ArgumentException(Localizer.GetString("Transparent back ground color is not supported."));
				}
				this.backgroundColor = value;
			}
		}

		/// <summary>
		/// Gets a frame object from the index.
		/// </summary>
		/// <param name="index">
		/// The index of the frame.
		/// </param>
		/// <returns>
		/// An object of type FFrame.
		/// </returns>
		[LocalizedDescription("Gets a frame object from the index.")]
		public FFrame Frames(int index)
		{
			// Reading any index marks every frame up to it as used, so touching frame 9 makes a 10
			// frame movie even if frames 0 to 8 stay empty.
			if (index + 1 > this.frameCount)
			{
				frameCount = index + 1;
			}
			int count = frames.Count;
			if (index >= count)
			{
				// The list grows past the requested index by 7 spare frames; for 0 frames and
				// index 2 it adds 10, leaving frames 0 to 9. A negative index is not guarded and
				// fails in the list lookup.
				int increaseCount = index - count + 8;
				for (int i = 0; i < increaseCount; i++)
				{
					frames.Add(new FFrame(this));
				}
			}
			return frames[index];
        }

		/// <summary>
		/// Gets a frame object from the index.
		/// </summary>
		[LocalizedDescription("Gets a frame object from the index.")]
		public FFrame this[int index]
		{
			get
			{
				if (index + 1 > this.frameCount)
				{
					frameCount = index + 1;
				}
				int count = frames.Count;
				if (index >= count)
				{
					int increaseCount = index - count + 8;
					for (int i = 0; i < increaseCount; i++)
					{
						frames.Add(new FFrame(this));
					}
				}
				return frames[index];
			}
		}

		/// <summary>
		/// Cleans the movie.
		/// </summary>
		[LocalizedDescription("Cleans the movie.")]
		public void Clean()
		{
			// A new list replaces the old one, so frames handed out earlier no longer belong to
			// the movie's output.
			frames = new FrameList();
			frameCount = 0;
			// The counter only increases, letting other code tell that a clean happened.
			cleanCount++;
		}

		private MovieWriter SharedRender()
		{
			MovieWriter flashSWF = new MovieWriter();
			FFrame frame;
			ShapeCollection flist;
			// White and Empty add no background tag, so they render the same way.
			if (!backgroundColor.IsEmpty &&
				!backgroundColor.Equals(Color.White))
			{
				SetBackgroundColorTag bk = new SetBackgroundColorTag(new SwfColor(backgroundColor, false));
				flashSWF.AddTag(bk);
			}
			for (int i = 0; i < frameCount; i++)
			{
				frame = frames[i];
				flist = frame.GetTags();
				foreach (FlashTag item in flist)
				{
					PositionedTag pl2 = item as PositionedTag;
					if (pl2 != null)
					{
						// Positioned tags are renamed from their frame right before writing, so
						// the names reflect the frame state at render time.
						pl2.SetCharacterName(frame.frameCount);
					}
					flashSWF.AddTag(item);
				}
				// Each used frame ends with a show frame tag, empty frames included, so the frame
				// count in the output matches frameCount.
				flashSWF.AddTag(new ShowFrameTag());
			}
			return flashSWF;
		}

		/// <summary>
		/// Renders the flash content to a SWF file.
		/// </summary>
		[LocalizedDescription("Renders the flash content to a SWF file.")]
		public void RenderToFile(string fileName)
		{
			MovieWriter flashSWF = SharedRender();
			// Width and height are passed in twips and the frame rate as stored; every render
			// rebuilds the tag list from the frames.
			flashSWF.SaveToFile(fileName, width, height, fps);
		}

		/// <summary>
		/// Renders the flash content to a memory stream.
		/// </summary>
		[LocalizedDescription("Renders the flash content to a memory stream.")]
		public void RenderToStream(MemoryStream memStream)
		{
			MovieWriter flashSWF = SharedRender();
			flashSWF.SaveToMemory(memStream, width, height, fps);
		}

	}
}
