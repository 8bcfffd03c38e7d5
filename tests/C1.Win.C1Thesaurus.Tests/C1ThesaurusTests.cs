using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using C1.Win.C1Thesaurus;
using Xunit;

// The dialogs are modal windows on one display: one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace C1.Win.C1Thesaurus.Tests
{
    public class C1ThesaurusTests : IDisposable
    {
        // A tiny thesaurus in the MyThes text format.
        const string Thesaurus =
            "UTF-8\n" +
            "fast|2\n" +
            "(adj)|quick|rapid (similar term)|slow (antonym)\n" +
            "(adv)|firmly\n";

        /// <summary>
        /// xUnit makes a new instance for each test, so each test writes into its own directory and
        /// Dispose deletes it.
        /// </summary>
        readonly string dir = Path.Combine(Path.GetTempPath(), "thes-" + Guid.NewGuid().ToString("N"));

        public C1ThesaurusTests()
        {
            Directory.CreateDirectory(dir);
        }

        public void Dispose()
        {
            Directory.Delete(dir, true);
        }

        [Fact]
        public void DialogReplaceGivesSynonymAndRestOfText_CancelGivesInputBack()
        {
            // The file name "th_en_US_v2.dat" is part of the input: the next test reads language
            // and version from a name of this form.
            using (var thes = new C1Thesaurus { MainThesFile = Write("th_en_US_v2.dat", Thesaurus) })
            {
                var completes = new List<bool>();
                thes.Complete += (s, e) => completes.Add(e.Cancelled);
                string[] listed = null;

                // The leading spaces are dropped and only the first word is replaced: "  fast car"
                // becomes "quick car".
                string replaced = WithSynonymDialog(() => thes.CheckWord("  fast car"),
                    d => { listed = Items(d); Click(d, "m_buttReplace"); });
                string cancelled = WithSynonymDialog(() => thes.CheckWord("fast car"), d => Click(d, "m_buttCancel"));

                // Markers in parentheses are stripped and the antonym is left out. "fast|2" covers
                // both meaning lines, giving 3 synonyms.
                Assert.Equal(new[] { "quick", "rapid", "firmly" }, listed);
                Assert.Equal("quick car", replaced);
                Assert.Equal("fast car", cancelled);
                // Complete fires for Replace with Cancelled false and for Cancel with true.
                Assert.Equal(new[] { false, true }, completes);
            }
        }

        [Fact]
        public void LookupWithDialogDisabledFillsSynonymsOnly()
        {
            using (var thes = new C1Thesaurus { MainThesFile = Write("th_de_DE_v2.dat", Thesaurus) })
            {
                bool completed = false;
                thes.Complete += (s, e) => completed = true;
                thes.AutomaticDialog = AutomaticDialogEnum.Disabled;

                // "Fast" finds the entry "fast", yet with the dialog disabled the text comes back
                // unchanged.
                Assert.Equal("Fast car", thes.CheckWord("Fast car"));
                Assert.Equal(new[] { "quick", "rapid", "firmly" }, thes.Synonyms.Cast<string>());
                Assert.Equal(LanguageEnum.LangGerman, thes.ThesaurusLanguage);
                Assert.Equal(2, thes.ThesaurusVersion);
                Assert.False(completed);
            }
        }

        [Fact]
        public void WordNotFoundRaisesNotFoundAndDialogShowsNoSynonyms()
        {
            using (var thes = new C1Thesaurus { MainThesFile = Write("th_en_US_v2.dat", Thesaurus) })
            {
                var problems = new List<ProblemEnum>();
                thes.NotFound += (s, e) => problems.Add(e.Problem);
                string[] listed = null;
                string changeTo = null;

                string result = WithSynonymDialog(() => thes.CheckWord("slowly"),
                    d => { listed = Items(d); changeTo = Find(d, "textBoxCurrent").Text; Click(d, "m_buttCancel"); });

                Assert.Equal("slowly", result);
                Assert.Null(thes.Synonyms);
                Assert.Equal(ProblemEnum.NotInThes, Assert.Single(problems));
                Assert.Equal(new[] { "(No Synonyms)" }, listed);
                Assert.Equal("slowly", changeTo);
            }
        }

        // StartThes calls Open a second time unless the first call found no file, so every error
        // but a missing file is reported twice.
        [Theory]
        [InlineData(null, ErrorTypeEnum.CanNotFindFile, "Thesaurus file not found.", 1)]
        [InlineData("locked", ErrorTypeEnum.CanNotOpenFile, "Cannot open thesaurus file.", 2)]
        [InlineData("NO-SUCH-ENCODING\nfast|1\n(adj)|quick\n", ErrorTypeEnum.WrongFileVersion, "Wrong thesaurus version.", 2)]
        [InlineData("fast|1\n(adj)|quick\n", ErrorTypeEnum.InvalidFile, "Invalid thesaurus file.", 2)]
        public void ThesaurusFileErrorsRaiseThesError(string content, ErrorTypeEnum kind, string description, int times)
        {
            string path = Path.Combine(dir, "th_en_US.dat");
            if (content != null)
                File.WriteAllText(path, content == "locked" ? Thesaurus : content);
            using (var thes = new C1Thesaurus { MainThesFile = path })
            using (content == "locked" ? new FileStream(path, FileMode.Open, FileAccess.ReadWrite, FileShare.None) : null)
            {
                var errors = new List<string>();
                thes.ThesError += (s, e) => errors.Add(e.ErrorType + ": " + e.ErrorDesc);
                bool completed = false, dialogShown = false;
                thes.Complete += (s, e) => completed = true;

                // ready accepts any visible form, so a dialog of any kind would be recorded and
                // closed.
                string result = WithDialog(() => thes.CheckWord("fast car"), f => true, f => { dialogShown = true; f.Close(); });

                Assert.Equal(Enumerable.Repeat(kind + ": " + description, times), errors);
                Assert.Equal(kind, thes.LastThesError);
                Assert.Equal("fast car", result);
                Assert.Null(thes.Synonyms);
                Assert.False(dialogShown);
                Assert.False(completed);
            }
        }

        [Fact]
        public void MissingFileIsOpenedOnTheNextLookupOnceItExists()
        {
            string path = Path.Combine(dir, "th_en_US.dat");
            using (var thes = new C1Thesaurus { MainThesFile = path, AutomaticDialog = AutomaticDialogEnum.Disabled })
            {
                // The failed open is not remembered: the file is looked for again on the next
                // lookup.
                thes.CheckWord("fast");
                Assert.Null(thes.Synonyms);

                File.WriteAllText(path, Thesaurus);
                thes.CheckWord("fast");
                Assert.Equal(3, thes.Synonyms.Count);
            }
        }

        [Theory]
        [InlineData(AutomaticDialogEnum.SpanishDialog, "Tesoro", "Cambiar por:", "Sinónimos:", "&Remplazar")]
        [InlineData(AutomaticDialogEnum.GermanDialog, "Thesaurus", "Ändern:", "Synonym:", "&Ersetzen")]
        [InlineData(AutomaticDialogEnum.FrenchDialog, "Thesaurus", "Remplacer par:", "Synonymes:", "&Remplace")]
        public void DialogCaptionsFollowTheLanguage(AutomaticDialogEnum language, string title, string changeTo, string synonyms, string replace)
        {
            using (var thes = new C1Thesaurus { MainThesFile = Write("th_en_US_v2.dat", Thesaurus), AutomaticDialog = language })
            {
                string[] captions = null;
                WithSynonymDialog(() => thes.CheckWord("fast"), d =>
                {
                    captions = new[] { d.Text, Find(d, "label2").Text, Find(d, "label3").Text, Find(d, "m_buttReplace").Text };
                    Click(d, "m_buttCancel");
                });

                Assert.Equal(new[] { title, changeTo, synonyms, replace }, captions);
            }
        }

        // DialogProp.Location is not tried here: matchbox makes every top-level window full-screen.
        [Fact]
        public void DialogPropSetsTitleAndFont()
        {
            using (var thes = new C1Thesaurus { MainThesFile = Write("th_en_US_v2.dat", Thesaurus) })
            {
                thes.DialogProp.Title = "Pick a word";
                thes.DialogProp.Font = new Font(FontFamily.GenericSansSerif, 12f);
                string title = null;
                float fontSize = 0;

                WithSynonymDialog(() => thes.CheckWord("fast"), d =>
                {
                    title = d.Text;
                    fontSize = d.Font.Size;
                    Click(d, "m_buttCancel");
                });

                Assert.Equal("Pick a word", title);
                Assert.Equal(12f, fontSize);
            }
        }

        [Fact]
        public void AboutVerbShowsEvaluationAboutBox()
        {
            using (var thes = new C1Thesaurus())
            using (var designer = new C1ThesaurusDesigner())
            {
                designer.Initialize(thes);
                // The first verb is the About verb.
                DesignerVerb verb = designer.Verbs[0];
                string title = null, text = null;

                WithDialog(() => { verb.Invoke(); return 0; }, f => f.Text.StartsWith("About"), f =>
                {
                    title = f.Text;
                    text = string.Join("\n", f.Controls.Cast<Control>().Select(c => c.Text));
                    f.AcceptButton.PerformClick();
                });

                Assert.Equal("About VelteNor C1Thesaurus...", verb.Text);
                Assert.Equal("About C1Thesaurus", title);
                Assert.Contains("C1.Win.C1Thesaurus.C1Thesaurus", text);
                Assert.Contains("Evaluation version.", text);
            }
        }

        [Fact]
        public void JapaneseUICultureLocalizesTheCategory()
        {
            // The UI culture is set on the test thread and restored in finally, so later tests on
            // that thread keep the original culture.
            CultureInfo saved = Thread.CurrentThread.CurrentUICulture;
            Thread.CurrentThread.CurrentUICulture = new CultureInfo("ja-JP");
            try
            {
                PropertyDescriptor property = TypeDescriptor.GetProperties(typeof(C1Thesaurus))["MainThesFile"];

                Assert.Equal("その他", property.Category);
                // The description table has no entry for it: the English text stays.
                Assert.Equal("Sets or returns the fully qualified filename of the main thesaurus file.", property.Description);
            }
            finally
            {
                Thread.CurrentThread.CurrentUICulture = saved;
            }
        }

        string Write(string name, string text)
        {
            string path = Path.Combine(dir, name);
            File.WriteAllText(path, text);
            return path;
        }

        static string[] Items(Form dialog)
        {
            return ((ListBox)Find(dialog, "listBoxSyn")).Items.Cast<string>().ToArray();
        }

        static Control Find(Form dialog, string name)
        {
            // Searches nested controls. A missing name throws an IndexOutOfRangeException, which
            // WithDialog rethrows after closing the dialog.
            return dialog.Controls.Find(name, true)[0];
        }

        static void Click(Form dialog, string button)
        {
            ((Button)Find(dialog, button)).PerformClick();
        }

        // The synonym dialog fills its list on its first Activated, which needs the window manager.
        static T WithSynonymDialog<T>(Func<T> show, Action<Form> act)
        {
            // The list is checked as well as the name, because it is empty until the dialog's
            // first Activated.
            return WithDialog(show, f => f.Name == "AutoDlg" && Items(f).Length > 0, act);
        }

        // Runs show, which opens a modal dialog; a timer on the dialog's message loop hands the
        // dialog to act once ready says so. Failures in the timer are thrown after the dialog closed.
        static T WithDialog<T>(Func<T> show, Func<Form, bool> ready, Action<Form> act)
        {
            Exception error = null;
            // After 10 seconds the last visible form is closed, so a stuck dialog ends the test
            // instead of hanging it.
            DateTime deadline = DateTime.Now.AddSeconds(10);
            using (var timer = new System.Windows.Forms.Timer { Interval = 50 })
            {
                timer.Tick += (s, e) =>
                {
                    // Taken as an array first, because act may close forms and change
                    // Application.OpenForms while it runs.
                    Form[] shown = Application.OpenForms.Cast<Form>().Where(f => f.Visible).ToArray();
                    Form current = null;
                    try
                    {
                        foreach (Form form in shown)
                        {
                            current = form;
                            if (ready(form))
                            {
                                // Stopped before act so that no second tick reaches the dialog
                                // while act still runs.
                                timer.Stop();
                                act(form);
                                return;
                            }
                        }
                        // The timeout waits until some form is visible: with none shown there is
                        // nothing to close, and show returns by itself.
                        if (DateTime.Now > deadline && shown.Length > 0)
                        {
                            timer.Stop();
                            error = new TimeoutException("The dialog did not get ready.");
                            shown[shown.Length - 1].Close();
                        }
                    }
                    catch (Exception ex)
                    {
                        timer.Stop();
                        error = ex;
                        // Closing the form ends its modal loop, so show returns and the error can
                        // be thrown.
                        current.Close();
                    }
                };
                // Started before show: the Windows Forms timer ticks on the modal dialog's message
                // loop, since show does not return until the dialog closes.
                timer.Start();
                T result = show();
                if (error != null)
                    throw error;
                return result;
            }
        }
    }
}
