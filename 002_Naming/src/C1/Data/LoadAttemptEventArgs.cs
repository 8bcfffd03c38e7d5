/*
 * Carries an attempt name, caller-supplied user data and a first-attempt flag to event handlers.
 * Handled starts true and a handler may change it, while UserData and IsFirstAttempt are fixed at
 * construction.
 */
using System;
using System.Data.OleDb;
using System.Windows.Forms;
using System.Web;

namespace C1.Data
{
	/// <summary>
	/// Event data describing a named attempt with attached user data.
	/// </summary>
	internal class LoadAttemptEventArgs : System.EventArgs
	{
		internal LoadAttemptEventArgs( string name , object userData, bool firstAttempt)
		{
			_name = name;
			_userData = userData;
			_firstAttempt = firstAttempt;
		}

		private string _name = "";
		private bool _handled = true;
		private object _userData;
		private bool _firstAttempt;

		internal bool Handled 
		{
			get { return _handled; }
			set { _handled = value; }
		}
		
		internal string AttemptName 
		{
			get { return _name; }
			set { _name = value; }
		}

		internal object UserData
		{
			get { return _userData; }
		}

		internal bool IsFirstAttempt
		{
			get { return _firstAttempt;}
		}
	}
}
