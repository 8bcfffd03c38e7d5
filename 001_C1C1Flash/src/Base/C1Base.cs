namespace C1.C1Flash.Base
{
	#region ** imports

	using System;
	using System.Text;
	using System.Collections;
	using System.Drawing;
	using System.Drawing.Imaging;
	using System.Drawing.Drawing2D;

	#endregion

	#region ** FlashTag

	/// <summary>
	/// Base class of the tags and records written to a SWF stream.
	/// </summary>
	internal class FlashTag : SwfElement
	{
		#region ** Constructor
		public FlashTag()
		{
		}
		#endregion

		#region ** IBase Members

		/// <summary>
		/// Write this data to a FSWFStream object.
		/// </summary>
		/// <param name="stream">FSWFStream to write.</param>
		public virtual void WriteToSWFStream(FSWFStream stream)
		{
		}

		#endregion

		/// <summary>
		/// True only for the tag that ends a frame; MovieWriter counts the frames by it.
		/// </summary>
		internal virtual bool IsShowFrame()
		{
			return false;
		}
	}

	#endregion

	#region ** SwfColor

	/// <summary>
	/// Flash color struct.
	/// </summary>
	internal struct SwfColor : SwfElement
	{
		#region ** Fields
		/// <summary>
		/// System.Drawing colour; WriteToSWFStream writes only its R, G, B and, optionally, A.
		/// </summary>
		public System.Drawing.Color color;
		public bool hasAlpha;
		#endregion

		#region ** Constructor
		/// <summary>
		/// Initializes a new instance of the <see cref="SwfColor"/> class.
		/// </summary>
		/// <param name="color">The color.</param>
		public SwfColor(System.Drawing.Color color)
		{
			this.color = color;
			// Alpha is written by default, so this constructor produces a 4-byte colour.
			this.hasAlpha = true;
		}
		/// <summary>
		/// Initializes a new instance of the <see cref="SwfColor"/> class.
		/// </summary>
		/// <param name="color">The color.</param>
		/// <param name="alpha">if set to <c>true</c> [alpha].</param>
		public SwfColor(System.Drawing.Color color, bool alpha)
		{
			this.color = color;
			this.hasAlpha = alpha;
		}

		/// <summary>
		/// Create an instance of SwfColor from Argb value.
		/// </summary>
		/// <param name="a">a term.</param>
		/// <param name="r">r term.</param>
		/// <param name="g">g term.</param>
		/// <param name="b">b term.</param>
		/// <returns></returns>
		public static SwfColor CreateArgb(int a, int r, int g, int b)
		{
			Color c = System.Drawing.Color.FromArgb(a, r, g, b);
			return new SwfColor(c);
		}

		#endregion

		/// <summary>
		/// Equalses the specified obj.
		/// </summary>
		/// <param name="obj">The obj.</param>
		/// <returns></returns>
		public override bool Equals(object obj)
		{
			if (obj == null)
			{
				return false;
			}
			// Casting any other type throws InvalidCastException instead of returning false.
			SwfColor f = (SwfColor)obj;
			return f.hasAlpha == this.hasAlpha && f.color.Equals(this.color);

		}

		#region ** IBase Members

		/// <summary>
		/// Write this data to a FSWFStream object.
		/// </summary>
		/// <param name="stream">FSWFStream to write.</param>
		public void WriteToSWFStream(FSWFStream stream)
		{
			// RGB order, then alpha only when hasAlpha is set, so the record is 3 or 4 bytes.
			stream.WriteByte(this.color.R);
			stream.WriteByte(this.color.G);
			stream.WriteByte(this.color.B);
			if (this.hasAlpha)
			{
				stream.WriteByte(this.color.A);
			}
		}
		#endregion
	}

	#endregion

	#region ** ColorTransform

	/// <summary>
	/// Flash color transform without alpha.
	/// </summary>
	internal class ColorTransform : FlashTag
	{
		#region ** Field

		/// <summary>
		/// When false, the add terms are neither written nor checked by IsIdentity.
		/// </summary>
		internal bool hasAdd;
		internal bool hasMult;
		/// <summary>
		/// Bit width shared by every written term, worked out in the constructor and again before each write.
		/// </summary>
		private uint nbits;
		internal int redMult;
		internal int greenMult;
		internal int blueMult;
		internal int redAdd;
		internal int greenAdd;
		internal int blueAdd;

		#endregion

		#region ** Constructor

		/// <summary>
		/// Initializes a new instance of the <see cref="ColorTransform"/> class.
		/// </summary>
		/// <param name="hasAdd">if set to <c>true</c> has add terms.</param>
		/// <param name="hasMult">if set to <c>true</c> has mult terms.</param>
		/// <param name="redAddTerm">The red add term.</param>
		/// <param name="greenAddTerm">The green add term.</param>
		/// <param name="blueAddTerm">The blue add term.</param>
		/// <param name="redMultTerm">The red mult term.</param>
		/// <param name="greenMultTerm">The green mult term.</param>
		/// <param name="blueMultTerm">The blue mult term.</param>
		public ColorTransform(bool hasAdd, bool hasMult, int redAddTerm, int greenAddTerm, int blueAddTerm,
			int redMultTerm, int greenMultTerm, int blueMultTerm)
		{
			//Mult term RGB : rightshift:8/255,Here 256 is equal to 1.0;

			this.hasAdd = hasAdd;
			this.hasMult = hasMult;

			// Multiply terms are clamped to 0..256, where 256 means 1.0. For example, 128 halves a
			// channel. Add terms are not clamped.
			if(redMultTerm<0){
				redMultTerm = 0;
			}
			if(redMultTerm>256){
				redMultTerm = 256;
			}
			if(greenMultTerm<0){
				greenMultTerm = 0;
			}
			if(greenMultTerm>256){
				greenMultTerm = 256;
			}
			if(blueMultTerm<0){
				blueMultTerm = 0;
			}
			if(blueMultTerm>256){
				blueMultTerm = 256;
			}
			this.redMult = redMultTerm;
			this.greenMult = greenMultTerm;
			this.blueMult = blueMultTerm;

			this.redAdd = redAddTerm;
			this.greenAdd = greenAddTerm;
			this.blueAdd = blueAddTerm;
			// Must run after all six terms are set, because the width comes from the largest of
			// them.
			this.nbits = this._getTransformInfo();
		}

		#endregion

		#region ** Helper functions

		/// <summary>
		/// _getTransformInfo
		/// </summary>
		/// <returns></returns>
		private uint _getTransformInfo()
		{
			// One width fits all six terms, so a single large add term widens every field.
			uint n = FSWFStream.MaxNum(this.redMult, this.greenMult, this.blueMult, this.redAdd);
			n = FSWFStream.MaxNum(this.greenAdd, this.blueAdd, (int)n, 0);
			// The width is written in a 4-bit field by WriteToSWFStream, so it has to stay within
			// 0..15.
			return FSWFStream.MinBits(n, 1);
		}

		#endregion

		#region ** Properties
		/// <summary>
		/// No transform
		/// </summary>
		public bool IsIdentity
		{
			get
			{
				// A disabled group counts as neutral whatever its stored values.
				if (hasAdd)
				{
					if (redAdd != 0 ||
						greenAdd != 0 ||
						blueAdd != 0)
					{
						return false;
					}
				}

				if (hasMult)
				{
					if (redMult != 256 ||
						greenMult != 256 ||
						blueMult != 256)
					{
						return false;
					}
				}
				return true;
			}
		}

		#endregion

		#region ** Methods

		/// <summary>
		/// Combine
		/// </summary>
		/// <param name="colorTransform"></param>
		public void Combine(ColorTransform colorTransform)
		{
			if (colorTransform == null)
				return;

			// Add terms are summed and multiply terms are multiplied as fixed-point values where
			// 256 means 1.0. The flags are turned on when the other transform uses them.
			if (colorTransform.hasAdd)
			{
				hasAdd = true;
				redAdd += colorTransform.redAdd;
				greenAdd += colorTransform.greenAdd;
				blueAdd += colorTransform.blueAdd;
			}

			if (colorTransform.hasMult)
			{
				hasMult = true;
				redMult = redMult * colorTransform.redMult / 256;
				greenMult = greenMult * colorTransform.greenMult / 256;
				blueMult = blueMult * colorTransform.blueMult / 256;
			}
		}

		/// <summary>
		/// Write this data to a FSWFStream object.
		/// </summary>
		/// <param name="stream">FSWFStream to write.</param>
		public override void WriteToSWFStream(FSWFStream stream)
		{
			this.nbits = this._getTransformInfo();
			// Layout: add flag, multiply flag, 4-bit width, then the multiply terms before the add
			// terms.
			stream.WriteBits((uint)(hasAdd ? 1 : 0), 1);
			stream.WriteBits((uint)(hasMult ? 1 : 0), 1);
			stream.WriteBits((uint)nbits, 4);

			if (hasMult)
			{
				stream.WriteBits((uint)redMult, nbits);
				stream.WriteBits((uint)greenMult, nbits);
				stream.WriteBits((uint)blueMult, nbits);
			}

			if (hasAdd)
			{
				stream.WriteBits((uint)redAdd, nbits);
				stream.WriteBits((uint)greenAdd, nbits);
				stream.WriteBits((uint)blueAdd, nbits);
			}
			// Pads to a byte boundary so the next record starts aligned.
			stream.FlushBits();
		}

		#endregion
	}

	#endregion
		
	#region ** ColorTransformAlpha

	/// <summary>
	/// Flash color transform.
	/// </summary>
	internal class ColorTransformAlpha : FlashTag
	{
		#region ** Field

		private bool hasAdd;
		private bool hasMult;
		private uint nbits;
		private int RedMultTerm;
		private int GreenMultTerm;
		private int BlueMultTerm;
		private int AlphaMultTerm;
		private int RedAddTerm;
		private int GreenAddTerm;
		private int BlueAddTerm;
		private int AlphaAddTerm;

		#endregion

		#region ** Constructor

		/// <summary>
		/// Initializes a new instance of the <see cref="ColorTransformAlpha"/> class.
		/// </summary>
		/// <param name="hasAdd">if set to <c>true</c> has add terms.</param>
		/// <param name="hasMult">if set to <c>true</c> [has mult].</param>
		/// <param name="redAddTerm">The red add term.</param>
		/// <param name="greenAddTerm">The green add term.</param>
		/// <param name="blueAddTerm">The blue add term.</param>
		/// <param name="alphaAddTerm">The alpha add term.</param>
		/// <param name="redMultTerm">The red mult term.</param>
		/// <param name="greenMultTerm">The green mult term.</param>
		/// <param name="blueMultTerm">The blue mult term.</param>
		/// <param name="alphaMultTerm">The alpha mult term.</param>
		public ColorTransformAlpha (bool hasAdd,bool hasMult,int redAddTerm,int greenAddTerm,int blueAddTerm,int alphaAddTerm,
			int redMultTerm,int greenMultTerm,int blueMultTerm,int alphaMultTerm)
		{
			//Mult term alpha and RGB : rightshift:8/255,Here 256 is equal to 1.0;
			
			this.hasAdd = hasAdd;
			this.hasMult = hasMult;

			// Same clamping as ColorTransform, applied to all four channels including alpha.
			if(redMultTerm<0){
				redMultTerm = 0;
			}
			if(redMultTerm>256){
				redMultTerm = 256;
			}
			if(greenMultTerm<0){
				greenMultTerm = 0;
			}
			if(greenMultTerm>256){
				greenMultTerm = 256;
			}
			if(blueMultTerm<0){
				blueMultTerm = 0;
			}
			if(blueMultTerm>256){
				blueMultTerm = 256;
			}
			if(alphaMultTerm<0){
				alphaMultTerm = 0;
			}
			if(alphaMultTerm>256){
				alphaMultTerm = 256;
			}
			//
			this.RedMultTerm = redMultTerm;
			this.GreenMultTerm = greenMultTerm;
			this.BlueMultTerm = blueMultTerm;
			this.AlphaMultTerm = alphaMultTerm;

			this.RedAddTerm = redAddTerm;
			this.GreenAddTerm = greenAddTerm;
			this.BlueAddTerm = blueAddTerm;
			this.AlphaAddTerm = alphaAddTerm;
			// Computed once here; it covers both the multiply and the add terms.
			this.nbits = this._getTransformInfo();
		}

		#endregion

		#region ** Helper functions

		/// <summary>
		/// _getTransformInfo
		/// </summary>
		/// <returns></returns>
		private uint _getTransformInfo()
		{
			uint n = FSWFStream.MaxNum(this.RedMultTerm, this.GreenMultTerm, this.BlueMultTerm,this.AlphaMultTerm);
			// Add terms are measured separately, and the width comes from the larger of the two
			// maxima.
			uint n2 = FSWFStream.MaxNum(this.RedAddTerm, this.GreenAddTerm, this.BlueAddTerm,this.AlphaAddTerm); 
			uint m = FSWFStream.MaxNum((int)n, (int)n2, 0, 0);
			uint s = FSWFStream.MinBits(m, 1);
			return s;
		}

		#endregion

		#region ** Properties
		/// <summary>
		/// No transform
		/// </summary>
		public bool IsIdentity
		{
			get
			{
				if (hasAdd)
				{
					if (RedAddTerm != 0 ||
						GreenAddTerm != 0 ||
						BlueAddTerm != 0 ||
						AlphaAddTerm != 0)
					{
						return false;
					}
				}

				if (hasMult)
				{
					if (RedMultTerm != 256 ||
						GreenMultTerm != 256 ||
						BlueMultTerm != 256 ||
						AlphaMultTerm != 256)
					{
						return false;
					}
				}
				return true;
			}
		}

		#endregion
		
		#region ** Methods

        /// <summary>
        /// Combine
        /// </summary>
        /// <param name="colorTransform"></param>
        public void Combine(ColorTransformAlpha colorTransform)
        {
            if (colorTransform == null)
                return;

            if (colorTransform.hasAdd)
            {
                hasAdd = true;
                RedAddTerm += colorTransform.RedAddTerm;
                GreenAddTerm += colorTransform.GreenAddTerm;
                BlueAddTerm += colorTransform.BlueAddTerm;
                AlphaAddTerm += colorTransform.AlphaAddTerm;
            }

            if (colorTransform.hasMult)
            {
                hasMult = true;
                RedMultTerm = RedMultTerm * colorTransform.RedMultTerm / 256;
                GreenMultTerm = GreenMultTerm * colorTransform.GreenMultTerm / 256;
                BlueMultTerm = BlueMultTerm * colorTransform.BlueMultTerm / 256;
                AlphaMultTerm = AlphaMultTerm * colorTransform.AlphaMultTerm / 256;
            }
        }

        /// <summary>
        /// Combine
        /// </summary>
        /// <param name="colorTransform"></param>
        public void Combine(ColorTransform colorTransform)
        {
            // Merges an alpha-less transform. The alpha terms keep their current values.
            if (colorTransform == null)
                return;

            if (colorTransform.hasAdd)
            {
                hasAdd = true;
                RedAddTerm += colorTransform.redAdd;
                GreenAddTerm += colorTransform.greenAdd;
                BlueAddTerm += colorTransform.blueAdd;
            }

            if (colorTransform.hasMult)
            {
                hasMult = true;
                RedMultTerm = RedMultTerm * colorTransform.redMult / 256;
                GreenMultTerm = GreenMultTerm * colorTransform.greenMult / 256;
                BlueMultTerm = BlueMultTerm * colorTransform.blueMult / 256;
            }
        }

		/// <summary>
		/// Write this data to a FSWFStream object.
		/// </summary>
		/// <param name="stream">FSWFStream to write.</param>
		public override void WriteToSWFStream(FSWFStream stream)
		{
			this.nbits = this._getTransformInfo();
			// Same layout as ColorTransform, with alpha written fourth in each group.
			stream.WriteBits((uint)(hasAdd ? 1 : 0), 1);
			stream.WriteBits((uint)(hasMult ? 1 : 0), 1);
			stream.WriteBits((uint)nbits, 4);

			if (hasMult)
			{
				stream.WriteBits((uint)RedMultTerm, nbits);
				stream.WriteBits((uint)GreenMultTerm, nbits);
				stream.WriteBits((uint)BlueMultTerm, nbits);
				stream.WriteBits((uint)AlphaMultTerm, nbits);
			}

			if (hasAdd)
			{
				stream.WriteBits((uint)RedAddTerm, nbits);
				stream.WriteBits((uint)GreenAddTerm, nbits);
				stream.WriteBits((uint)BlueAddTerm, nbits);
				stream.WriteBits((uint)AlphaAddTerm, nbits);
			}
			stream.FlushBits();
		}

		/// <summary>
		/// Given opacity transform to a alpha term;
		/// </summary>
		/// <param name="opacity">opacity value</param>
		/// <returns>ColorTransform object</returns>
		internal static ColorTransformAlpha FromOpacity(double opacity)
		{
			// Outside 0..1 throws.
			if (opacity < 0 || opacity > 1)
			{
				throw new ArgumentOutOfRangeException("Opacity", C1.Util.Localization.Localizer.GetString("Value should between 0.00 and 1.00."));
			}
			// Full opacity returns null to mean no transform, so callers must accept null.
			if (opacity == 1)
			{
				return null;
			}
			// For example, 0.5 gives 128 and 0.25 gives 64.
			int intopacity = (int)(256 * opacity);
			// Very small opacities round to 0 and are raised to 1. For example, 0.001 gives 0,
			// then 1.
			if (intopacity < 1)
			{
				intopacity = 1;
			}
			// Only the alpha multiply differs from 1.0; RGB stay at 256 and there are no add
			// terms.
			ColorTransformAlpha CT = new ColorTransformAlpha(false, true, 0, 0, 0, 0, 256, 256, 256, intopacity);
			return CT;
		}
		#endregion
	}

	#endregion

	#region ** GradientRecord

	/// <summary>
	/// GradientRecord
	/// </summary>
	internal class GradientRecord : SwfElement
	{
		#region ** Fields
		private uint ratio;
		private SwfColor color;
		#endregion

		#region ** Constructor
		/// <summary>
		/// init
		/// </summary>
		/// <param name="ratio"></param>
		/// <param name="color"></param>
		public GradientRecord(uint ratio, SwfColor color)
		{
			// The ratio is written as a single byte, so it must be 0..255.
			if (ratio > 255)
			{
				throw new System.ArgumentOutOfRangeException(C1.Util.Localization.Localizer.GetString("Ratio must be between 0 to 255"));
			}
			this.ratio = ratio;
			this.color = color;
		}
		#endregion

		#region ** Properties
		/// <summary>
		/// 
		/// </summary>
		public uint Ratio
		{
			get{return ratio;}
			set
			{
				if (value > 255)
				{
					throw new System.ArgumentOutOfRangeException(C1.Util.Localization.Localizer.GetString("Ratio must be between 0 to 255"));
				}
				ratio = value;
			}
		}

		/// <summary>
		/// 
		/// </summary>
		public SwfColor Color
		{
			get{return color;}
			set{color = value;}
		}

		#endregion

		#region ** IBase Members

		public void WriteToSWFStream(FSWFStream stream)
		{
			// One ratio byte followed by the 3- or 4-byte colour.
			stream.WriteByte((uint)ratio);
			color.WriteToSWFStream(stream);
		}

		#endregion
	}

	#endregion

	#region ** GradientRecordCollection

	/// <summary>
	/// GradientRecordCollection
	/// </summary>
	internal class GradientRecordCollection : SwfElement
	{
		#region ** Fields

		/// <summary>
		/// Gradients collection.
		/// </summary>
		private ArrayList fGradients = new ArrayList();
		#endregion

		#region ** Constructor

		/// <summary>
		/// oh, my pal, a default constructor.
		/// </summary>
		public GradientRecordCollection()
		{
		}

		#endregion

		#region ** Helpers del

		/// <summary>
		/// Caculate index for in inserting .
		/// </summary>
		/// <param name="v">ratio</param>
		/// <returns>index</returns>
		private int _getposition(uint v)
		{
			// Returns the index of the first record whose ratio is at least v. This keeps the list
			// in ascending ratio order, and an equal ratio is inserted before the existing
			// records.
			int i = 0;
			foreach (GradientRecord fgr in fGradients)
			{
				if (fgr.Ratio >= v)
				{
					break;
				}
				i++;
			}
			return i;
		}

		#endregion

		#region ** public methods

		/// <summary>
		/// Add a instance of GradientRecord
		/// </summary>
		/// <param name="v">Ratio</param>
		public void Add(GradientRecord v)
		{
			// At most 8 records are accepted. The 9th throws and the list stays unchanged.
			if (fGradients.Count >= 8)
			{
				throw new Exception(C1.Util.Localization.Localizer.GetString("No more gradient record could be added, limitation is 8."));
			}
				
			int opos = _getposition(v.Ratio);

			fGradients.Insert(opos, v);

		}

		#endregion

		#region ** IBase Members

		public void WriteToSWFStream(FSWFStream stream)
		{
			// Count byte first, then the records in ascending ratio order.
			stream.WriteByte((uint)fGradients.Count);
			foreach (GradientRecord fg in fGradients)
			{
				fg.WriteToSWFStream(stream);
			}
		}

		#endregion

	}

	#endregion

	#region ** MatrixRecord

	/// <summary>
	/// MatrixRecord
	/// </summary>
	internal class MatrixRecord : FlashTag
	{
		#region ** Fields
		private bool hasScale;
		private uint nScaleBits;
			
		private bool hasRotate;
		private uint nRotateBits;

		private uint nTranslateBits;

		/// <summary>
		/// 16.16 fixed point, so 65536 is a scale of 1.0.
		/// </summary>
		internal int scaleX = 65536;
		internal int scaleY = 65536;

		internal int rotateSkew0 = 0;
		internal int rotateSkew1 = 0;

		internal int translateX = 0;
		internal int translateY = 0;
		#endregion

		#region ** Constructor

		/// <summary>
		/// Initializes a new instance of the <see cref="MatrixRecord"/> class.
		/// </summary>
		public MatrixRecord()
		{
		}

		#endregion

		#region ** Properties
		/// <summary>
		/// 
		/// </summary>
		public bool IsIdentity
		{
			get 
			{
				// This getter also sets hasScale and hasRotate, which WriteToSWFStream reads
				// afterwards. It must run before the write.
				this.hasScale = (scaleX != 65536 || scaleY != 65536);
				this.hasRotate = (rotateSkew0 != 0 || rotateSkew1 != 0);

				if (hasScale || hasRotate ||
					(translateX != 0 || translateY != 0))
				{
					return false;
				}
				return true;
			}
		}

		#endregion
		#region ** Constructor

		/// <summary>
		/// Initializes a new instance of the <see cref="MatrixRecord"/> class.
		/// </summary>
		/// <param name="scaleX">The scale X.</param>
		/// <param name="scaleY">The scale Y.</param>
		/// <param name="rotateSkew0">The rotate skew0.</param>
		/// <param name="rotateSkew1">The rotate skew1.</param>
		/// <param name="translateX">The translate X.</param>
		/// <param name="translateY">The translate Y.</param>
		public MatrixRecord(int scaleX, int scaleY, int rotateSkew0, int rotateSkew1, int translateX, int translateY)
		{
			this.scaleX = scaleX;
			this.scaleY = scaleY;
			this.rotateSkew0 = rotateSkew0;
			this.rotateSkew1 = rotateSkew1;
			this.translateX = translateX;
			this.translateY = translateY;
		}

		#endregion

		#region **	helper functions
		/// <summary>
		/// Calculate bit count.
		/// </summary>
		/// <param name="a"></param>
		/// <param name="b"></param>
		/// <returns></returns>
		private uint _calculateBitsCount(int a,int b)
		{
			// Magnitudes are used, so -5 and 5 need the same width.
			int va = Math.Abs(a);
			int vb = Math.Abs(b);
			return FSWFStream.MinBits((uint)Math.Max(va,vb), 1);
		}
		/// <summary>
		/// get current transform .net matrix.
		/// </summary>
		/// <param name="t">transform object</param>
		/// <returns>.net matrix object.</returns>
		private Matrix _getTransformMatrix(MatrixRecord t)
		{
			// System.Drawing.Matrix holds floats, so values beyond 2^24 lose low bits in this
			// round trip.
			Matrix n = new Matrix(t.scaleX, t.rotateSkew0, t.rotateSkew1, t.scaleY, t.translateX, t.translateY);
			return n;
		}
		/// <summary>
		/// Set to current object.
		/// </summary>
		/// <param name="m"></param>
		private void _setTransform(Matrix m)
		{
			// The casts truncate toward zero.
			this.scaleX = (int)m.Elements[0];
			this.scaleY = (int)m.Elements[3];
			this.rotateSkew0 = (int)m.Elements[1];
			this.rotateSkew1 = (int)m.Elements[2];
			this.translateX = (int)m.Elements[4];
			this.translateY = (int)m.Elements[5];

		}

		#endregion

		#region ** public methdos
		/// <summary>
		/// Set rotate
		/// </summary>
		/// <param name="rotate"></param>
		public void Rotate(float rotate)
		{
			Matrix m = _getTransformMatrix(this);
			// System.Drawing rotates by degrees and prepends by default.
			m.Rotate(rotate);
			this._setTransform(m);
		}

		/// <summary>
		/// Set Scale
		/// </summary>
		/// <param name="scaleX"></param>
		/// <param name="scaleY"></param>
		public void Scale(float scaleX, float scaleY)
		{
			Matrix m = _getTransformMatrix(this);
			m.Scale(scaleX, scaleY);
			this._setTransform(m);
		}

		/// <summary>
		/// Add scale
		/// </summary>
		/// <param name="scaleX"></param>
		/// <param name="scaleY"></param>
		public void ScaleInPlace(float scaleX, float scaleY)
		{
			Matrix m = _getTransformMatrix(this);
			// Same operation as Scale.
			m.Scale(scaleX, scaleY);
			this._setTransform(m);
		}

		/// <summary>
		/// Multiply
		/// </summary>
		/// <param name="fillmatrix"></param>
		public void Multiply(MatrixRecord fillmatrix)
		{
			// Scale and rotate of this matrix as real values, so the product stays 16.16.
			Matrix m = new Matrix(scaleX / 65536f, rotateSkew0 / 65536f, rotateSkew1 / 65536f, scaleY / 65536f, translateX, translateY);
			Matrix m2 = _getTransformMatrix(fillmatrix);
			// Prepends fillmatrix, the System.Drawing default order.
			m.Multiply(m2);
			this._setTransform(m);
		}

		/// <summary>
		/// Reset
		/// </summary>
		public void Reset()
		{
			this.scaleX = 65536;
			this.scaleY = 65536;

			this.rotateSkew0 = 0;
			this.rotateSkew1 = 0;

			this.translateX = 0;
			this.translateY = 0;
		}

		/// <summary>
		/// Set translate
		/// </summary>
		/// <param name="x"></param>
		/// <param name="y"></param>
		public void Translate(int x, int y) {
			// Adds to the current translation instead of replacing it.
			translateX += x;
			translateY += y;
		}

		#endregion

		/// <summary>
		/// Equalses the specified obj.
		/// </summary>
		/// <param name="obj">The obj.</param>
		/// <returns></returns>
		public override bool Equals(object obj)
		{
			if (obj == null)
			{
				return false;
			}
			// Casting any other type throws InvalidCastException.
			MatrixRecord f = (MatrixRecord)obj;
			return f.rotateSkew0 == this.rotateSkew0 &&	f.rotateSkew1 == this.rotateSkew1 &&
				 f.scaleX == this.scaleX && f.scaleY == this.scaleY && 
				 f.translateX == this.translateX && f.translateY == this.translateY;

		}

		#region ** IBase Members

		/// <summary>
		/// Write this data to a FSWFStream object.
		/// </summary>
		/// <param name="stream">FSWFStream to write.</param>
		public override void WriteToSWFStream(FSWFStream stream)
		{
			// An identity matrix is written as one zero byte: both flags clear and a zero
			// translate width.
			if (this.IsIdentity)
			{
				stream.WriteByte(0);
				return;
			}
			nScaleBits = _calculateBitsCount(this.scaleX, this.scaleY);
			nRotateBits = _calculateBitsCount(this.rotateSkew0, this.rotateSkew1);
			nTranslateBits = _calculateBitsCount(this.translateX, this.translateY);
				
			// Scale and rotate are each a flag, followed by a 5-bit width and two values when the
			// flag is set.
			stream.WriteBits((uint)(hasScale ? 1 : 0), 1);
			if (hasScale)
			{
				stream.WriteBits((uint)nScaleBits, 5);
				stream.WriteBits((uint)scaleX, nScaleBits);
				stream.WriteBits((uint)scaleY, nScaleBits);
			}
				
			stream.WriteBits((uint)(hasRotate ? 1 : 0), 1);
			if (hasRotate)
			{
				stream.WriteBits((uint)nRotateBits, 5);
				stream.WriteBits((uint)rotateSkew0, nRotateBits);
				stream.WriteBits((uint)rotateSkew1, nRotateBits);
			}

			// Translation is always written, even when both values are 0.
			stream.WriteBits((uint)nTranslateBits, 5);
			stream.WriteBits((uint)translateX, nTranslateBits);
			stream.WriteBits((uint)translateY, nTranslateBits);
			stream.FlushBits();
		}

		#endregion
	}

	#endregion

	#region ** MorphGradientRecord

	/// <summary>
	/// Define a morph gradient record.
	/// </summary>
	internal class MorphGradientRecord : SwfElement
	{
		#region ** Fields
		private uint ratio1;
		private SwfColor color1;
		private uint ratio2;
		private SwfColor color2;
		#endregion

		
		#region ** Constructor
		/// <summary>
		/// Initializes a new instance of the <see cref="MorphGradientRecord"/> class.
		/// </summary>
		/// <param name="ratio1">The ratio1.</param>
		/// <param name="color1">The color1.</param>
		/// <param name="ratio2">The ratio2.</param>
		/// <param name="color2">The color2.</param>
		public MorphGradientRecord(uint ratio1, SwfColor color1, uint ratio2, SwfColor color2)
		{
			// Both ratios are written as single bytes.
			if (ratio1 > 255 || ratio2 > 255)
			{
				throw new System.ArgumentOutOfRangeException(C1.Util.Localization.Localizer.GetString("Ratio must be between 0 to 255"));
			}
			this.ratio1 = ratio1;
			this.color1 = color1;
			this.ratio2 = ratio2;
			this.color2 = color2;
		}
		#endregion

		
		#region ** Properties
		/// <summary>
		/// 
		/// </summary>
		public uint Ratio1
		{
			get{return ratio1;}
			set
			{
				if (value > 255)
				{
					throw new System.ArgumentOutOfRangeException(C1.Util.Localization.Localizer.GetString("Ratio must be between 0 to 255"));
				}
				ratio1 = value;
			}
		}

		/// <summary>
		/// 
		/// </summary>
		public SwfColor Color1
		{
			get{return color1;}
			set{color1 = value;}
		}

		/// <summary>
		/// 
		/// </summary>
		public uint Ratio2
		{
			get{return ratio2;}
			set
			{
				if (value > 255)
				{
					throw new System.ArgumentOutOfRangeException(C1.Util.Localization.Localizer.GetString("Ratio must be between 0 to 255"));
				}
				ratio2 = value;
			}
		}

		/// <summary>
		/// 
		/// </summary>
		public SwfColor Color2
		{
			get{return color2;}
			set{color2 = value;}
        }

        #endregion

        /// <summary>
        /// Write this data to a FSWFStream object.
        /// </summary>
        /// <param name="stream">FSWFStream to write.</param>
        public void WriteToSWFStream(FSWFStream stream)
		{
			// Start ratio and colour first, then end ratio and colour.
			stream.WriteByte((uint)ratio1);
			color1.WriteToSWFStream(stream);
			stream.WriteByte((uint)ratio2);
			color2.WriteToSWFStream(stream);
		}
	}

	#endregion
	
	#region ** MorphGradientRecordCollection

	/// <summary>
	/// MorphGradientRecordCollection
	/// </summary>
	internal class MorphGradientRecordCollection : SwfElement
	{
		#region ** Fields

		/// <summary>
		/// Gradients collection.
		/// </summary>
		private ArrayList fGradients = new ArrayList();
		#endregion

		#region ** Constructor

		/// <summary>
		/// oh, my pal, a default constructor.
		/// </summary>
		public MorphGradientRecordCollection()
		{
		}

		#endregion

		#region ** Helpers del

		/// <summary>
		/// Caculate index for in inserting .
		/// </summary>
		/// <param name="v">ratio</param>
		/// <returns>index</returns>
		private int _getposition(uint v)
		{
			int i = 0;
			foreach (MorphGradientRecord fgr in fGradients)
			{
				// Sorted by the start ratio only; Ratio2 does not affect the order.
				if (fgr.Ratio1 >= v)
				{
					break;
				}
				i++;
			}
			return i;
		}

		#endregion

		#region ** public methods

		/// <summary>
		/// Add a instance of MorphGradientRecord
		/// </summary>
		/// <param name="v">Ratio</param>
		public void Add(MorphGradientRecord v)
		{
			// Same limit of 8 as GradientRecordCollection.
			if (fGradients.Count >= 8)
			{
				throw new Exception(C1.Util.Localization.Localizer.GetString("No more gradient record could be added, limitation is 8."));
			}
				
			int opos = _getposition(v.Ratio1);

			fGradients.Insert(opos, v);

		}

		#endregion

		#region ** IBase Members

		public void WriteToSWFStream(FSWFStream stream)
		{
			stream.WriteByte((uint)fGradients.Count);
			foreach (MorphGradientRecord fg in fGradients)
			{
				fg.WriteToSWFStream(stream);
			}
		}

		#endregion

	}

	#endregion

	#region ** StringRecord

	/// <summary>
	/// A string written to the SWF stream.
	/// </summary>
	internal class StringRecord : FlashTag
	{
		#region ** Fields
		private string text = string.Empty;
		/// <summary>
		/// Public, so it can be changed after construction. When set, a zero byte is written after
		/// the text.
		/// </summary>
		public bool nullTerminated = true;
		public bool normalizeNewlines = false;
		#endregion

		#region ** Constructor

		/// <summary>
		/// Initializes a new instance of the <see cref="StringRecord"/> class.
		/// </summary>
		/// <param name="text">The text.</param>
		public StringRecord(string text)
		{
			// Null is stored as empty here, but the Text setter accepts null.
			if (text == null)
			{
				text = string.Empty;
			}
			this.text = text;
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="StringRecord"/> class.
		/// </summary>
		/// <param name="text">The text.</param>
		/// <param name="nullend">if set to <c>true</c> the string is written null terminated.</param>
		public StringRecord(string text, bool nullend) : this(text)
		{
			this.nullTerminated = nullend;
		}

		#endregion

		#region ** Properties

		/// <summary>
		/// Gets or sets the text.
		/// </summary>
		public string Text
		{
			get { return text; }
			set { text = value; }
		}

		/// <summary>
		/// Gets the length of the text in bytes, as written in UTF-8.
		/// </summary>
		public int Length
		{
			get { return new UTF8Encoding().GetByteCount(text); }
		}

		#endregion

		/// <summary>
		/// Equalses the specified obj.
		/// </summary>
		/// <param name="obj">The obj.</param>
		/// <returns></returns>
		public override bool Equals(object obj)
		{
			if (obj == null)
			{
				return false;
			}
			StringRecord s = (StringRecord)obj;
			// normalizeNewlines is not compared.
			return s.nullTerminated == this.nullTerminated && s.text.Equals(this.text);
		}

		#region ** IBase Members

		/// <summary>
		/// Write this data to a FSWFStream object.
		/// </summary>
		/// <param name="stream">FSWFStream to write.</param>
		public override void WriteToSWFStream(FSWFStream stream)
		{
			if (normalizeNewlines)
			{
				char[] chars = text.ToCharArray();
				ArrayList list = new ArrayList();
				for (int i = 0; i < chars.Length; i++)
				{
					char ch = chars[i];
					// drop the line feed of a CR LF pair
					if (i < 1 || ch != '\n' || chars[i - 1] != '\r')
					{
						list.Add(ch);
					}
				}
				chars = (char[])list.ToArray(typeof(char));
				// This path writes UTF-8, so one character can take several bytes.
				UTF8Encoding encoding = new UTF8Encoding();
				byte[] bytes = encoding.GetBytes(chars);
				foreach (byte b in bytes)
				{
					stream.WriteByte(b);
				}
			}
			else
			{
				char[] chars = text.ToCharArray();
				foreach (byte b in new UTF8Encoding().GetBytes(chars))
				{
					// UTF-8 as in the branch above: SWF 6 and later read every string so.
					stream.WriteByte(b);
				}
			}
			if (nullTerminated)
			{
				stream.WriteByte(0);
			}
		}

		#endregion
	}

	#endregion
}
