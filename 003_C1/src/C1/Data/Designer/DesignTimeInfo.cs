/*
 * Holds a designer element's position and size in one Rectangle and reports each property change
 * through SchemaManager.NotifyDesignTimeInfoChangeComplete with the object stored in Owner.
 * SetBounds writes all four values at once without notifying, while each setter notifies on its
 * own change.
 */
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing;
using C1.Data.SchemaObjects;

namespace C1.Data.Designer
{
	[EditorBrowsable(EditorBrowsableState.Never)]
	public class DesignTimeInfo
	{
		private Rectangle _rect;

		public void SetBounds(int left, int top, int width, int height)
		{
			_rect.X = left;
			_rect.Y = top;
			_rect.Width = width;
			_rect.Height = height;
		}
		
		object _instance;
		internal object Owner{
			get{ return _instance;}
			set{ _instance = value;}
		}

		public int Left
		{
			get {return _rect.X;}
			set 
			{
				// Left and Top are clamped to the range -32768 to 32768; for example setting Left
				// to 40000 stores 32768. Width and Height are stored as given.
				if( value > 32768)
					value = 32768;

				if( value < -32768)
					value = -32768;

				_rect.X=value;
				SchemaManager.NotifyDesignTimeInfoChangeComplete(_instance);
			}
		}
		
		public int Top
		{
			get {return _rect.Y;}
			set 
			{
				if( value > 32768)
					value = 32768;
				if( value < -32768)
					value = -32768;
				
				_rect.Y=value;
				SchemaManager.NotifyDesignTimeInfoChangeComplete(_instance);
			}
		}
		
		public int Width
		{
			get {return _rect.Width;}
			set 
			{
				_rect.Width=value;
				SchemaManager.NotifyDesignTimeInfoChangeComplete(_instance);
			}
		}
		
		public int Height
		{
			get {return _rect.Height;}
			set 
			{
				_rect.Height=value;
				SchemaManager.NotifyDesignTimeInfoChangeComplete(_instance);
			}
		}

		/// <summary>
		/// Right and Bottom are derived from the rectangle (X + Width, Y + Height) and have no
		/// setters.
		/// </summary>
		public int Right
		{
			get {return _rect.Right;}
		}
		
		public int Bottom
		{
			get {return _rect.Bottom;}
		}
	
	}
}
