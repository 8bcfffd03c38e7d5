/*
 * Builds a slide show as a Flash (SWF) movie: each added page is a frame of an owned C1FlashMovie,
 * and a render adds navigation buttons, stop actions, header, footer and page-number texts to
 * those frames. Entity, StaticText and PageNumber hold the position, size, text and style of each
 * overlay in pixels, while the movie works in twips (20 per pixel). Button faces come from
 * embedded image resources, from a twelve-slot custom image array, or are drawn from an Entity's
 * text when the image index is 0. Each render counts every frame's tags, adds the overlays, writes
 * the movie, then removes the added tags, so rendering again does not duplicate them.
 */
using System;
using System.ComponentModel;
using System.Collections;
using System.IO;
using System.Reflection;
using System.Resources;

using System.Drawing;
using System.Drawing.Design;
using System.Drawing.Imaging;
using System.Windows.Forms;

using C1.C1Flash.Base;
using C1.Win;
using C1.Util.Localization;

#region Structures
namespace C1.C1Flash
{
	[
	Serializable,
	TypeConverterAttribute(typeof(SlideDesigner.GenericTypeConverter))
	]
	public partial class Entity
	{
        /// <summary>
        /// Backing fields for the properties below; location and size are in pixels, and a null
        /// font or Color.Empty fore color means the getters fall back to the control defaults.
        /// </summary>
        internal Point location;
        internal Size size;
        internal bool visible = true;
        internal string text = null;
        internal Font font = null;
        internal Color foreColor = Color.Empty;
        internal ContentAlignment textAlign = ContentAlignment.MiddleCenter;

        /// <summary>
        /// Chains to the location/size constructor first, so text is set after position and size
        /// are stored.
        /// </summary>
        public Entity(string text, Point location, Size size) : this(location, size)
        {
            this.text = text;
        }

        [DefaultValue(true)]
        public virtual bool Visible
        {
            get
            {
                return visible;
            }
            set
            {
                this.visible = value;
            }
        }

        public virtual Point Location
        {
            get
            {
                return location;
            }
            set
            {
                this.location = value;
            }
        }

        public virtual Size Size
        {
            get
            {
                return size;
            }
            set
            {
                // Both dimensions must be 1 to 2880 pixels; 2880 pixels times 20 twips is 57600
                // twips, the same bound the slide's own Width and Height enforce.
                if (value.Width <= 0 || value.Width > 2880 || value.Height <= 0 || value.Height > 2880)
                {
                    throw new ArgumentOutOfRangeException(Localizer.GetString(("Please use value between 1 and 2880 for Width and Height.")));
                }
                this.size = value;
            }
        }

        [DefaultValue(null)]
        public virtual string Text
        {
            get
            {
                return text;
            }
            set
            {
                this.text = value;
            }
        }

        [DefaultValue(null)]
        public virtual Font Font
        {
            get
            {
                // A null font is never returned: callers such as RenderEntityButton and
                // CreatePageHeader always get a usable Font.
                if (font == null)
                {
                    return Control.DefaultFont;
                }
                return font;
            }
            set
            {
                this.font = value;
            }
        }

        [DefaultValue(typeof(Color), "ControlText")]
        public virtual Color ForeColor
        {
            get
            {
                // Color.Empty is the "unset" marker, so a caller cannot store Color.Empty itself;
                // reading it back yields Control.DefaultForeColor.
                if (foreColor == Color.Empty)
                {
                    return Control.DefaultForeColor;
                }
                return foreColor;
            }
            set
            {
                this.foreColor = value;
            }
        }

        [DefaultValue(ContentAlignment.MiddleCenter)]
        public virtual ContentAlignment TextAlign
        {
            get
            {
                return textAlign;
            }
            set
            {
                this.textAlign = value;
            }
        }
	}

	/// <summary>
	/// A plain text overlay; the slide uses it for the page header and footer, which
	/// CreatePageHeader and CreatePageFooter turn into FEditText objects.
	/// </summary>
	[
	Serializable,
	TypeConverterAttribute(typeof(SlideDesigner.GenericTypeConverter))
	]
	public class StaticText : Entity
    {
        public StaticText(string text) : base(text)
        {
        }

        public StaticText(string text, Point location, Size size) : base(text, location, size) 
        {
        }
	}

	[
	Serializable,
	TypeConverterAttribute(typeof(SlideDesigner.GenericTypeConverter))
	]
	public class PageNumber : StaticText
    {
        /// <summary>
        /// The text is a composite format string: CreatePageNumber formats it with {0} as the
        /// one-based page number and {1} as the page count, so "Page {0}" on the third page reads
        /// "Page 3".
        /// </summary>
        public PageNumber() : base("Page {0}")
        {
        }

        public PageNumber(Point location, Size size) : base("Page {0}", location, size)
        {
        }
	}
}
#endregion

#region Con
namespace C1.C1Flash
{
    /// <summary>
    /// Shared units for the Flash layer: twips per pixel and 16.16 fixed-point values, where the
    /// high 16 bits are the integer part and the low 16 bits the fraction.
    /// </summary>
    public class Constants
    {
        /// <summary>
        /// Scale between one twip and one pixel
        /// </summary>
        public const int TWIPS = 20;  // 20 twips = 1 pixel

        /// <summary>
        /// 16.16 fixed for 1
        /// </summary>
        public const int FIXED_1    = 0x00010000;
        /// <summary>
        /// 16.16 fixed for 2
        /// </summary>
        public const int FIXED_2    = 0x00020000;
        /// <summary>
        /// 16.16 fixed for 1/2
        /// </summary>
        public const int FIXED_HALF = 0x00008000;

        /// <summary>
        /// A very big number, like infinity
        /// </summary>
        public const int INFINITY   = Int32.MaxValue;

        /// <summary>
        /// 16.16 fixed for Sqrt(2)
        /// </summary>
        public const int FIXED_SQR2 = 0x00016A0A;

        /// <summary>
        /// Convert fixed point number to float 
        /// </summary>
        /// <param name="num">Fixed point number to convert</param>
        public static float FixedToFloat(int num)
        {
            // Divides by 65536; for example 0x00018000 (98304) becomes 1.5 and FIXED_HALF becomes
            // 0.5.
            return (float)num / Constants.FIXED_1;
        }

        /// <summary>
        /// Convert float to fixed point number 
        /// </summary>
        /// <param name="num">Float point number to convert</param>
        public static int FloatToFixed(float num)
        {
            // The cast truncates toward zero, so 1.99999 becomes 0x0001FFFF rather than rounding
            // up, and very small fractions below 1/65536 become 0.
            return (int)(num * Constants.FIXED_1);
        }
    }
}
#endregion

#region C1FlashSlide
namespace C1.C1Flash
{
	/// <summary>
	/// Represent the slide of images.
	/// </summary>
	[
	LicenseProvider(typeof(ProviderInfo)),
	ToolboxItem(true), 
	ToolboxBitmap(typeof(C1FlashSlide)),
	Designer(typeof(Design.C1FlashSlideDesigner)),
	]
	public class C1FlashSlide : Component, ILicensedComponent, IWebFlashSink, IDisposable
    {
        /// <summary>
        /// One FPage per added page, in order; list position i matches frame i of _movie, which
        /// CountPageTags and RemoveRenderTags rely on.
        /// </summary>
        private ArrayList    _pages       = new ArrayList();
        /// <summary>
        /// Milliseconds each page stays up; RenderToFile turns it into the movie frame rate.
        /// </summary>
        private int          _interval    = 3000;
        private SlideMode    _slideMode   = SlideMode.Manual;
        private int          _imageIndex  = 0;
        /// <summary>
        /// Slide size in pixels; it is only copied into the movie (in twips) when a render runs.
        /// </summary>
        private int          _width       = 550; 
        private int          _height      = 400;
        /// <summary>
        /// The movie owns the frames that AddPage creates and that the render methods write out.
        /// </summary>
        private C1FlashMovie _movie;

        /// <summary>
        /// Layout and text settings for the four navigation buttons and three texts; these are
        /// descriptions only, and the Create* methods build the Flash objects from them at render
        /// time.
        /// </summary>
        private Entity       _firstButton = null;
        private Entity       _prevButton  = null;
        private Entity       _nextButton  = null;
        private Entity       _lastButton  = null;
        private StaticText   _pageHeader  = null;
        private StaticText   _pageFooter  = null;
        private PageNumber   _pageNumber  = null;

        /// <summary>
        /// Flash buttons built by CreateObjects on each Manual-mode render and shared by every
        /// page, so all pages reference the same four button objects.
        /// </summary>
        private FButton      _firstNavButton;
        private FButton      _prevNavButton;
        private FButton      _nextNavButton;
        private FButton      _lastNavButton;

        // variables for saving custom button images
        private Image[] _customButtonImages = new Image[3*4];
        /// <summary>
        /// Recorded once when the instance is constructed and returned unchanged by
        /// GetCallingAssembly.
        /// </summary>
        private Assembly _myAssem = Assembly.GetCallingAssembly();

		[
		EditorBrowsableAttribute(EditorBrowsableState.Never)
		]
        public virtual Assembly GetCallingAssembly()
        {
            return this._myAssem;
        }
        
        /// <summary>
        /// Initialize a new instance of C1FlashSlide object.
        /// </summary>
        [
		LocalizedDescription("Initialize a new instance of C1FlashSlide object."),
		]
        public C1FlashSlide() : this(550, 400)
        {
        }
		 
        /// <summary>
        /// Initialize a new instance of C1FlashSlide object.
        /// </summary>
        [
		LocalizedDescription("Initialize a new instance of C1FlashSlide object."),
		]
        public C1FlashSlide(int width, int height) 
        {
            // Validation runs before the size check, so it happens even when the arguments are
            // then rejected.
            C1.Win.ProviderInfo.Validate(typeof(C1FlashCanvas), this);
            // Same 1 to 2880 pixel range as Entity.Size and the Width and Height setters.
            if (width <= 0 || width > 2880 || height <= 0 || height > 2880)
            {
                throw new ArgumentOutOfRangeException(Localizer.GetString(("Please use value between 1 and 2880 for Width and Height.")));
            }
            this._width = width;
            this._height = height;
            // The movie is sized in twips: the default 550 by 400 pixels becomes 11000 by 8000
            // twips.
            this._movie = new C1FlashMovie(width * Constants.TWIPS, height * Constants.TWIPS, true);


            Size size3 = this.GetSize();
            // The four default buttons share the size of built-in image set 1 and sit in a row
            // with 10 pixels between them, starting five slots from the right edge and 10 pixels
            // above the bottom; with a hypothetical 40 by 20 image on a 550 by 400 slide, the x
            // positions are 300, 350, 400 and 450 at y 370.
            Point point3 = new Point(this._width      - (size3.Width + 10) * 5, 
                                     this._height - size3.Height - 10);
            this._firstButton = new Entity(point3, size3);

            point3.Offset(size3.Width + 10, 0);
            this._prevButton = new Entity(point3, size3);

            point3.Offset(size3.Width + 10, 0);
            this._nextButton = new Entity(point3, size3);

            point3.Offset(size3.Width + 10, 0);
            this._lastButton = new Entity(point3, size3);
        }

        /// <summary>
        /// Releases the custom button images.
        /// </summary>
        void IDisposable.Dispose()
        {
            // Disposes every non-null image in the custom array, including images a caller
            // assigned through CustomButtonImages, so the slide owns them once assigned.
            if (this._customButtonImages != null)
            {
                for (int i = 0; i < this._customButtonImages.Length; i++)
                {
                    Image image = this._customButtonImages[i];
                    if (image != null)
                    {
                        image.Dispose();
                    }
                }
            }
        }

        /// <summary>
        /// This member overrides GetHashCode.
        /// </summary>
        public override int GetHashCode()
        {
            // Delegates to the owned movie, so two slides compare by the movie instance each one
            // created in its constructor.
            return this._movie.GetHashCode();
        }
        #region ** method

        /// <summary>
        /// Cleans all the slide pages.
        /// </summary>
        [
		LocalizedDescription("Cleans all the slide pages.")
        ]
        public void Clean()
        {
            // Clears both the movie's content and the page list; pages added afterwards get
            // indices starting again at 0.
            if (this._movie != null)
            {
                this._movie.Clean();
            }
            this._pages.Clear();
        } //End of Clean

        /// <summary>
        /// Paints a standard 3D button face for the given state, then draws the text inside a
        /// rectangle shrunk by 2 pixels on every side so it stays clear of the border.
        /// </summary>
        internal void DrawButtonText(Graphics g, Rectangle r, string text, Font font, Color foreColor, ContentAlignment compAlign, ButtonState state)
        {
            ControlPaint.DrawButton(g, r, state);

            // for the inner string
            r.Inflate(-2, -2);

            StringAlignment align     = StringAlignment.Center;
            StringAlignment lineAlign = StringAlignment.Center;

            // Splits the nine-way ContentAlignment into horizontal Alignment and vertical
            // LineAlignment; for example BottomRight becomes Far and Far, and any value not listed
            // keeps Center and Center.
            switch (compAlign)
            {
                case ContentAlignment.TopLeft:      
                    align = StringAlignment.Near; 
                    lineAlign = StringAlignment.Near; 
                    break;

                case ContentAlignment.TopCenter:    
                    align = StringAlignment.Center; 
                    lineAlign = StringAlignment.Near; 
                    break;

                case ContentAlignment.TopRight:     
                    align = StringAlignment.Far; 
                    lineAlign = StringAlignment.Near; 
                    break;

                case ContentAlignment.MiddleLeft:   
                    align = StringAlignment.Near; 
                    lineAlign = StringAlignment.Center; 
                    break;

                case ContentAlignment.MiddleCenter: 
                    align = StringAlignment.Center; 
                    lineAlign = StringAlignment.Center; 
                    break;

                case ContentAlignment.MiddleRight:  
                    align = StringAlignment.Far; 
                    lineAlign = StringAlignment.Center; 
                    break;

                case ContentAlignment.BottomLeft:
                    align = StringAlignment.Near; 
                    lineAlign = StringAlignment.Far; 
                    break;

                case ContentAlignment.BottomCenter: 
                    align = StringAlignment.Center; 
                    lineAlign = StringAlignment.Far; 
                    break;

                case ContentAlignment.BottomRight:  
                    align = StringAlignment.Far; 
                    lineAlign = StringAlignment.Far; 
                    break;
            }

            // A copy of the generic default format is made so that setting alignment does not
            // change the shared StringFormat.GenericDefault instance.
            StringFormat locFormat = new StringFormat(StringFormat.GenericDefault);
            locFormat.Alignment = align;
            locFormat.LineAlignment = lineAlign;
                    
            // The brush is created per call and disposed right after drawing.
            SolidBrush brush = new SolidBrush(foreColor);
            g.DrawString(text, font, (Brush)brush, (RectangleF)r, locFormat);
            brush.Dispose();
        }

        /// <summary>
        /// Used when ImageIndex is 0: picks the Entity for the button type and draws its text onto
        /// a bitmap of the Entity's size instead of loading an image resource.
        /// </summary>
        internal Image RenderEntityButton(ButtonType buttonType, ButtonState state)
        {
            Size   size  = Size.Empty;
            string text  = "";
            Font   font  = null;
            Color  color = Color.Empty;
            ContentAlignment align = ContentAlignment.MiddleCenter;

            Entity locButton = null;
            switch (buttonType)
            {
                case ButtonType.First:
                    locButton = this._firstButton;
                    break;

                case ButtonType.Back:
                    locButton = this._prevButton;
                    break;

                case ButtonType.Next:
                    locButton = this._nextButton;
                    break;

                case ButtonType.Last:
                    locButton = this._lastButton;
                    break;
            }

            size  = locButton.Size;
            text  = locButton.Text;
            font  = locButton.Font;
            color = locButton.ForeColor;
            align = locButton.TextAlign;

            // Without custom text the button shows its type name in upper case, for example "NEXT"
            // for ButtonType.Next.
            if (text == null)
            {
                text = buttonType.ToString().ToUpper();
            }
            return this.RenderButtonBitmap(size, text, font, color, align, state);
        }

        /// <summary>
        /// Returns a new bitmap that the caller owns and must dispose; GenerateButtonFrame disposes
        /// each one after wrapping it in an FImage.
        /// </summary>
        internal Image RenderButtonBitmap(Size size, string text, Font font, Color color, ContentAlignment align, ButtonState state)
        {
            Rectangle locRect = new Rectangle(0, 0, size.Width, size.Height);

            // 24-bit RGB has no alpha channel, so the whole rectangle is opaque and the painted
            // button face fills it.
            Bitmap locBitmap = new Bitmap(size.Width, size.Height, PixelFormat.Format24bppRgb);
            Graphics g = Graphics.FromImage(locBitmap);
            DrawButtonText(g, locRect, text, font, color, align, state);
            g.Dispose();

            return locBitmap;
        }

        /// <summary>
        /// Index 0 or below returns null, because index 0 means text-drawn buttons from
        /// RenderEntityButton; an index at ImageStateCount or above uses the custom array, but only
        /// when HasAllCustomImages is true.
        /// </summary>
        internal Image LoadButtonImage(int index, ButtonType buttonType, ButtonState state)
        {
            if (index <= 0)
            {
                return null;
            }

            bool useCusBtn = false;
            if (this.HasAllCustomImages && index >= ImageStateCount)
            {
                useCusBtn = true;
            }

            // Builds the file suffix from the lower-cased type name and state: Pushed gives
            // ".down", Flat gives ".over", and every other state ".up"; for example
            // ButtonType.Next with Pushed gives ".next.down".
            string locText = "." + buttonType.ToString().ToLower();

            switch (state)
            {
                case ButtonState.Pushed:
                    locText += ".down";
                    break;

                case ButtonState.Flat:
                    locText += ".over";
                    break;

                default:
                    locText += ".up";
                    break;
            }

            Assembly myAssem = Assembly.GetExecutingAssembly();
            // Resource names follow "<assembly name>.ButtonImages._<index><suffix>", so set 2 for
            // a pushed Next button is looked up as "<assembly name>.ButtonImages._2.next.down"
            // plus an extension.
            string resName = this.GetAssemblyName() + ".ButtonImages._" + index.ToString() + locText;
            Bitmap locImage = null;
            
            if (useCusBtn)
            {
                locImage = this.GetCustomButton(buttonType, state);
            }
            else
            {
                // The JPEG resource is tried first; if loading it throws, the BMP variant is
                // loaded and pure red in it is made transparent.
                try
                {
                    locImage = new Bitmap(myAssem.GetManifestResourceStream(resName + ".jpg"));
                }
                catch (Exception)
                {
                    locImage = new Bitmap(myAssem.GetManifestResourceStream(resName + ".bmp"));
                    locImage.MakeTransparent(Color.Red);
                }
            }

            return locImage;
        }

        /// <summary>
        /// The default button size is taken from the normal Back image of built-in set 1, and that
        /// image is disposed once its size is read.
        /// </summary>
        private Size GetSize()
        {
            Image image = this.LoadButtonImage(1, ButtonType.Back, ButtonState.Normal); 
            Size result = new Size(image.Width, image.Height);
            image.Dispose();
            return result;
        }
		#endregion

        #region ** Properties
        /// <summary>
        /// Gets or sets the buttion image index, this property is used for persisting and not visible for user.
        /// </summary>
		[
		Browsable(false),
		EditorBrowsableAttribute(EditorBrowsableState.Never),
		LocalizedDescription("Gets or sets the buttion image index, this property is used for persisting and not visible for user.")
		]
        public int ImageIndex
        {
            get 
            {
                // Reading resets an index that points at the custom set (4) to 0 when any of the
                // four required custom images is missing, so callers never get an index that
                // LoadButtonImage cannot serve.
                if (this._imageIndex >= ImageStateCount && !this.HasAllCustomImages)
                {
                    this._imageIndex = 0;
                }
                return this._imageIndex;
            }
            set 
            {
                // Accepts 0 through 4: 0 draws buttons from text, 1 to 3 select built-in image
                // sets, and 4 equals ImageStateCount and selects the custom images.
                if (value < 0 || value > ImageStateCount)
                {
                    throw new ArgumentOutOfRangeException(Localizer.GetString("The index value must be between 0 and 3."));
                }
                this._imageIndex = value; 
            }
        }

        /// <summary>
        /// Four doubles as the number of image choices and as the threshold ImageIndex must reach
        /// to use the custom images.
        /// </summary>
        internal int ImageStateCount
        {
            get { return 4; }
        }

        internal bool HasAllCustomImages
        {
            get
            {
                bool flag = false;
                // Slots 0, 3, 6 and 9 are the normal images of the First, Back, Next and Last
                // buttons; only those four are required, since GetCustomButton falls back to the
                // normal slot when a state image is missing.
                if (CustomButtonImages != null
                    && CustomButtonImages.Length == 12
                    && CustomButtonImages[0] != null
                    && CustomButtonImages[3] != null
                    && CustomButtonImages[6] != null
                    && CustomButtonImages[9] != null)
                {
                    flag = true;
                }
                return flag;
            }
        }

        /// <summary>
        /// Gets or sets the images for customized buttons.
        /// </summary>
		[
		LocalizedDescription("Gets or sets the images for customized buttons."),
		Browsable(false),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Content),
		]
        public Image[] CustomButtonImages
        {
            get
            {
                return this._customButtonImages;
            }
            set
            {
                // The array must have exactly 12 slots, three states for each of four buttons; a
                // null array or any other length throws and keeps the previous array.
                if (value == null)
                {
                    throw new ArgumentNullException(); 
                }
                if (value.Length != 12)
                {
                    throw new ArgumentException("12 Custom Images needed!");
                }
                this._customButtonImages = value;
            }
        }

        /// <summary>
        /// Gets or sets the layout information for the navigation button.
        /// </summary>
		[
		LocalizedDescription("Gets or sets the layout information for the navigation button."),
		Browsable(false),
		EditorBrowsableAttribute(EditorBrowsableState.Never),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Content),
		]
        public Entity FirstButton
        {
            get
            {
                return this._firstButton;
            }
            set
            {
                // The layout entities are never null, because the render methods read their
                // Visible, Location and Size without checks.
                if (value == null)
                {
                    throw new ArgumentNullException(); 
                }
                this._firstButton = value;
            }
        }

        /// <summary>
        /// Gets or sets the layout information for the navigation button.
        /// </summary>
		[
		LocalizedDescription("Gets or sets the layout information for the navigation button."),
		Browsable(false),
		EditorBrowsableAttribute(EditorBrowsableState.Never),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Content),
		]
        public Entity PrevButton
        {
            get
            {
                return this._prevButton;
            }
            set
            {
                if (value == null)
                {
                    throw new ArgumentNullException(); 
                }
                this._prevButton = value;
            }
        }

        /// <summary>
        /// Gets or sets the layout information for the navigation button.
        /// </summary>
		[
		LocalizedDescription("Gets or sets the layout information for the navigation button."),
		Browsable(false),
		EditorBrowsableAttribute(EditorBrowsableState.Never),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Content),
		]
        public Entity NextButton
        {
            get
            {
                return this._nextButton;
            }
            set
            {
                if (value == null)
                {
                    throw new ArgumentNullException(); 
                }
                this._nextButton = value;
            }
        }

        /// <summary>
        /// Gets or sets the layout information for the navigation button.
        /// </summary>
		[
		LocalizedDescription("Gets or sets the layout information for the navigation button."),
		Browsable(false),
		EditorBrowsableAttribute(EditorBrowsableState.Never),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Content),
		]
        public Entity LastButton
        {
            get
            {
                return this._lastButton;
            }
            set
            {
                if (value == null)
                {
                    throw new ArgumentNullException(); 
                }
                this._lastButton = value;
            }
        }

        /// <summary>
        /// Gets or sets properties for Page Header.
        /// </summary>
		[
		LocalizedDescription("Gets or sets properties for Page Header."),
		Browsable(false),
		EditorBrowsableAttribute(EditorBrowsableState.Never),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Content),
		]
        public StaticText PageHeader
        {
            get
            {
                // Created on first read with localized text at (20, 5), 60 by 20 pixels; after
                // that the stored object is returned and edited in place.
                if (this._pageHeader == null)
                {
                    this._pageHeader = new StaticText(Localizer.GetString("Page Header"));
                    Size size = new Size(60, 20);                
                    this._pageHeader.Location = new Point(20, 5);
                    this._pageHeader.Size = size;
                }
                return this._pageHeader;
            }
            set
            {
                if (value == null)
                {
                    throw new ArgumentNullException(); 
                }
                this._pageHeader = value;
            }
        }

        /// <summary>
        /// Gets or sets properties for Page Footer.
        /// </summary>
		[
		LocalizedDescription("Gets or sets properties for Page Footer."),
		Browsable(false),
		EditorBrowsableAttribute(EditorBrowsableState.Never),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Content),
		]
        public StaticText PageFooter
        {
            get
            {
                if (this._pageFooter == null)
                {
                    this._pageFooter = new StaticText(Localizer.GetString("Page Footer"));
                    Size size = new Size(60, 20);                
                    // The footer's y position uses the slide height at first read, so a later
                    // change to Height does not move it.
                    this._pageFooter.Location = new Point(20, this._height - 20);
                    this._pageFooter.Size = size;
                }
                return this._pageFooter;
            }
            set
            {
                if (value == null)
                {
                    throw new ArgumentNullException(); 
                }
                this._pageFooter = value;
            }
        }

        /// <summary>
        /// Gets or sets properties for Page Number.
        /// </summary>
		[
		LocalizedDescription("Gets or sets properties for Page Number."),
		Browsable(false),
		EditorBrowsableAttribute(EditorBrowsableState.Never),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Content),
		]
        public PageNumber PageNumber
        {
            get
            {
                if (this._pageNumber == null)
                {
                    // The default sits 40 pixels left of the right edge and 20 pixels above the
                    // bottom, measured from the slide size at first read.
                    this._pageNumber = new PageNumber(new Point(this._width - 40, this._height - 20), new Size(20, 20));
                }
                return this._pageNumber;
            }
            set
            {
                if (value == null)
                {
                    throw new ArgumentNullException(); 
                }
                this._pageNumber = value;
            }
        }

        /// <summary>
        /// Gets the number of slide pages.
        /// </summary>
		[
		LocalizedDescription("Gets the number of slide pages."),
		Browsable(false),
		]
        public int PageCount
        {
            get
            {
                // An empty or missing list reports 0 pages.
                if (this._pages != null)
                {
                    return this._pages.Count;
                }
                return 0;
            }
        }

		// Appearance
        /// <summary>
        /// Gets or sets the back ground color.
        /// </summary>
		[
		LocalizedCategory("Appearance"),
		DefaultValue(typeof(Color), "White"),
		LocalizedDescription("Gets or sets the back ground color."),
		]
        public Color BackgroundColor
        {
            get
            {
                // Stored only on the movie; the slide keeps no copy of its own.
                return this._movie.BackgroundColor;
            }
            set
            {
                this._movie.BackgroundColor = value;
            }
        }

		// Size
		/// <summary>
		/// Gets or sets the width of the slide.
		/// </summary>
		[
		LocalizedCategory("Size"),
        DefaultValue(550),
		LocalizedDescription("Gets or sets the width of the slide."),
		]
        public int Width
        {
            get
            {
                return this._width;
            }
            set
            {
                // Only the field changes here; the movie is resized at render time and the button
                // entities placed by the constructor are not moved.
                if (value <= 0 || value > 2880)
                {
                    throw new ArgumentOutOfRangeException(Localizer.GetString("Please use value between 1 and 2880 for Width and Height."));
                }
                this._width = value;
            }
        }

		/// <summary>
		/// Gets or sets the height of the slide.
		/// </summary>
		[
		LocalizedCategory("Size"),
        DefaultValue(400),
		LocalizedDescription("Gets or sets the height of the slide."),
        ]
        public int Height
        {
            get
            {
                return this._height;
            }
            set
            {
                if (value <= 0 || value > 2880)
                {
                    throw new ArgumentOutOfRangeException(Localizer.GetString("Please use value between 1 and 2880 for Width and Height."));
                }
                this._height = value;
            }
        }

		// Behavior
        /// <summary>
        /// Gets or sets slide mode.
        /// </summary>
		[
		LocalizedCategory("Behavior"),
        DefaultValue(SlideMode.Manual),
		LocalizedDescription("Gets or sets slide mode."),
		]
        public C1.C1Flash.SlideMode SlideMode
        {
            get
            {
                return this._slideMode;
            }
            set
            {
                this._slideMode = value;
            }
        }

		/// <summary>
		/// Gets or sets the interval time between pages in millisecond.
		/// </summary>
		[
		LocalizedCategory("Behavior"),
        DefaultValue(3000),
		LocalizedDescription("Gets or sets the interval time between pages in millisecond."),
        ]
        public int Interval
        {
            get
            {
                return this._interval;
            }
            set
            {
                // Allowed range is 10 to 100000 ms, which gives frame rates from 100 down to 0.01
                // frames per second.
                if (value < 10 || value > 100000)
                {
                    throw new ArgumentOutOfRangeException(Localizer.GetString("The valid value for Interval property is between 10 to 100000."));
                }
                this._interval = value;
            }
        }
		#endregion

        #region ** indexer

        /// <summary>
        /// Adds a new slide page.
        /// </summary>
		[
		LocalizedDescription("Adds a new slide page."),
		]
        public FPage AddPage()
        {
            // The new page gets the current page count as its index, so indices match list
            // positions as long as pages are only appended or the list is cleaned.
            FPage page = new FPage(this._movie, this._pages.Count);
            page.slide = this;

            // ClearObjects is called on every page after the first; the first page skips it.
            if (this._pages.Count > 0)
            {
                page.ClearObjects();
            }
            this._pages.Add(page);
            return page;
        }

        /// <summary>
        /// Gets a FPage object by the index.
        /// </summary>
		[
		LocalizedDescription("Gets a FPage object by the index."),
        DefaultValue(true)
		]
        public FPage this[int index]
        {
            get
            {
                // Indices outside 0 to PageCount - 1 throw instead of returning null.
                if (index < 0 || index >= this._pages.Count)
                {
                    throw new ArgumentOutOfRangeException();
                }
                return (FPage)this._pages[index];
            }
        }
        #endregion

        #region ** private methods

        /// <summary>
        /// Maps a button and state to a slot in the 12-image array: the base is 0, 3, 6 or 9 for
        /// First, Back, Next or Last, plus 0 for Normal, 1 for Checked, 2 for Pushed, and 0 for all
        /// other states; for example Next with Pushed reads slot 8.
        /// </summary>
        private Bitmap GetCustomButton(ButtonType buttonType, ButtonState state)
        {
            int baseIndex = 0;
            switch (buttonType)
            {
                case ButtonType.First:
                    baseIndex = 0;
                    break;

                case ButtonType.Back:
                    baseIndex = 3;
                    break;

                case ButtonType.Next:
                    baseIndex = 6;
                    break;

                case ButtonType.Last:
                    baseIndex = 9;
                    break;
            }

            int addrIndex = 0;

            // Flat, which LoadButtonImage calls the "over" image, has no custom slot of its own
            // and uses the normal image.
            switch (state)
            {
                case ButtonState.Normal:
                    addrIndex = 0;
                    break;

                case ButtonState.Checked:
                    addrIndex = 1;
                    break;

                case ButtonState.Pushed:
                    addrIndex = 2;
                    break;

                default:
                    addrIndex = 0;
                    break;
            }

            int index = baseIndex + addrIndex;

            // A missing state image falls back to the button's normal image at the base slot,
            // which HasAllCustomImages has already required to be non-null.
            Image image = this._customButtonImages[index];
            if (image == null)
            {
                image = this._customButtonImages[baseIndex];
            }

            // A clone is returned so that callers disposing the result, as GenerateButtonFrame
            // does, leave the stored custom image intact.
            return (Bitmap)image.Clone();
        }

        private bool IsCustomButton
        {
            get
            {
                bool flag = false;
                if (this.HasAllCustomImages && this.ImageIndex >= ImageStateCount)
                {
                    flag = true;
                }
                return flag;
            }
        }

        /// <summary>
        /// The executing assembly's simple name is the prefix of the embedded button image resource
        /// names.
        /// </summary>
        private string GetAssemblyName()
        {
            Assembly myAssem = Assembly.GetExecutingAssembly();
            string result = myAssem.GetName().Name;
            return result;
        }

        /// <summary>
        /// Builds one Flash button with normal, hot and pushed images and a filled hit rectangle,
        /// all placed at the given pixel rectangle scaled to twips; for example (300, 370, 40, 20)
        /// becomes (6000, 7400, 800, 400).
        /// </summary>
        private FButton GenerateButtonFrame(int index, ButtonType buttonType, Rectangle baseRect)
        {
            // adjust to twips

            baseRect = new Rectangle(baseRect.Left * Constants.TWIPS, baseRect.Top * Constants.TWIPS, baseRect.Width * Constants.TWIPS, baseRect.Height * Constants.TWIPS);

            Image normalImg = null;
            // Index 0 renders each state from the Entity's text; any other index loads images from
            // resources or from the custom array.
            if (index == 0)
            {
                normalImg = this.RenderEntityButton(buttonType, ButtonState.Normal);
            }
            else
            {
                normalImg = this.LoadButtonImage(index, buttonType, ButtonState.Normal);
            }

            FImage normalFrame = new FImage(baseRect, normalImg);
            // Each source image is disposed as soon as its FImage exists, so the same pattern
            // repeats for the hot and pushed images.
            normalImg.Dispose();

            Image hotImg = null;
            if (index == 0)
            {
                hotImg = this.RenderEntityButton(buttonType, ButtonState.Flat);
            }
            else
            {
                hotImg = this.LoadButtonImage(index, buttonType, ButtonState.Flat);
            }

            FImage hotFrame = new FImage(baseRect, hotImg);
            hotImg.Dispose();

            Image downImg = null;
            if (index == 0)
            {
                downImg = this.RenderEntityButton(buttonType, ButtonState.Pushed);
            }
            else
            {
                downImg = this.LoadButtonImage(index, buttonType, ButtonState.Pushed);
            }

            FImage downFrame = new FImage(baseRect, downImg);
            downImg.Dispose();

            // The hit area is the whole button rectangle, so it is filled: an unfilled shape
            // responds only on its outline.
            FRectangle locFRect = new FRectangle(baseRect);
            locFRect.FillSolidColor(Color.Black);
            FButton btn = new FButton(normalFrame, hotFrame, downFrame, locFRect);

            FActionRecord locAct = null;
            // On release, Back and Next step one frame, First goes to frame 0, and Last goes to
            // frame 0xFFFF.
            switch (buttonType)
            {
                case ButtonType.Back:
                    locAct = new FActionPrevFrame();
                    break;

                case ButtonType.Next:
                    locAct = new FActionNextFrame();
                    break;

                case ButtonType.First:
                    locAct = new FActionGotoFrame(0);
                    break;

                case ButtonType.Last:
                    locAct = new FActionGotoFrame(0xFFFF);
                    break;
            }
            btn.AddAction(FButtonEvent.RELEASE, locAct);

            // The depth is offset by the numeric value of the button type; CreateObjects sets each
            // button's depth again after this returns.
            btn.Depth = (ushort)(0xFF9B + (int)buttonType);
            return btn;
        }

        /// <summary>
        /// Creates the button object for First Button.
        /// </summary>
		[
		LocalizedDescription("Creates the button object for First Button.")
		]
        protected virtual FButton CreateFirstButton()
        {
            // A hidden button produces no Flash object, and CreateObjects then skips it on every
            // page.
            if (!this.FirstButton.Visible)
            {
                return null;
            }

            // ImageIndex is passed, so an index at the custom set falls back to 0 while the
            // custom images are incomplete.
            return this.GenerateButtonFrame(this.ImageIndex, ButtonType.First,
                                     new Rectangle(this.FirstButton.Location, this.FirstButton.Size));
        }

        /// <summary>
        /// Creates the button object for Previous Button.
        /// </summary>
		[
		LocalizedDescription("Creates the button object for Previous Button.")
		]
        protected virtual FButton CreatePrevButton()
        {
            if (!this.PrevButton.Visible)
            {
                return null;
            }

            return this.GenerateButtonFrame(this.ImageIndex, ButtonType.Back,
                                     new Rectangle(this.PrevButton.Location, this.PrevButton.Size));
        }

        /// <summary>
        /// Creates the button object for Next Button.
        /// </summary>
		[
		LocalizedDescription("Creates the button object for Next Button.")
		]
        protected virtual FButton CreateNextButton()
        {
            if (!this.NextButton.Visible)
            {
                return null;
            }

            return this.GenerateButtonFrame(this.ImageIndex, ButtonType.Next,
                                     new Rectangle(this.NextButton.Location, this.NextButton.Size));
        }

        /// <summary>
        /// Creates the button object for Last Button.
        /// </summary>
		[
		LocalizedDescription("Creates the button object for Last Button.")
		]
        protected virtual FButton CreateLastButton()
        {
            if (!this.LastButton.Visible)
            {
                return null;
            }

            return this.GenerateButtonFrame(this.ImageIndex, ButtonType.Last,
                                     new Rectangle(this.LastButton.Location, this.LastButton.Size));
        }

        /// <summary>
        /// Creates the text object for page header.
        /// </summary>
		[
		LocalizedDescription("Creates the text object for page header.")
		]
        protected virtual FEditText CreatePageHeader()
        {
            StaticText pageHeader = this.PageHeader;
            // No header object is made when it is hidden or its text is null or empty.
            if (!pageHeader.Visible || pageHeader.Text == null || this._pageHeader.Text.Length == 0)
            {
                return null;
            }

            Rectangle bounds = new Rectangle(pageHeader.Location, pageHeader.Size);
            SolidBrush brush = new SolidBrush(pageHeader.ForeColor);
            // The brush only supplies a color to CreateEditText and is disposed right after the
            // call.
            FEditText result = FPage.CreateEditText(
                            pageHeader.Text, 
                            pageHeader.Font, 
                            brush, 
                            bounds, 
                            true, 
                            StringFormat.GenericDefault);
            brush.Dispose();
            return result;
        }

        /// <summary>
        /// Creates the text object for page footer.
        /// </summary>
		[
		LocalizedDescription("Creates the text object for page footer.")
		]
        protected virtual FEditText CreatePageFooter()
        {
            StaticText pageFooter = this.PageFooter;
            if (!pageFooter.Visible || pageFooter.Text == null || pageFooter.Text.Length == 0)
            {
                return null;
            }

            Rectangle bounds = new Rectangle(pageFooter.Location, pageFooter.Size);
            SolidBrush brush = new SolidBrush(pageFooter.ForeColor);
            FEditText result = FPage.CreateEditText(
                            pageFooter.Text, 
                            pageFooter.Font, 
                            brush, 
                            bounds, 
                            true, 
                            StringFormat.GenericDefault);
            brush.Dispose();
            return result;
        }

        /// <summary>
        /// Creates the text object for page number by the index.
        /// </summary>
		[
		LocalizedDescription("Creates the text object for page number by the index."),
		]
        protected virtual FEditText CreatePageNumber(int index, int count)
        {
            PageNumber pageNumber = this.PageNumber;
            // When the page number is hidden, every page gets null and CreateEditTexts adds
            // nothing.
            if (!pageNumber.Visible)
            {
                return null;
            }

            Rectangle bounds = new Rectangle(pageNumber.Location, pageNumber.Size);
            SolidBrush brush = new SolidBrush(pageNumber.ForeColor);
            string text = pageNumber.Text;
            if (text == null)
            {
                text = "Page {0}";
            }
            // string.Format is given the one-based page number and the count, so "{0} of {1}" on
            // the second of five pages becomes "2 of 5"; braces that are not valid placeholders
            // make string.Format throw a FormatException.
            text = string.Format(text, index + 1, count);
            FEditText result = FPage.CreateEditText(
                                                text, 
                                                pageNumber.Font, 
                                                brush, 
                                                bounds, 
                                                true, 
                                                StringFormat.GenericDefault);
            brush.Dispose();
            return result;
        }

        // create the objects to be drawn
        private void CreateObjects()
        {
            #region create buttons
            // Runs only in Manual mode and builds the four buttons once for all pages.
            this._firstNavButton = this.CreateFirstButton();
            this._prevNavButton = this.CreatePrevButton();
            this._nextNavButton = this.CreateNextButton();
            this._lastNavButton = this.CreateLastButton();

            // Fixed depths 0xFF9B to 0xFF9E keep the four buttons on separate layers, set here
            // whichever depth GenerateButtonFrame assigned.
            if (this._firstNavButton != null)
            {
                this._firstNavButton.Depth = 0xFF9B;
            }
            if (this._prevNavButton != null)
            {
                this._prevNavButton.Depth = 0xFF9C;
            }
            if (this._nextNavButton != null)
            {
                this._nextNavButton.Depth = 0xFF9D;
            }
            if (this._lastNavButton != null)
            {
                this._lastNavButton.Depth = 0xFF9E;
            }
            #endregion

            int count = this._pages.Count;
            for (int i = 0; i < count; i++)
            {
                FPage page = (FPage)this._pages[i];
                page.ResetTransform();

                // The first page adds the shared button objects directly; each later page first
                // removes the same button object and then adds it again.
                if (i == 0)
                {
                    #region setup first frame
                    if (this._firstNavButton != null)
                    {
                        page.AddButtonWithStop(this._firstNavButton);
                    }

                    if (this._prevNavButton != null)
                    {
                        page.AddButtonWithStop(this._prevNavButton);
                    }

                    if (this._nextNavButton != null)
                    {
                        page.AddButtonWithStop(this._nextNavButton);
                    }

                    if (this._lastNavButton != null)
                    {
                        page.AddButtonWithStop(this._lastNavButton);
                    }
                    #endregion
                }
                else
                {
                    #region setup the following frames
                    if (this._firstNavButton != null)
                    {
                        page.RemoveButton(this._firstNavButton);
                        page.AddButtonWithStop(this._firstNavButton);
                    }

                    if (this._prevNavButton != null)
                    {
                        page.RemoveButton(this._prevNavButton);
                        page.AddButtonWithStop(this._prevNavButton);
                    }

                    if (this._nextNavButton != null)
                    {
                        page.RemoveButton(this._nextNavButton);
                        page.AddButtonWithStop(this._nextNavButton);
                    }

                    if (this._lastNavButton != null)
                    {
                        page.RemoveButton(this._lastNavButton);
                        page.AddButtonWithStop(this._lastNavButton);
                    }
                    #endregion
                }

                // Every page gets a stop action, so in Manual mode the movie stays on each page
                // until a button is pressed.
                page.AddStopAction();
            }
        }

        private void CreateEditTexts()
        {
            // Runs in every slide mode: the header and footer go on the first page only, while
            // each page gets its own page-number text.
            FEditText pageHeader = this.CreatePageHeader();
            FEditText pageFooter = this.CreatePageFooter();
            FPage page = null;
            int count = this._pages.Count;
            if (count > 0)
            {
                page = (FPage)this._pages[0];
            }
            
            // With no pages there is nowhere to put the header or footer, so they are dropped.
            if (pageHeader != null && page != null)
            {
                pageHeader.Depth = 0xFFAF;
                page.AddObject2(pageHeader);
            }

            if (pageFooter != null && page != null)
            {
                pageFooter.Depth = 0xFFB0;
                page.AddObject2(pageFooter);
            }

            // Each page removes the previous page's number object before adding its own at the
            // same depth, 0xFFB1, so page i shows only its own number.
            FEditText lastPageNum = null;
            for (int i = 0; i < count; i++)
            {
                page = (FPage)this._pages[i];
                FEditText pageNum = this.CreatePageNumber(i, count);
                if (lastPageNum != null)
                {
                    page.RemoveObject(lastPageNum);
                }

                if (pageNum != null)
                {
                    pageNum.Depth = 0xFFB1;
                    page.AddObject2(pageNum);
                }
                lastPageNum = pageNum;
            }
        }

        /// <summary>
        /// Renders all the pages to a SWF file.
        /// </summary>
		[
		LocalizedDescription("Renders all the pages to a SWF file."),
		]
        public void RenderToFile(string fileName)
        {
            // The tag counts must be taken before any objects are added, because RemoveRenderTags
            // trims each frame back to these counts after writing.
            int[] tagCounts = this.CountPageTags();
            if (this._slideMode == SlideMode.Manual)
            {
                this.CreateObjects();
            }

            this.CreateEditTexts();
            
            this._movie.Width = this._width * Constants.TWIPS;
            this._movie.Height = this._height * Constants.TWIPS;
            // The frame rate is one frame per interval: the default 3000 ms gives 1000 / 3000,
            // about 0.333 frames per second.
            this._movie.FrameRate = (float)1000 / this._interval;
            this._movie.RenderToFile(fileName);
            // Removing the added tags leaves the pages as they were before the render, so
            // rendering again does not add a second set of buttons, stops or texts.
            this.RemoveRenderTags(tagCounts);
        }

		/// <summary>
		/// Renders all the pages to a memory stream.
		/// </summary>
		[
		LocalizedDescription("Renders all the pages to a memory stream."),
		]
        public void RenderToStream(MemoryStream memStream)
        {
            // This path writes the same objects and sets the same movie size and frame rate as
            // RenderToFile.
            int[] tagCounts = this.CountPageTags();
            if (this._slideMode == SlideMode.Manual)
            {
                this.CreateObjects();
            }

            this.CreateEditTexts();

            this._movie.Width = this._width * Constants.TWIPS;
            this._movie.Height = this._height * Constants.TWIPS;
            this._movie.FrameRate = (float)1000 / this._interval;
            this._movie.RenderToStream(memStream);
            this.RemoveRenderTags(tagCounts);
        }

        /// <summary>
        /// The number of tags in the frame of each page before a render adds the buttons, stops and
        /// texts.
        /// </summary>
        private int[] CountPageTags()
        {
            // Reads frame i of the movie for page i, so the array has one entry per page in list
            // order.
            int[] counts = new int[this._pages.Count];
            for (int i = 0; i < counts.Length; i++)
            {
                counts[i] = this._movie[i].GetTags().Count;
            }
            return counts;
        }

        /// <summary>
        /// Takes the tags a render added out of the pages again, so the next render adds them once
        /// more instead of twice.
        /// </summary>
        private void RemoveRenderTags(int[] counts)
        {
            for (int i = 0; i < counts.Length; i++)
            {
                ShapeCollection tags = this._movie[i].GetTags();
                // Removes the tag at the saved count until the frame is back to its earlier size;
                // for example a frame that had 5 tags and now has 9 loses 4 tags, each taken from
                // position 5.
                while (tags.Count > counts[i])
                {
                    tags.RemoveAt(counts[i]);
                }
            }
        }
		#endregion
	}
}
#endregion
