using System;
using System.Collections;
using System.Windows.Forms;
using System.ComponentModel;

namespace C1.Data.Designer.Common
{
	/// <summary>
	/// Allows for Custom Draw On Items,
	/// Uses its own OnItemDraw2 All Necessary events are routed to this event.
	/// Make sure you use this one, if not, the drawing may have issues.
	/// </summary>
	public class CheckedListBox2 : System.Windows.Forms.CheckedListBox
	{
		public delegate void DrawItemEventHandler(object sender, DrawItemEventArgs e);

		/// <summary>
		/// This DrawMode is only kept in this field and is never passed to the base list box.
		/// </summary>
		private DrawMode m_DrawMode=DrawMode.Normal;
		public event DrawItemEventHandler OnItemDraw2;

		/// <summary>
		/// Tags are kept as two parallel lists, one of item indexes and one of values at the same
		/// position; they are keyed by index, not by item, so they do not move when items are
		/// inserted or removed.
		/// </summary>
		private ArrayList ItemTagIndex=new ArrayList();
		private ArrayList ItemTagValue=new ArrayList();

		public CheckedListBox2() : base()
		{
		}

		[System.ComponentModel.Browsable(true)]
		public override DrawMode DrawMode
		{
			get{ return m_DrawMode; }
			set{ m_DrawMode = value; }
		}

		/// <summary>
		/// All item drawing goes through OnItemDraw2; with no handler attached, nothing is drawn
		/// for the item.
		/// </summary>
		protected override void OnDrawItem(DrawItemEventArgs e)
		{
			if(OnItemDraw2!=null)
			{
				OnItemDraw2(this, e);
			}
		}

		public void SetItemTagValue(int index, object tagInfo)
		{
			// Indexes outside the current item range are ignored and nothing is stored.
			if(index>Items.Count-1 || index<0) return;
			int idx=ItemTagIndex.IndexOf(index);
			if(idx>=0)
			{
				ItemTagValue[idx]=tagInfo;
				return;
			}
			ItemTagIndex.Add(index);
			ItemTagValue.Add(tagInfo);
		}

		public object GetItemTagValue(int index)
		{
			int idx=ItemTagIndex.IndexOf(index);
			// Items without a tag give null, the same as an item whose tag was set to null.
			if(idx==-1) return null;
			return ItemTagValue[idx];
		}

	}
}
