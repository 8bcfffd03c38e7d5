namespace C1.Win.C1Thesaurus
{
	using System;
	using System.Drawing;
	using System.Windows.Forms;
	using C1.Util.Localization;

	/// <summary>
	/// Filled from a C1Thesaurus. Thesaurus must be set before the dialog is shown, because the
	/// Load and Activated handlers dereference it.
	/// </summary>
	class ThesaurusDialog : Form
	{
		private System.Windows.Forms.Label lookedUpLabel;
		private System.Windows.Forms.Label changeToLabel;
		private System.Windows.Forms.Label synonymsLabel;
		private System.Windows.Forms.TextBox wordTextBox;
		private System.Windows.Forms.Button cancelButton;
		private System.Windows.Forms.Button helpButton;
		private System.Windows.Forms.Button optionsButton;
		private System.Windows.Forms.Button replaceButton;
		private C1Thesaurus thesaurus;
		private bool initialized;
		private string noSynonymsText = C1.Util.Localization.Localizer.GetString("(No Synonyms)");
		private System.ComponentModel.Container components = null;
		private ListBox synonymsListBox;
		private TextBox currentTextBox;
		
		public ThesaurusDialog()
		{
			InitializeComponent();
			Initialize();
		}

		private void Initialize()
		{
			this.thesaurus = null;
			this.initialized = false;
		}

		public C1Thesaurus Thesaurus
		{
			get
			{
				return this.thesaurus;
			}
			set
			{
				this.thesaurus = value;
			}
		}

		/// <summary>
		/// This runs for both explicit disposal and finalization; only the disposing path releases
		/// components.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			this.initialized = false;
			this.synonymsListBox.Items.Clear();
			this.thesaurus = null;

			if (disposing)
			{
				if (this.components != null)
					this.components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			this.synonymsLabel = new System.Windows.Forms.Label();
			this.wordTextBox = new System.Windows.Forms.TextBox();
			this.optionsButton = new System.Windows.Forms.Button();
			this.cancelButton = new System.Windows.Forms.Button();
			this.replaceButton = new System.Windows.Forms.Button();
			this.helpButton = new System.Windows.Forms.Button();
			this.lookedUpLabel = new System.Windows.Forms.Label();
			this.changeToLabel = new System.Windows.Forms.Label();
			this.currentTextBox = new System.Windows.Forms.TextBox();
			this.synonymsListBox = new System.Windows.Forms.ListBox();
			this.SuspendLayout();
			// 
			// label3
			// 
			this.synonymsLabel.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.synonymsLabel.Location = new System.Drawing.Point(8, 80);
			this.synonymsLabel.Name = "label3";
			this.synonymsLabel.Size = new System.Drawing.Size(80, 16);
			this.synonymsLabel.TabIndex = 2;
			this.synonymsLabel.Text = "Synonyms:";
			// 
			// m_textWord
			// 
			this.wordTextBox.Location = new System.Drawing.Point(88, 16);
			this.wordTextBox.Name = "m_textWord";
			this.wordTextBox.ReadOnly = true;
			this.wordTextBox.Size = new System.Drawing.Size(200, 20);
			this.wordTextBox.TabIndex = 3;
			this.wordTextBox.Text = "textBox1";
			// 
			// m_buttOptions
			// 
			this.optionsButton.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.optionsButton.Location = new System.Drawing.Point(304, 144);
			this.optionsButton.Name = "m_buttOptions";
			this.optionsButton.Size = new System.Drawing.Size(108, 24);
			this.optionsButton.TabIndex = 8;
			this.optionsButton.Text = "&Options...";
			this.optionsButton.Click += new System.EventHandler(this.OptionsButtonClick);
			// 
			// m_buttCancel
			// 
			this.cancelButton.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.cancelButton.Location = new System.Drawing.Point(304, 40);
			this.cancelButton.Name = "m_buttCancel";
			this.cancelButton.Size = new System.Drawing.Size(108, 24);
			this.cancelButton.TabIndex = 6;
			this.cancelButton.Text = "&Cancel";
			this.cancelButton.Click += new System.EventHandler(this.CancelButtonClick);
			// 
			// m_buttReplace
			// 
			this.replaceButton.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.replaceButton.Location = new System.Drawing.Point(304, 8);
			this.replaceButton.Name = "m_buttReplace";
			this.replaceButton.Size = new System.Drawing.Size(108, 24);
			this.replaceButton.TabIndex = 5;
			this.replaceButton.Text = "&Replace";
			this.replaceButton.Click += new System.EventHandler(this.ReplaceButtonClick);
			// 
			// m_buttHelp
			// 
			this.helpButton.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.helpButton.Location = new System.Drawing.Point(304, 72);
			this.helpButton.Name = "m_buttHelp";
			this.helpButton.Size = new System.Drawing.Size(108, 24);
			this.helpButton.TabIndex = 7;
			this.helpButton.Text = "&Help";
			this.helpButton.Click += new System.EventHandler(this.HelpButtonClick);
			// 
			// label1
			// 
			this.lookedUpLabel.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.lookedUpLabel.Location = new System.Drawing.Point(8, 16);
			this.lookedUpLabel.Name = "label1";
			this.lookedUpLabel.Size = new System.Drawing.Size(80, 16);
			this.lookedUpLabel.TabIndex = 0;
			this.lookedUpLabel.Text = "Looked Up:";
			// 
			// label2
			// 
			this.changeToLabel.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.changeToLabel.Location = new System.Drawing.Point(8, 56);
			this.changeToLabel.Name = "label2";
			this.changeToLabel.Size = new System.Drawing.Size(88, 16);
			this.changeToLabel.TabIndex = 1;
			this.changeToLabel.Text = "Change &To:";
			// 
			// textBoxCurrent
			// 
			this.currentTextBox.Location = new System.Drawing.Point(88, 56);
			this.currentTextBox.Name = "textBoxCurrent";
			this.currentTextBox.Size = new System.Drawing.Size(200, 20);
			this.currentTextBox.TabIndex = 9;
			this.currentTextBox.Text = "textBoxCurrent";
			// 
			// listBoxSyn
			// 
			this.synonymsListBox.Location = new System.Drawing.Point(88, 77);
			this.synonymsListBox.Name = "listBoxSyn";
			this.synonymsListBox.Size = new System.Drawing.Size(200, 95);
			this.synonymsListBox.TabIndex = 10;
			this.synonymsListBox.SelectedIndexChanged += new System.EventHandler(this.SynonymsSelectedIndexChanged);
			// 
			// AutoDlg
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(426, 186);
			this.Controls.Add(this.synonymsListBox);
			this.Controls.Add(this.currentTextBox);
			this.Controls.Add(this.optionsButton);
			this.Controls.Add(this.helpButton);
			this.Controls.Add(this.cancelButton);
			this.Controls.Add(this.replaceButton);
			this.Controls.Add(this.wordTextBox);
			this.Controls.Add(this.synonymsLabel);
			this.Controls.Add(this.changeToLabel);
			this.Controls.Add(this.lookedUpLabel);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.Name = "AutoDlg";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Thesaurus";
			this.Load += new System.EventHandler(this.DialogLoad);
			this.Activated += new System.EventHandler(this.DialogActivated);
			this.ResumeLayout(false);
		}

		private void DialogLoad(object sender, System.EventArgs e)
		{
			ApplyDialogProperties();
		}

		/// <summary>
		/// A zero coordinate keeps the CenterParent position, and each axis is checked separately,
		/// so a location of (0, 120) sets only Top.
		/// </summary>
		private void ApplyDialogProperties()
		{
			if(this.thesaurus.DialogProp.Location.Y != 0)
			{
				this.Top = this.thesaurus.DialogProp.Location.Y;
			}
			if(this.thesaurus.DialogProp.Location.X != 0)
			{
				this.Left = this.thesaurus.DialogProp.Location.X;
			}
			this.Font = this.thesaurus.DialogProp.Font;
		}

		private void FillDialog()
		{
			// Captions are set first so the Title and option caption overrides in LocalizeCaptions
			// win over the language defaults.
			LocalizeCaptions();
			if(this.thesaurus.OptionBtnVisible)
			{
				this.optionsButton.Visible=true;
			}
			else
			{
				this.optionsButton.Visible=false;
			}
			if(this.thesaurus.HelpBtnVisible)
			{
				this.helpButton.Visible=true;
			}
			else
			{
				this.helpButton.Visible=false;
			}

			this.wordTextBox.Text = this.thesaurus.checkedWord;
			// With no synonyms, Change To shows the looked-up word and the list gets a placeholder
			// in the dialog language. Any other AutomaticDialog value adds nothing.
			if(this.thesaurus.synonyms == null)
			{
				this.currentTextBox.Text = this.thesaurus.checkedWord;
				switch(this.thesaurus.AutomaticDialog)
				{
					case AutomaticDialogEnum.EnglishDialog:
					{
						this.synonymsListBox.Items.Add(noSynonymsText);
						break;
					}
					case AutomaticDialogEnum.SpanishDialog:
					{
						this.synonymsListBox.Items.Add("(Sin Sugerencias)");
						break;
					}
					case AutomaticDialogEnum.GermanDialog:
					{
						this.synonymsListBox.Items.Add("(Keine Synonyme)");
						break;
					}
					case AutomaticDialogEnum.FrenchDialog:
					{
						this.synonymsListBox.Items.Add("(Pas de synonyme)");
						break;
					}
				}
			}
			else
			{
				// Each synonym is added before OnSuggestion fires with its index, so a cancel at
				// index 2 leaves three items.
				for(int i = 0;i < this.thesaurus.Synonyms.Count; i++)
				{
					this.synonymsListBox.Items.Add(this.thesaurus.Synonyms[i]);

					bool cancel = false;
					SuggestionEventArgs e = new SuggestionEventArgs(i, cancel);
					this.thesaurus.OnSuggestion(e);
					if(e.Cancel)
					{
						break;
					}
				}
				this.synonymsListBox.SelectedIndex = 0;
			}
		}

		private void LocalizeCaptions()
		{
			switch (thesaurus.AutomaticDialog)
			{
				case AutomaticDialogEnum.SpanishDialog:
				{
					this.lookedUpLabel.Text = "&Buscar por:";
					this.changeToLabel.Text = "Cambiar por:";
					this.synonymsLabel.Text = "Sinónimos:";
					this.replaceButton.Text = "&Remplazar";
					this.cancelButton.Text = "Cancelar";
					this.helpButton.Text = "&Ayuda";
					this.optionsButton.Text = "&Opciones...";
					Text = "Tesoro";
					break;
				}
				case AutomaticDialogEnum.GermanDialog:
				{
					this.lookedUpLabel.Text = "&Nachschlagen:";
					this.changeToLabel.Text = "Ändern:";
					this.synonymsLabel.Text = "Synonym:";
					this.replaceButton.Text = "&Ersetzen";
					this.cancelButton.Text = "Abbrechen";
					this.helpButton.Text = "&Helfen";
					this.optionsButton.Text = "&Optionen...";
					Text = "Thesaurus";
					break;
				}
				case AutomaticDialogEnum.FrenchDialog:
				{
					this.lookedUpLabel.Text = "&Chercher:";
					this.changeToLabel.Text = "Remplacer par:";
					this.synonymsLabel.Text = "Synonymes:";
					this.replaceButton.Text = "&Remplace";
					this.cancelButton.Text = "Annuler";
					this.helpButton.Text = "&Aide";
					this.optionsButton.Text = "&Options...";
					Text = "Thesaurus";
					break;
				}
				default:
				{
					break;
				}
			}
			// A non-empty Title replaces the language caption; a null or empty option caption
			// keeps the default.
			if(this.thesaurus.DialogProp.Title.Length > 0)
			{
				this.Text = this.thesaurus.DialogProp.Title;
			}
			if((this.thesaurus.optionBtnCaption != null) && (this.thesaurus.optionBtnCaption.Length > 0))
			{
				this.optionsButton.Text = this.thesaurus.optionBtnCaption;
			}
		}

		private void ReplaceButtonClick(object sender, System.EventArgs e)
		{
			// The result is stored before OnChanged so that handlers see the trimmed word and the
			// cleared cancel flag.
			thesaurus.changedWord = this.currentTextBox.Text.Trim();
			thesaurus.dialogCancelled = false;
			thesaurus.OnChanged(System.EventArgs.Empty);
			this.Close();
		}

		private void CancelButtonClick(object sender, System.EventArgs e)
		{
			// Cancel records the flag only; OnChanged is not raised.
			thesaurus.dialogCancelled = true;
			Close();
		}

		private void HelpButtonClick(object sender, System.EventArgs e)
		{
			// Forwarded to the component; the dialog stays open.
			thesaurus.OnHelpBtnClick(e);
		}

		private void OptionsButtonClick(object sender, System.EventArgs e)
		{
			thesaurus.OnOptionBtnClick(e);
		}
		
		/// <summary>
		/// Filling waits for the first activation. The flag stops later activations from adding the
		/// items again.
		/// </summary>
		private void DialogActivated(object sender, System.EventArgs e)
		{
			if (!initialized)
			{
				initialized = true;
				FillDialog();
			}
		}
		
		private void SynonymsSelectedIndexChanged(object sender, System.EventArgs e)
		{
			// When synonymCount is zero, selecting the placeholder leaves Change To unchanged.
			if(thesaurus.synonymCount > 0)
			{
				this.currentTextBox.Text = this.synonymsListBox.SelectedItem as string;
			}
		}
	}
}
