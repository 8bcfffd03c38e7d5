/*
 * A combo box whose items pair a display string with a value, and which completes typed text
 * against those values. Key presses open the list, and each key release not already handled starts
 * a one-second timer. When the timer fires, the first item whose value begins with the typed text
 * is selected, and the typed text and caret are put back. The _changing flag makes
 * OnSelectedIndexChanged ignore selections made by the code itself. The _processed flag keeps the
 * key release that follows a handled selection from starting the timer.
 */
namespace C1.Data.Designer.Common
{	
	using System;
	using System.Resources;
	using System.ComponentModel;
	using System.Windows.Forms;
	using System.Collections;

	#region class C1IntelliComboBox
	public class C1IntelliComboBox: ComboBox
	{
		private Container components = null;
		private System.Windows.Forms.Timer _timer = new Timer();
        private EventHandler _onTimeout;
        private bool _changing = false;
		private bool _processed = false;
		private ArrayList _matches = new ArrayList();
		/// <summary>
		/// Returned by SelectedItem when nothing is selected; the same instance is refilled from
		/// Text on each such call, so a caller holding it sees later changes.
		/// </summary>
		private ListPair _valuePair = new ListPair("", "");
		private string _selectedValue = "";
		#region "ListPair"
		public class ListPair
		{
			private object _itemValue;
			private string _itemString = "";
			
			public ListPair(string strVal, object value) 
			{
				_itemValue = value;
				_itemString = strVal;
			}

			public override string ToString()
			{
				return _itemString;
			}

			public object Value
			{
				get
				{
					return _itemValue;
				}

				set
				{
					_itemValue = value;
				}
			}

			public string StringValue
			{
				get
				{
					return _itemString;
				}

				set
				{
					_itemString = value;
				}
			}
		}
		#endregion
		public C1IntelliComboBox(IContainer container)
		{
			container.Add(this);
			InitializeComponent();
			Init();
		}
		public C1IntelliComboBox()
		{
			InitializeComponent();
			Init();
		}

		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			components = new System.ComponentModel.Container();
		}
		private void SetSelectedValueText()
		{
			Text = _selectedValue;
		}
		protected override void OnSelectedIndexChanged(System.EventArgs e)
		{
			base.OnSelectedIndexChanged (e);
			if(_changing)
				return;
			ListPair p = (ListPair)SelectedItem;
			// A value that is not a string becomes null here.
			this._selectedValue = p.Value as string;
			// Queued rather than run now, so Text is set after the combo box has finished its own
			// selection handling, which would otherwise overwrite it.
			BeginInvoke(new MethodInvoker(SetSelectedValueText));
			// Stops the key release that caused this selection, such as an arrow key, from
			// starting the completion timer.
			_processed = true;
		}
		protected override void OnKeyUp(System.Windows.Forms.KeyEventArgs e)
		{
			base.OnKeyUp (e);
			if(!_processed)
				_timer.Enabled = true;
			_processed = false;
		}
		
		protected override void OnKeyDown(System.Windows.Forms.KeyEventArgs e)
		{
			base.OnKeyDown (e);
			// Enter in an open list makes the highlighted item's value the Text. _changing keeps
			// the resulting selection change from also queuing a Text update, and _processed keeps
			// the matching key release from starting the timer.
			if(e.KeyCode == Keys.Enter && DroppedDown)
			{
				_changing = true;
				ListPair p = (ListPair)SelectedItem;
				string strVal = (string)p.Value;
				DroppedDown = false;
				Text = strVal;
				_changing = false;
				_processed = true;
				return;
			}
			if(e.Control || e.Alt)
				return;

			// Key codes above Keys.Z, such as numeric keypad and function keys, do not open the
			// list.
			if(e.KeyValue > 0x5a)
				return;

			DroppedDown = true;
		}
		protected void Init()
		{
			_timer.Interval = 1000;
			_onTimeout = new EventHandler(OnTimerElapsed);
			_timer.Tick+=_onTimeout;
		}
		protected void OnTimerElapsed(object sender, EventArgs e)
		{
			// Disabled first, so each pause in typing triggers a single lookup.
			_timer.Enabled = false;
			int index = CurrentMatch;
			if(index > -1)
			{
				string text = Text;
				_changing = true;
				try
				{
					SuspendLayout();
					int pos = SelectionStart;
					// Selecting the item replaces Text with its string, so the typed text and
					// caret position saved above are restored. _changing stops
					// OnSelectedIndexChanged from queuing its own Text update.
					this.SelectedIndex = index;
					Text = text;
					this.SelectionStart = pos;
					ResumeLayout();
								
				}
				finally
				{
					_changing = false;
				}
			}
		}
		
		internal void AddItem( string strVal, object val)
		{
			base.Items.Add(new ListPair(strVal, val));
		}
		
		internal void ClearItems()
		{
			Items.Clear();
			SelectedIndex = -1;
			_valuePair.Value = "";
			_valuePair.StringValue = "";
			Text = "";
		}
		protected int CurrentMatch
		{
			get
			{
				// Matches each item's value, not its display string, by prefix: typed "cu" picks
				// the first item whose value starts with "cu", such as "customer".
				if( Text.Length == 0)
					return -1;
				for(int i = 0; i < base.Items.Count; i++)
				{
					string s = ((ListPair)base.Items[i]).Value.ToString();
					if(s.IndexOf(Text) == 0)
						return i;
				}
				return -1;
			}
		}
		public new object SelectedItem
		{
			get
			{
				if(SelectedIndex > -1)
					return base.SelectedItem;
				_valuePair.StringValue = Text;
				_valuePair.Value = Text;
				return _valuePair;
			}
			set
			{
				base.SelectedItem = value;
			}
		}
	}
	#endregion

}
