/*
 * Carries the parameters of one segmented fetch from a table or view: the segment size, the key to
 * position from, a sort string, and bof and eof flags.
 */
using System;
using System.ComponentModel;
using System.Runtime.InteropServices;

namespace App.Data
{
	[Serializable]
	[EditorBrowsable(EditorBrowsableState.Never)]
	[ComVisible(false)]
	public class VirtualFetchInfo
	{
		private int mSegmentSize;
		private KeyValue mKeyValue;
		private string mTableViewName = "";
		private bool mBof = false;
		private bool mEof = false;
		private string mSort = "";

		/// <summary>
		/// Bof and Eof are not set here and start false.
		/// </summary>
		public VirtualFetchInfo(string tableViewName, int segmentSize, KeyValue keyValue, string sort)
		{
			this.mTableViewName = tableViewName;
			this.mSegmentSize = segmentSize;
			this.mKeyValue = keyValue;
			this.mSort = sort;
		}
		public string TableViewName{get{return this.mTableViewName;}set{this.mTableViewName = value;}}
		public int SegmentSize{get{return this.mSegmentSize;}set{this.mSegmentSize = value;}}
		public KeyValue KeyValue{get{return this.mKeyValue;}set{this.mKeyValue = value;}}
		public bool Bof{get{return this.mBof;}set{this.mBof = value;}}
		public bool Eof{get{return this.mEof;}set{this.mEof = value;}}
		public string Sort{get{return this.mSort;}set{this.mSort = value;}}
	}
}
