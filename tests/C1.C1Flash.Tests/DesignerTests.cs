using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using C1.C1Flash.Design;
using C1.C1Flash.SlideDesigner;
using Xunit;

namespace C1.C1Flash.Tests
{
    // The design-time parts: the About verbs and the slide designer dialog, driven under Xvfb with a
    // window manager. Each step runs when its form is the top one.
    public class DesignerTests : IDisposable
    {
        readonly DesignSurface surface = new DesignSurface();
        readonly IDesignerHost host;
        readonly C1FlashSlide slide;
        readonly List<string> changes = new List<string>();

        public DesignerTests()
        {
            // Loading a Form as root lets the host create and site the slide together with its
            // designer.
            surface.BeginLoad(typeof(Form));
            host = (IDesignerHost)surface.GetService(typeof(IDesignerHost));
            slide = (C1FlashSlide)host.CreateComponent(typeof(C1FlashSlide));
            var service = (IComponentChangeService)host.GetService(typeof(IComponentChangeService));
            // Change notifications are recorded in order. OK should give one "changing", "changed"
            // pair, and Cancel only "changing".
            service.ComponentChanging += (s, e) => changes.Add("changing");
            service.ComponentChanged += (s, e) => changes.Add("changed");
        }

        public void Dispose()
        {
            surface.Dispose();
        }

        [Fact]
        public void SlideDesignerEditsSizeTextsAndButtonPlaces()
        {
            // Verbs[0] opens the slide designer; the last verb is the About box.
            DesignerVerbCollection verbs = ((C1FlashSlideDesigner)host.GetDesigner(slide)).Verbs;
            int elements = 0;
            Run(() => verbs[0].Invoke(),
                Step("SlideDesigner", f => { elements = Canvas(f).Elements.Count; Click(f, "btnSize"); }),
                Step("SlideSize", f =>
                {
                    Find<NumericUpDown>(f, "numWidth").Value = 700;
                    Find<NumericUpDown>(f, "numHeight").Value = 500;
                    Find<NumericUpDown>(f, "numInterval").Value = 2.5m;
                    Find<ComboBox>(f, "cmbMode").SelectedIndex = 1;
                    Click(f, "btnOK");
                }),
                Step("SlideDesigner", f => Click(f, "btnFooter")),
                Step("HeaderFooter", f =>
                {
                    Find<CheckBox>(f, "chkHeader").Checked = true;
                    Find<TextBox>(f, "txtHeader").Text = "My Title";
                    Find<CheckBox>(f, "chkFooter").Checked = true;
                    Find<TextBox>(f, "txtFooter").Text = "(c) me";
                    Find<CheckBox>(f, "chkPageNum").Checked = false;
                    Click(f, "button1");
                }),
                Step("SlideDesigner", f =>
                {
                    Assert.Equal(6, Canvas(f).Elements.Count);
                    Drag(f, Field<UIElement>(f, "nextButton"), -100, -100);
                    Click(f, "btnOk");
                }));

            Assert.Equal(new[] { "Slide Designer...", "About C1FlashSlide..." }, verbs.Cast<DesignerVerb>().Select(v => v.Text));
            Assert.Equal(7, elements);
            Assert.Equal(new Size(700, 500), new Size(slide.Width, slide.Height));
            // 2.5 in the dialog is stored as 2500, a factor of 1000.
            Assert.Equal(2500, slide.Interval);
            // Mode index 1 is expected to map to SlideMode.Auto.
            Assert.Equal(SlideMode.Auto, slide.SlideMode);
            Assert.Equal(Color.White, slide.BackgroundColor);
            Assert.Equal("My Title", slide.PageHeader.Text);
            Assert.Equal("(c) me", slide.PageFooter.Text);
            Assert.True(slide.PageFooter.Visible);
            Assert.False(slide.PageNumber.Visible);
            Assert.Equal(new Point(330, 270), slide.NextButton.Location);
            // A single OK commits every edit inside one changing/changed pair.
            Assert.Equal(new[] { "changing", "changed" }, changes);
        }

        [Fact]
        public void AlignMovesTheSelectionToTheFirstSelectedAndUseDefaultResizes()
        {
            // Off its default size, so btnDefaultSize has something to reset; 62×23 is the size it
            // restores.
            slide.NextButton.Size = new Size(40, 40);
            Point first = slide.FirstButton.Location;
            Run(() => ((C1FlashSlideDesigner)host.GetDesigner(slide)).Verbs[0].Invoke(),
                Step("SlideDesigner", f =>
                {
                    Field<UIElement>(f, "firstButton").Selected = true;
                    Field<UIElement>(f, "nextButton").Selected = true;
                    // Aligning top and then left puts the selection at the first selected
                    // element's location.
                    Field<MenuItem>(f, "menuMainAlignTop").PerformClick();
                    Field<MenuItem>(f, "menuMainAlignLeft").PerformClick();
                    Click(f, "btnDefaultSize");
                    Click(f, "btnOk");
                }));

            Assert.Equal(first, slide.NextButton.Location);
            Assert.Equal(new Size(62, 23), slide.NextButton.Size);
        }

        // A replaced style takes the style's images; the custom images make a fifth style, which
        // falls back to style 0 once one of its Normal images is cleared.
        [Fact]
        public void ButtonStylesReplaceTheButtonsAndCustomImagesAddAStyle()
        {
            // -1 makes the assert fail if the step never ran.
            int styleAfterReplace = -1;
            string[] items = null;
            Run(() => ((C1FlashSlideDesigner)host.GetDesigner(slide)).Verbs[0].Invoke(),
                Step("SlideDesigner", f => ReplaceStyle(f, 2)),
                Step("C1Flash", f => f.DialogResult = DialogResult.OK),
                Step("SlideDesigner", f =>
                {
                    Assert.IsType<UIImage>(Field<UIElement>(f, "nextButton"));
                    styleAfterReplace = Field<int>(f, "styleIndex");
                    Click(f, "btnCustomize");
                }),
                Step("ButtonStyle", f =>
                {
                    // Only these four slots are filled; clearing slot 3 later is enough to drop
                    // the custom style.
                    foreach (int k in new[] { 0, 3, 6, 9 })
                        Find<PictureBox>(f, "picImage" + k).Image = new Bitmap(30, 20);
                    Click(f, "btnOK");
                }),
                Step("SlideDesigner", f => { items = Find<ListBox>(f, "listButtons").Items.Cast<string>().ToArray(); ReplaceStyle(f, 4); }),
                Step("C1Flash", f => f.DialogResult = DialogResult.OK),
                Step("SlideDesigner", f => Click(f, "btnOk")));

            Assert.Equal(2, styleAfterReplace);
            Assert.Equal("Custom Style", items.Last());
            // Index 4 is the fifth style, the custom one.
            Assert.Equal(4, slide.ImageIndex);

            Run(() => ((C1FlashSlideDesigner)host.GetDesigner(slide)).Verbs[0].Invoke(),
                Step("SlideDesigner", f => { Find<TabControl>(f, "tabControl1").SelectedIndex = 1; Click(f, "btnCustomize"); }),
                Step("ButtonStyle", f => { Click(f, "btnClear3"); Click(f, "btnOK"); }),
                Step("SlideDesigner", f =>
                {
                    // Four styles again: the custom one is gone, and the button is back to a
                    // UIButton.
                    Assert.Equal(4, Find<ListBox>(f, "listButtons").Items.Count);
                    Assert.IsType<UIButton>(Field<UIElement>(f, "nextButton"));
                    Click(f, "btnOk");
                }));
            Assert.Equal(0, slide.ImageIndex);
        }

        [Fact]
        public void CancelLeavesTheSlideAsItWas()
        {
            Point next = slide.NextButton.Location;
            Run(() => ((C1FlashSlideDesigner)host.GetDesigner(slide)).Verbs[0].Invoke(),
                Step("SlideDesigner", f => Click(f, "btnSize")),
                Step("SlideSize", f => { Find<NumericUpDown>(f, "numWidth").Value = 700; Click(f, "btnOK"); }),
                Step("SlideDesigner", f => ReplaceStyle(f, 1)),
                Step("C1Flash", f => f.DialogResult = DialogResult.OK),
                Step("SlideDesigner", f =>
                {
                    Drag(f, Field<UIElement>(f, "nextButton"), 10, 10);
                    Click(f, "btnCancel");
                }));

            // 550 is the width before the edit; Cancel discards the 700.
            Assert.Equal(550, slide.Width);
            Assert.Equal(0, slide.ImageIndex);
            Assert.Equal(next, slide.NextButton.Location);
            // Opening the dialog raises "changing", but Cancel never raises "changed".
            Assert.Equal(new[] { "changing" }, changes);
        }

        [Fact]
        public void AboutVerbsShowTheEvaluationAboutBox()
        {
            var movie = (C1FlashMovie)host.CreateComponent(typeof(C1FlashMovie));
            var canvas = (C1FlashCanvas)host.CreateComponent(typeof(C1FlashCanvas));
            var texts = new List<string>();
            foreach (IComponent component in new IComponent[] { movie, canvas, slide })
            {
                DesignerVerb about = ((ComponentDesigner)host.GetDesigner(component)).Verbs.Cast<DesignerVerb>().Last();
                texts.Add(about.Text);
                Run(() => about.Invoke(), Step("About " + component.GetType().Name, f =>
                {
                    // Joins every control's text so the checks below can look for the type name
                    // and "Evaluation version.".
                    texts.Add(string.Join(" ", f.Controls.Cast<Control>().Select(c => c.Text)));
                    // AcceptButton closes the About box, so the modal call returns.
                    f.AcceptButton.PerformClick();
                }));
            }

            Assert.Equal("About C1FlashMovie...", texts[0]);
            Assert.Contains("C1.C1Flash.C1FlashMovie", texts[1]);
            Assert.Contains("Evaluation version.", texts[1]);
            Assert.Equal("About C1FlashCanvas...", texts[2]);
            Assert.Contains("C1.C1Flash.C1FlashCanvas", texts[3]);
            Assert.Equal("About C1FlashSlide...", texts[4]);
            Assert.Contains("C1.C1Flash.C1FlashSlide", texts[5]);
        }

        static void ReplaceStyle(Form f, int style)
        {
            // Tab 1 holds the button style list.
            Find<TabControl>(f, "tabControl1").SelectedIndex = 1;
            Find<ListBox>(f, "listButtons").SelectedIndex = style;
            Click(f, "btnAdd");
        }

        static ScrollOwner Canvas(Form f) { return Field<ScrollOwner>(f, "canvas"); }

        // Drags an element by (dx, dy) slide pixels with the mouse.
        static void Drag(Form f, UIElement element, int dx, int dy)
        {
            ScrollOwner canvas = Canvas(f);
            // SlideOrigin turns slide coordinates into canvas coordinates; +2 presses inside the
            // element rather than on its edge.
            Point origin = (Point)typeof(ScrollOwner).GetProperty("SlideOrigin", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(canvas);
            Point at = new Point(origin.X + element.Location.X + 2, origin.Y + element.Location.Y + 2);
            Mouse(canvas, "OnMouseDown", at);
            Mouse(canvas, "OnMouseMove", new Point(at.X + dx, at.Y + dy));
            Mouse(canvas, "OnMouseUp", new Point(at.X + dx, at.Y + dy));
        }

        static void Mouse(Control control, string handler, Point at)
        {
            // Calls the protected handler directly, so no real mouse input is needed.
            typeof(Control).GetMethod(handler, BindingFlags.Instance | BindingFlags.NonPublic)
                .Invoke(control, new object[] { new MouseEventArgs(MouseButtons.Left, 1, at.X, at.Y, 0) });
        }

        static T Field<T>(Form f, string name)
        {
            // A wrong name makes GetField return null, and this throws.
            return (T)f.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(f);
        }

        static T Find<T>(Form f, string name) where T : Control
        {
            // Searches nested controls; a wrong name throws on [0].
            return (T)f.Controls.Find(name, true)[0];
        }

        static void Click(Form f, string button)
        {
            Find<Button>(f, button).PerformClick();
        }

        static KeyValuePair<string, Action<Form>> Step(string form, Action<Form> act)
        {
            return new KeyValuePair<string, Action<Form>>(form, act);
        }

        // Runs show, which opens a modal dialog. A timer hands each step its form (by Name, or Text
        // for a message box) once that form is the top visible one; the step runs through
        // BeginInvoke, so a dialog it opens does not block the timer. A failure closes the forms and
        // is thrown once show returns.
        static void Run(Action show, params KeyValuePair<string, Action<Form>>[] steps)
        {
            Exception error = null;
            int next = 0;
            Form last = null;
            // One 20-second limit for the whole run, not for each step.
            DateTime deadline = DateTime.Now.AddSeconds(20);
            // A WinForms timer ticks on the UI thread, inside the modal loop that show starts.
            using (var timer = new Timer { Interval = 50 })
            {
                timer.Tick += (s, e) =>
                {
                    // The last visible open form is the most recently shown, which is taken as the
                    // top one.
                    Form top = Application.OpenForms.Cast<Form>().LastOrDefault(f => f.Visible);
                    // Any other form gets at most one step while it stays on top. SlideDesigner is
                    // exempt, so it can take the steps between its dialogs.
                    if (top == null || next == steps.Length || top == last && top.Name != "SlideDesigner")
                        return;
                    // The deadline is checked only while some form is visible.
                    if (error == null && DateTime.Now > deadline)
                        error = new TimeoutException("No form for step " + next + " (" + steps[next].Key + "); top is " + top.Name);
                    if (error != null)
                    {
                        // One form is closed per tick, unwinding nested dialogs until show
                        // returns.
                        top.Close();
                        return;
                    }
                    if (top.Name != steps[next].Key && top.Text != steps[next].Key)
                        return;
                    // Advanced before the step runs, so a later tick cannot run it again.
                    Action<Form> act = steps[next++].Value;
                    last = top;
                    // BeginInvoke lets this tick return first; a dialog opened by act would
                    // otherwise block every later tick.
                    top.BeginInvoke((Action)(() =>
                    {
                        try { act(top); }
                        catch (Exception ex) { error = ex; next = steps.Length; top.Close(); }
                    }));
                };
                timer.Start();
                show();
            }
            // Rethrown on the test thread once show returns, so xUnit reports the failing step's
            // own exception.
            if (error != null)
                throw error;
            // Every step must have run; a dialog that closed early leaves next short.
            Assert.Equal(steps.Length, next);
        }
    }
}
