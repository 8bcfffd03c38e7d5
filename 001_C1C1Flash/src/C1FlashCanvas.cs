using System;
using System.Drawing;
using System.Drawing.Design;
using System.ComponentModel;
using System.Reflection;
using System.IO;
using C1.Win;
using C1.Util.Localization;
using C1.C1Flash.Design;

namespace C1.C1Flash
{
	/// <summary>
	/// Represents a flash canvas.
	/// </summary>
	[LicenseProvider(typeof(ProviderInfo))]
	[ToolboxItem(true)]
	[Designer(typeof(C1FlashDesigner))]
	[ToolboxBitmap(typeof(C1FlashCanvas))]
	public class C1FlashCanvas : C1.C1Flash.FPage, ILicensedComponent, IWebFlashSink
	{
		/// <summary>
		/// Gets the current Assembly using C1.C1Flash.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public virtual System.Reflection.Assembly GetCallingAssembly()
		{
			return callingAssembly;
		}
		
		/// <summary>
		/// Initializes a new instance of C1FlashCanvas.
		/// </summary>
		public C1FlashCanvas() : this(550, 400)
		{
		}

		private int width = 550;
		private int height = 400;
		private System.Reflection.Assembly callingAssembly = System.Reflection.Assembly.GetCallingAssembly();
		
		/// <summary>
		/// Initializes a new instance of C1FlashCanvas with the specified width and height.
		/// </summary>
		public C1FlashCanvas(int width, int height)
		{
			// Validation runs before the range check, so a failed check stops construction before
			// any movie is created.
			C1.Win.ProviderInfo.Validate(typeof(C1FlashCanvas), this);
			if (width <= 0 || width > 2880 || height <= 0 || height > 2880)
			{
				throw new ArgumentOutOfRangeException(Localizer.GetString("Please use value between 1 and 2880 for Width and Height."));
			}
			this.width = width;
			this.height = height;
			// The movie size is kept in twips, 20 per pixel, so the default 550 x 400 canvas gives
			// an 11000 x 8000 movie and the 2880 pixel limit maps to the movie's 57600 limit.
			movie = new C1FlashMovie(width * Constants.TWIPS, height * Constants.TWIPS, true);
			pageIndex = 0;
		}
		
		/// <summary>
		/// Is used internally.
		/// </summary>
		public override int GetHashCode()
		{
			// The hash follows the movie content, so two canvases with equal tags hash alike.
			return movie.GetHashCode();
		}
		
		/// <summary>
		/// Gets or sets the width of the canvas.
		/// </summary>
		[LocalizedCategory("Size")]
		[DefaultValue(550)]
		[LocalizedDescription("Gets or sets the width of the canvas.")]
		public int Width
		{
			get
			{
				return this.width;
			}
			set
			{
				if (value <= 0 || value > 2880)
				{
					throw new ArgumentOutOfRangeException(Localizer.GetString("Please use value between 1 and 2880 for Width and Height."));
				}
				// Only the pixel field changes here; the movie size is synced from it when
				// rendering.
				this.width = value;
			}
		}

		/// <summary>
		/// Gets or sets the height of the canvas.
		/// </summary>
		[LocalizedCategory("Size")]
		[DefaultValue(400)]
		[LocalizedDescription("Gets or sets the height of the canvas.")]
		public int Height
		{
			get
			{
				return this.height;
			}
			set
			{
				if (value <= 0 || value > 2880)
				{
					throw new ArgumentOutOfRangeException(Localizer.GetString("Please use value between 1 and 2880 for Width and Height."));
				}
				this.height = value;
			}
		}

		/// <summary>
		/// Clears all the content of the canvas.
		/// </summary>
		[LocalizedDescription("Clears all the content of the canvas.")]
		public void Clear(System.Drawing.Color color)
		{
			// Objects are cleared first, then the movie background is set; Transparent makes the
			// movie setter throw after the objects are already gone.
			ClearObjects();
			movie.BackgroundColor = color;
		}

		/// <summary>
		/// Renders the flash content to a SWF file.
		/// </summary>
		[LocalizedDescription("Renders the flash content to a SWF file.")]
		public void RenderToFile(string fileName)
		{
			// The pixel size is pushed to the movie on every render, because Width and Height
			// setters do not touch the movie.
			movie.Width = width * Constants.TWIPS;
			movie.Height = height * Constants.TWIPS;
			movie.RenderToFile(fileName);
		}

		/// <summary>
		/// Renders the flash content to a memory stream.
		/// </summary>
		[LocalizedDescription("Renders the flash content to a memory stream.")]
		public void RenderToStream(MemoryStream memStream)
		{
			movie.Width = width * Constants.TWIPS;
			movie.Height = height * Constants.TWIPS;
			movie.RenderToStream(memStream);
		}
	}
}
