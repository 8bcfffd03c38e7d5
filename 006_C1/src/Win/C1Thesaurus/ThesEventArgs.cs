using System;

namespace C1.Win.C1Thesaurus
{
	/// <summary>
	/// Specialized event arguments object for BadWord event. Type of the problem
	/// can be determined using Problem property. 
	/// </summary>
	public class NotFoundEventArgs : EventArgs 
	{
		private ProblemEnum m_Problem;

		/// <summary>
		/// Initializes an instance of the NotFoundEventArgs class.
		/// </summary>
		public NotFoundEventArgs() 
		{
			m_Problem = ProblemEnum.NotInThes;
		}
			
		/// <summary>
		/// Initializes an instance of the NotFoundEventArgs class with
		/// a given problem type.
		/// </summary>
		/// <param name="problem">The ProblemEnum.</param>
		public NotFoundEventArgs(ProblemEnum problem) 
		{
			m_Problem = problem;
		}

		/// <summary>
		/// This property will return / set the ProblemEnum type.
		/// </summary>
		public ProblemEnum Problem 
		{
			get 
			{
				return m_Problem;
			}
			set 
			{
				m_Problem = value;
			}
		}
	}

	/// <summary>
	/// Specialized event arguments object for the Complete event. The 
	/// Cancelled property indicates whether or not the operation completed successfully.
	/// </summary>
	public class CompleteEventArgs : EventArgs 
	{
		private bool m_Cancelled;

		/// <summary>
		/// Initializes an instance of the CompleteEventArgs class.
		/// </summary>
		public CompleteEventArgs() 
		{
			m_Cancelled = false;
		}

		/// <summary>
		/// Initializes an instance of the CompleteEventArgs class.
		/// </summary>
		/// <param name="status">Cancelled enum value.</param>
		public CompleteEventArgs(bool status) 
		{
			m_Cancelled = status;
		}

		/// <summary>
		/// This property will return / set the Cancelled status.
		/// </summary>
		public bool Cancelled 
		{
			get 
			{
				return m_Cancelled;
			}
			set 
			{
				m_Cancelled = value;
			}
		}
	}

	/// <summary>
	/// Specialized event arguments object for the Suggestion event. The Index and Cancel
	/// properties can be altered within the Suggestion event to instruct the
	/// word engine to suggest another similar word, or cancel the operation.
	/// </summary>
	public class SuggestionEventArgs : EventArgs 
	{
		private int m_Index;
		private bool m_Cancel;

		/// <summary>
		/// Initializes an instance of the SuggestionEventArgs class.
		/// </summary>
		public SuggestionEventArgs() 
		{
			m_Cancel = false;
			m_Index = -1;
		}

		/// <summary>
		/// Initializes an instance of the SuggestionEventArgs class.
		/// </summary>
		/// <param name="index">Index value.</param>
		/// <param name="cancel">Cancel Status.</param>
		public SuggestionEventArgs(int index, bool cancel) 
		{
			m_Index = index;
			m_Cancel = cancel;
		}

		/// <summary>
		/// This property will return / set the Index value.
		/// </summary>
		public int Index 
		{
			get 
			{
				return m_Index;
			}
			set 
			{
				m_Index = value;
			}
		}

		/// <summary>
		/// This property will return / set the Cancel status.
		/// </summary>
		public bool Cancel 
		{
			get 
			{
				return m_Cancel;
			}
			set 
			{
				m_Cancel = value;
			}
		}
	}	

	/// <summary>
	/// Specialized event arguments object for the ThesError event. This event 
	/// lets your code know about all errors that occur.
	/// </summary>
	public class ThesErrorEventArgs : EventArgs 
	{
		private ErrorTypeEnum m_ErrorType;
		private string m_ErrorDesc;

		/// <summary>
		/// Initializes an instance of the ThesErrorEventArgs class.
		/// </summary>
		public ThesErrorEventArgs() 
		{
			m_ErrorDesc = "";
			m_ErrorType = ErrorTypeEnum.NoErrors;
		}

		/// <summary>
		/// Initializes an instance of the ThesEventArgs class.
		/// </summary>
		/// <param name="errorType">The ErrorTypeEnum.</param>
		/// <param name="errorDesc">The description.</param>
		public ThesErrorEventArgs(ErrorTypeEnum errorType, string errorDesc) 
		{
			m_ErrorType = errorType;
			m_ErrorDesc = errorDesc;
		}

		/// <summary>
		/// This property will return / set the ErrorTypeEnum type we encountered.
		/// </summary>
		public ErrorTypeEnum ErrorType 
		{
			get 
			{
				return m_ErrorType;
			}
			set 
			{
				m_ErrorType = value;
			}
		}

		/// <summary>
		/// This property will return / set a description of the error encountered
		/// </summary>
		public string ErrorDesc 
		{
			get 
			{
				return m_ErrorDesc;
			}
			set 
			{
				m_ErrorDesc = value;
			}
		}
	}
}
