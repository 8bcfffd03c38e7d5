using System;
using System.Drawing;
using System.ComponentModel;
using System.Collections.Specialized;
using System.Runtime.InteropServices;
using System.ComponentModel.Design;
using System.Reflection;
using System.Windows.Forms.Design;
using System.IO;
using System.Windows.Forms;

using C1.Util.Localization;
using C1.Win.C1Spell;


namespace C1.Win.C1Thesaurus
{
	//-----------------------------------------------
	//Design time support classes 
	public class C1ThesaurusDesigner : System.ComponentModel.Design.ComponentDesigner
	{
		/// <summary>
		/// Holds the component so that the About verb can pass it to the about box.
		/// </summary>
		private System.Reflection.Assembly m_assem;
		private System.ComponentModel.Component m_component;
		
		//Verb to show version info
		private void OnEditVersion(object sender, EventArgs e) 
		{
			ProviderInfo.ShowAboutBox(m_component);
		}

		
		/// <summary>
		/// Intercepts Component.Initalize()
		/// </summary>
		/// <param name="component"></param>
		public override void Initialize(IComponent component) 
		{
			base.Initialize (component);				
			m_component = this.Component as System.ComponentModel.Component;	
			m_assem = System.Reflection.Assembly.GetAssembly(component.GetType());							
			// Adds an About entry to the component's design-time verb menu.
			Verbs.Add(new DesignerVerb(Localizer.GetString("About VelteNor C1Thesaurus..."), new EventHandler(OnEditVersion)));
		}						
	}

	//-----------------------------------------------

	//=========================================================================
	[
	LicenseProvider(typeof(ProviderInfo)),
	Designer(typeof(C1.Win.C1Thesaurus.C1ThesaurusDesigner)),
	ToolboxItem(true),
	ToolboxBitmap(typeof(C1Thesaurus)),
	ComVisible(true)
	] 
	public class C1Thesaurus : System.ComponentModel.Component, IThesaurus
	{
		#region Private data members
		
		private System.ComponentModel.Container components = null;
		
		private ThesaurusFile m_Thes = null;
		private string m_MainThesFile;
		private string m_TheLookupFile;

		private bool m_ThesIsOpen;

		internal StringCollection synonyms;
		
		internal int synonymCount;

		internal string checkedWord = String.Empty;
		internal string changedWord = String.Empty;

		private LanguageEnum m_ThesaurusLanguage;
		private int m_ThesaurusVersion;

		internal bool dialogCancelled;

		internal ErrorTypeEnum lastError;

		private Font m_Font;
		
		internal string optionBtnCaption;
		private bool m_OptionVisible;
		private bool m_HelpVisible;
		private AutomaticDialogEnum m_DisplayDialog;

		
		//-------------------------------------------------------
		private ThesaurusDialog m_Dialog = null;
		private DialogProperty m_DialogProperty;
        
		//-------------------------------------------------------
		// Events
		private BadWordEventHandler m_BadWord;
		private EventHandler m_HelpButton;
		private EventHandler m_OptionButton;
		private CompleteEventHandler m_Complete;
		private EventHandler m_Changed;
		private SuggestionEventHandler m_Suggestion;
		private ThesErrorEventHandler m_ThesError;
		//-------------------------------------------------------

		//for licensing
		private System.ComponentModel.License licence = null;
		/// <summary>
		/// This is captured when the field is initialized, during construction, so it is the
		/// assembly that created the component.
		/// </summary>
		private readonly Assembly _callingAssembly = System.Reflection.Assembly.GetCallingAssembly();
		#endregion

		#region Constructors

		public C1Thesaurus()
		{
			  // Validation runs before any other setup, so a failed license stops the constructor
			  // before defaults are set.
			  licence = LicenseManager.Validate(typeof(C1Thesaurus),this);
			
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();
			SetProperties(); 

		}

		#endregion

		#region Private methods

		/// <summary>
		/// This function sets the control's properties to their default or initial state.
		/// (The initial or default state is specified in the documentation of each property)
		/// </summary>
		private void SetProperties() 
		{
			m_Thes = null;
			m_MainThesFile = "";
			m_TheLookupFile = "";
			
			m_Font = new Font(FontFamily.GenericSansSerif, 8.25F);

			m_OptionVisible = false;
			m_HelpVisible = false;

			m_DisplayDialog = AutomaticDialogEnum.EnglishDialog;

			m_ThesIsOpen = false;

			synonyms = null;
			synonymCount = 0;

			m_Dialog = null;

			checkedWord = String.Empty;
			changedWord = String.Empty;
			
			m_ThesaurusLanguage = LanguageEnum.LangEnglish;
			m_ThesaurusVersion = 1;

			dialogCancelled = false;

			m_DialogProperty = new DialogProperty();

			lastError = ErrorTypeEnum.NoErrors;
		}
		#endregion

		#region Public interface


		/// <summary>
		/// Returns the callingAssembly
		/// </summary>
		/// <returns>Assembly</returns>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public virtual Assembly GetCallingAssembly()
		{
			return _callingAssembly;
		}

		/// <summary>
		/// Sets the filename of the Thesaurus file to open.
		/// </summary>
		[LocalizedDescription("Sets or returns the fully qualified filename of the main thesaurus file.")]
		[Browsable(true)]
		[LocalizedCategory("Misc")]
		public string MainThesFile
		{
			get 
			{
				return m_MainThesFile;
			}
			set 
			{
				// A null value throws NullReferenceException here, unlike OptionBtnCaption, which
				// accepts null.
				m_MainThesFile = value.Trim();	
			}
		}

		/// <summary>
		/// Returns the synonym collection found for the word.
		/// </summary>
		[LocalizedDescription("Returns the synonym collection found for the word.")]
		[Browsable(false)]
		public StringCollection Synonyms 
		{
			get
			{
				return synonyms;
			}
		}

		/// <summary>
		/// Returns the synonym chosen as a replacement for the CheckWord method 
		/// following a thesaurus check.
		/// </summary>
		[LocalizedDescription("Returns the synonym chosen as a replacement for the CheckWord method following a thesaurus check.")]
		[Browsable(false)]
		public string ChangedWord
		{
			get
			{
				return changedWord;
			}
		}

		/// <summary>
		/// Returns the language of the words in the current main thesaurus file.
		/// </summary>
		[LocalizedDescription("Returns the language of the words in the current main thesaurus file.")]
		[Browsable(false)]
		public LanguageEnum ThesaurusLanguage
		{
			get
			{
				return m_ThesaurusLanguage;
			}
		}

		/// <summary>
		/// Returns the version the current main thesaurus file.
		/// </summary>
		[LocalizedDescription("Returns the version the current main thesaurus file.")]
		[Browsable(false)]
		public int ThesaurusVersion
		{
			get
			{
				return m_ThesaurusVersion;
			}
		}

		/// <summary>
		/// Returns the code of the last error that occurred on the control.
		/// </summary>
		[LocalizedDescription("Returns the code of the last error that occurred on the control.")]
		[Browsable(false)]
		public ErrorTypeEnum LastThesError
		{
			get
			{
				return lastError;
			}
		}
		
		/// <summary>
		/// Sets or returns whether the dialog box will be used and the 
		/// language that should be used to display it.
		/// </summary>
		[LocalizedCategory("Dialog")]
		[Browsable(true)]
		[LocalizedDescription("Sets or returns whether the synonym dialog box will be used and the language that should be used to display it.")]
		[DefaultValue(AutomaticDialogEnum.EnglishDialog)]
		public AutomaticDialogEnum AutomaticDialog
		{
			get 
			{
				return m_DisplayDialog;
			}
			set 
			{
				m_DisplayDialog = value;
			}
		}
		
		/// <summary>
		/// Sets or returns the title, font and location of the dialog box.
		/// </summary>
		[LocalizedCategory("Dialog")]
		[Browsable(true)]
		[LocalizedDescription("Sets or returns the title, font and location of the synonym dialog box.")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public DialogProperty DialogProp
		{
			get 
			{
				return m_DialogProperty;
			}
		}

		/// <summary>
		/// Sets or the caption of the option button on the dialog box.
		/// </summary>
		[LocalizedCategory("Dialog")]
		[Browsable(true)]
		[LocalizedDescription("Sets or returns the caption of the Option button on the synonym dialog box.")]
		[DefaultValue("")]
		public string OptionBtnCaption
		{
			get 
			{
				return optionBtnCaption;
			}
			set 
			{
				optionBtnCaption = (value!=null ? value.Trim() : value);
			}
		}
		
		/// <summary>
		/// Sets or returns if the option button is visible on the dialog box.
		/// </summary>
		[LocalizedCategory("Dialog")]
		[Browsable(true)]
		[LocalizedDescription("Sets or returns if the Option button is visible on the synonym dialog box.")]
		[DefaultValue(false)]
		public bool OptionBtnVisible
		{
			get 
			{
				return m_OptionVisible;
			}
			set 
			{
				m_OptionVisible = value;
			}
		}
				
		/// <summary>
		/// Sets of returns if the help button is visbile on the dialog box.
		/// </summary>
		[LocalizedDescription("Sets or returns if the Help button is visible on the synonym dialog box.")]
		[Browsable(true)]
		[LocalizedCategory("Dialog")]
		[DefaultValue(false)]
		public bool HelpBtnVisible
		{
			get 
			{
				return m_HelpVisible;
			}
			set 
			{
				m_HelpVisible = value;
			}
		}
		
		/// <summary>
		/// Sets a word to be looked up in the thesaurus.
		/// </summary>
		[Browsable(false)]
		[LocalizedDescription("Sets a word to be looked up in the thesaurus.")]
		public string CheckWord(string word)
		{				
			// Only the first word of the trimmed input is looked up; the text after it is kept and
			// added back after the replacement.
			checkedWord = WordUtil.GetFirstWord(word.Trim());
			// The position is looked up in the untrimmed input, so leading spaces are counted. For
			// example, "  fast car" gives "fast" at index 2, and the ending is " car".
			int CharPos = word.IndexOf(checkedWord);
			string WordEnding = word.Remove(0, CharPos + checkedWord.Length);

			//--------------------------
			LookupWord(checkedWord);
			//--------------------------
							
			if (changedWord.Trim().Length == 0) 
			{
				return word;
			}
			return changedWord + WordEnding;

		}
		#endregion

		#region Events
			
		/// <summary>
		/// Fired when the word being checked is not found in the main thesaurus file.
		/// </summary>
		[LocalizedDescription("Fired when the word being checked is not found in the main thesaurus file.")]
		public event BadWordEventHandler NotFound 
		{
			add 
			{
				// The add and remove accessors wrap value in a new delegate, and removal still
				// works because delegates compare by target and method.
				m_BadWord += new BadWordEventHandler(value);
			}
			remove 
			{
				m_BadWord -= new BadWordEventHandler(value);
			}
		}

		
		/// <summary>
		/// Fires the NotFound event
		/// </summary>
		/// <param name="e"></param>
		protected internal virtual void OnBadWord(NotFoundEventArgs e)
		{
			//Raise the Event wrapper
			if (m_BadWord != null)
				m_BadWord(this,e);
		}

		
		/// <summary>
		/// Fired when the Help button on the dialog box is clicked.
		/// </summary>
		[LocalizedDescription("Fired when the Help button on the synonym dialog box is clicked.")]
		public event EventHandler HelpBtnClick 
		{
			add 
			{
				m_HelpButton += new EventHandler(value);
			}
			remove 
			{
				m_HelpButton -= new EventHandler(value);
			}
		}

		/// <summary>
		/// Fires the HelpBtnClick event
		/// </summary>
		/// <param name="e"></param>
		protected internal virtual void OnHelpBtnClick(EventArgs e)
		{
			//Raise the Event wrapper
			if (m_HelpButton != null)
				m_HelpButton(this,e);
		}

		/// <summary>
		/// Fired when the Options button on the dialog box is clicked.
		/// </summary>
		[LocalizedDescription("Fired when the Options button on the synonym dialog box is clicked.")]
		public event EventHandler OptionBtnClick 
		{
			add 
			{
				m_OptionButton += new EventHandler(value);
			}
			remove 
			{
				m_OptionButton -= new EventHandler(value);
			}
		}

		
		/// <summary>
		/// Fires the OptionBtnClick event
		/// </summary>
		/// <param name="e"></param>
		protected internal virtual void OnOptionBtnClick(EventArgs e)
		{
			//Raise the Event wrapper
			if (m_OptionButton != null)
				m_OptionButton(this,e);
		}

		/// <summary>
		/// Fired after the thesaurus check is performed.
		/// </summary>
		[LocalizedDescription("Fired after the thesaurus check is performed.")]
		public event CompleteEventHandler Complete 
		{
			add 
			{
				m_Complete += new CompleteEventHandler(value);
			}
			remove 
			{
				m_Complete -= new CompleteEventHandler(value);
			}
		}

		/// <summary>
		/// Fires the Complete event
		/// </summary>
		/// <param name="e"></param>
		protected internal virtual void OnComplete(CompleteEventArgs e)
		{
			//Raise the Event wrapper
			if (m_Complete != null)
				m_Complete(this,e);
		}

		/// <summary>
		/// Fired when the user pressed the replace button on the synonym dialog box.
		/// </summary>
		[LocalizedDescription("Fired to indicate that the user pressed the Replace button on the synonym dialog box.")]
		public event EventHandler Changed 
		{
			add 
			{
				m_Changed += new EventHandler(value);
			}
			remove 
			{
				m_Changed -= new EventHandler(value);
			}
		}

		/// <summary>
		/// Fires the Changed event
		/// </summary>
		/// <param name="e"></param>
		protected internal virtual void OnChanged(EventArgs e)
		{
			//Raise the Event wrapper
			if (m_Changed != null)
				m_Changed(this,e);
		}

		/// <summary>
		/// Fired after each synonym is added to the synonym collection.
		/// </summary>
		[LocalizedDescription("Fired after each synonym is added to the Synonym collection.")]
		public event SuggestionEventHandler Suggestion 
		{
			add 
			{
				m_Suggestion += new SuggestionEventHandler(value);
			}
			remove 
			{
				m_Suggestion -= new SuggestionEventHandler(value);
			}
		}

		/// <summary>
		/// Fires the Suggestion event
		/// </summary>
		/// <param name="e"></param>
		protected internal virtual void OnSuggestion(SuggestionEventArgs e)
		{
			//Raise the Event wrapper
			if (m_Suggestion != null)
				m_Suggestion(this,e);
		}
		
		/// <summary>
		/// Fired when an error occurs.
		/// </summary>
		[LocalizedDescription("Fired when an error occurs.")]
		public event ThesErrorEventHandler ThesError 
		{
			add 
			{
				m_ThesError += new ThesErrorEventHandler(value);
			}
			remove 
			{
				m_ThesError -= new ThesErrorEventHandler(value);
			}
		}

		/// <summary>
		/// Fires the ThesError event
		/// </summary>
		/// <param name="e"></param>
		protected internal virtual void OnThesError(ThesErrorEventArgs e)
		{
			//Raise the Event wrapper
			if (m_ThesError != null)
				m_ThesError(this,e);
		}
		
		//--------------------------------------------------------------------------------

		/// <summary>
		/// An internal handler for the ThesError event. We want descriptions sent using the 
		/// event to contain English strings, and we convert them here based on the ErrorType.
		/// If a user has provided their own handler, it will be called after ours.
		/// </summary>
		private void MyThesError(object sender, ThesErrorEventArgs e)
		{
			switch (e.ErrorType) 
			{
				case ErrorTypeEnum.CanNotFindFile:
					lastError = ErrorTypeEnum.CanNotFindFile;
					e.ErrorDesc = Localizer.GetString("Thesaurus file not found.");
					break;
		
				case ErrorTypeEnum.CanNotOpenFile:
					lastError = ErrorTypeEnum.CanNotOpenFile;
					e.ErrorDesc = Localizer.GetString("Cannot open thesaurus file.");
					break;
		
				case ErrorTypeEnum.WrongFileVersion:
					lastError = ErrorTypeEnum.WrongFileVersion;
					e.ErrorDesc = Localizer.GetString("Wrong thesaurus version.");
					break;
		
				case ErrorTypeEnum.InvalidFile:
					lastError = ErrorTypeEnum.InvalidFile;
					e.ErrorDesc = Localizer.GetString("Invalid thesaurus file.");
					break;
					
				default:
					break;
			}
			OnThesError(e);
		}

		/// <summary>
		/// Start up the Thes engine.
		/// </summary>
		/// <returns></returns>
		private bool StartThes()
		{
			// set up the name of the Thesaurus file.
			if(m_MainThesFile != String.Empty)
			{
				m_TheLookupFile = m_MainThesFile;
			}
			else
			{
				// Try to find the default one if the developer hasn't provided one.
				
				m_TheLookupFile = System.Environment.SystemDirectory + "\\" + "c1th_ae.the";
				if(!System.IO.File.Exists(m_TheLookupFile))
				{
					m_TheLookupFile = System.Environment.CurrentDirectory + "\\" + "c1th_ae.the";
					if(!System.IO.File.Exists(m_TheLookupFile))
					{
						// The assembly-folder path is used even if the file is missing there; Open
						// then reports the error through ThesError.
						m_TheLookupFile = System.Reflection.Assembly.GetAssembly(this.GetType()).Location;
						if(m_TheLookupFile != String.Empty)
						{
							m_TheLookupFile = m_TheLookupFile.Substring(0, m_TheLookupFile.LastIndexOf('\\')) + "\\" + "c1th_ae.the";
						}
					}
				}
			}
			
			//open Thes lookup file
			m_Thes = new ThesaurusFile(m_TheLookupFile);
			// Subscribe before calling Open so that errors raised while opening reach MyThesError.
			m_Thes.ThesError +=new ThesErrorEventHandler(MyThesError);

			// Open is called twice here, so a file that opens successfully is opened a second
			// time.
			if (m_Thes.Open() == FileStatus.FileNotFound || m_Thes.Open() == FileStatus.CannotOpenFile) 
			{
				m_ThesIsOpen = false;
				return false; //errors with thesaurus file
			}
			// Language and version are read only after a successful open, so failed loads leave
			// the earlier values in place.
			m_ThesaurusLanguage = m_Thes.ThesaurusLanguage;
			m_ThesaurusVersion	= m_Thes.ThesaurusVersion;
			
			m_ThesIsOpen = true;
			return true;
		} 
		
		/// <summary>
		/// Clear previous suggestions.  This would happen if the dialog was displayed for
		/// one word, then control returned to user code with the Done method
		/// </summary>
		private void ResetThes()
		{
			synonyms = null;
			synonymCount = 0;

			changedWord = "";

			dialogCancelled = false;
		}

		private enum LookupResult {Found = 0, LoadFailed = 1, WordNotFound = 2};

		/// <summary>
		/// Find the word in the thesaurus.
		/// </summary>
		/// <param name="word">word to find</param>
		/// <returns>LookupResult enum value</returns>
		private  LookupResult LookUpWordInThesaurus(string word)
		{			
			// Clears the results of the previous lookup first, so a failed load leaves Synonyms
			// null and ChangedWord empty.
			ResetThes();

			// The file is opened once and stays open for later lookups until Dispose. A failed
			// open is retried on the next call.
			if (!m_ThesIsOpen) 
			{
				bool OpenedOk = StartThes();
				if(OpenedOk == false)
				{
					return LookupResult.LoadFailed;
				}
			}

			//See if the word is in the thesaurus.
			//--------------------------------------
			if(m_Thes.Lookup(word) < 0) 
			{			
				return LookupResult.WordNotFound;
			}

			return LookupResult.Found;
		}

		/// <summary>
		/// Look up a word and show the ThesaurusDialog if required.
		/// </summary>
		/// <param name="word">word to find</param>
		private  void LookupWord(string word) 
		{
			changedWord = "";
			LookupResult Status;

			Status = LookUpWordInThesaurus(word);

			// A load failure returns silently without showing the dialog or raising Complete;
			// ThesError has already reported the cause.
			if(Status == LookupResult.LoadFailed)
			{
				return;
			}
			else
			{
				if(Status == LookupResult.WordNotFound)
				{
					synonyms = null;
					synonymCount = 0;

					NotFoundEventArgs e = new  NotFoundEventArgs(ProblemEnum.NotInThes);
					OnBadWord(e);
				}
				else
				{
					//get all the synonyms
					synonyms = m_Thes.ReturnWordSynonyms(word);
					synonymCount = synonyms.Count;
				}
			}

			// if the dialog box shouldn't be used, exit the function.
			if (m_DisplayDialog == AutomaticDialogEnum.Disabled)
			{
				return;
			}
            
			// Active mode. i.e. using the display dialog box.
			m_Dialog = new ThesaurusDialog();
			m_Dialog.Thesaurus = this;
			m_Dialog.ShowDialog();
			
			bool Result;
			// Complete.Cancelled is true only when the dialog set dialogCancelled.
			if (dialogCancelled) 
			{
				Result = true;
			}
			else 
			{
				Result = false;
			}
			
			CompleteEventArgs eComplete = new CompleteEventArgs(Result);
			OnComplete(eComplete);
		}
	
		/// <summary>
		/// Performs disposal of the controls resources.
		/// </summary>
		/// <param name="disposing"></param>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}

				if(m_Thes != null)
				{
					// The open thesaurus file is closed only on explicit disposal, not when
					// finalizing.
					m_Thes.Close();
					m_Thes = null;
				}
			}
			// The license is disposed on both the dispose path and the finalizer path.
			licence.Dispose();  
			base.Dispose( disposing );
		}
		#endregion

		#region C3
		private void InitializeComponent()
		{
		}
		#endregion

	}
}
