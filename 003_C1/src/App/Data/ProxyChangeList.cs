using System;
using System.Collections;
using System.ComponentModel;

namespace App.Data
{
	/// <summary>
	/// One list that shows a row: the list (a view of a parent row, or a bound table source) and the
	/// row's position in it.
	/// </summary>
	internal class ProxyChangeEntry
	{
		private IDataRowHost proxyRowset;
		private int rowNo;

		internal ProxyChangeEntry(IDataRowHost proxyRowset, int rowNo)
		{
			this.proxyRowset = proxyRowset;
			this.rowNo = rowNo;
		}

		internal IDataRowHost ProxyRowset
		{
			get { return proxyRowset; }
		}

		internal int RowNo
		{
			get { return rowNo; }
			set { rowNo = value; }
		}
	}

	/// <summary>
	/// The lists a row is shown in, each at most once, so that a change of the row reaches every
	/// list holding it.
	/// </summary>
	internal class ProxyChangeList : CollectionBase
	{
		[System.Runtime.CompilerServices.IndexerName("Item")]
		internal ProxyChangeEntry this[int index]
		{
			get { return (ProxyChangeEntry)List[index]; }
		}

		/// <summary>
		/// The row is the one that owns this list. A list that already holds it only gets the row's
		/// new position.
		/// </summary>
		internal void AddEntry(IDataRowHost proxyRowset, DataItem row, int rowNo)
		{
			foreach (ProxyChangeEntry entry in List)
			{
				if (entry.ProxyRowset == proxyRowset)
				{
					entry.RowNo = rowNo;
					return;
				}
			}
			List.Add(new ProxyChangeEntry(proxyRowset, rowNo));
		}

		internal void RemoveProxy(IDataRowHost proxyRowset)
		{
			for (int i = List.Count - 1; i >= 0; i--)
			{
				if (this[i].ProxyRowset == proxyRowset)
					List.RemoveAt(i);
			}
		}

		/// <summary>
		/// Passes a change of the row to every list at the row's position there. A copy is walked,
		/// because a list may reload and relink its rows while it handles the change.
		/// </summary>
		internal void FireChangeNotification(ListChangedType changeType)
		{
			ProxyChangeEntry[] entries = new ProxyChangeEntry[List.Count];
			List.CopyTo(entries, 0);
			foreach (ProxyChangeEntry entry in entries)
				entry.ProxyRowset.FireChangeNotification(changeType, entry.RowNo);
		}
	}
}
