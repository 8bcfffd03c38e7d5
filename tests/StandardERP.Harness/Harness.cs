using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;

namespace StandardERP.Harness
{
    // Usage: StandardERP.Harness [--input text] step...
    // Steps, run one at a time once the login form shows and no dialog is open:
    //   show            print the form's boxes and lists
    //   set NAME=TEXT   type TEXT into the control NAME
    //   click NAME      click the button NAME
    //   call METHOD     call a method of the form (one null argument if it takes one) and print its result
    //   close           close the form
    // Every other window (MessageBox, InputBox) is printed as "dialog <caption>|<text>" and answered: an
    // InputBox gets the --input text, then its default button is clicked.
    static class Program
    {
        static readonly Queue<string> steps = new Queue<string>();
        static string input = "";
        static bool busy;

        [STAThread]
        static void Main(string[] args)
        {
            for (int i = 0; i < args.Length; i++)
            {
                if (args[i] == "--input") input = args[++i];
                else steps.Enqueue(args[i]);
            }
            // Two timers: Mono fires no timer again while its own Tick runs, and a step's Tick may wait in a dialog.
            var stepTimer = new Timer { Interval = 200 };
            stepTimer.Tick += Step;
            stepTimer.Start();
            var dialogTimer = new Timer { Interval = 200 };
            dialogTimer.Tick += Dialogs;
            dialogTimer.Start();
            typeof(Loginfm).Assembly.EntryPoint.Invoke(null, null);
            Say("main returned");
        }

        static void Say(string line)
        {
            Console.WriteLine(line);
            Console.Out.Flush();
        }

        static void Dialogs(object sender, EventArgs e)
        {
            var forms = Application.OpenForms.Cast<Form>().ToList();
            foreach (var dialog in forms.Where(f => !(f is Loginfm) && f.Visible))
                Answer(dialog, forms.OfType<Loginfm>().FirstOrDefault());
        }

        static void Step(object sender, EventArgs e)
        {
            var forms = Application.OpenForms.Cast<Form>().ToList();
            var login = forms.OfType<Loginfm>().FirstOrDefault();
            if (busy || login == null || !login.Visible || forms.Any(f => !(f is Loginfm) && f.Visible))
                return;
            if (steps.Count == 0)
                return;
            busy = true;
            try { Run(login, steps.Dequeue()); }
            finally { busy = false; }
        }

        static void Answer(Form dialog, Loginfm login)
        {
            var box = AllControls(dialog).OfType<TextBox>().FirstOrDefault();
            string text = box != null ? Labels(dialog) : Message(dialog);
            Say("dialog " + dialog.Text + "|" + text.Split('\n')[0].Trim());
            if (login != null) Show(login);
            if (box != null) box.Text = input;
            var button = dialog.AcceptButton as Button ?? AllControls(dialog).OfType<Button>().FirstOrDefault();
            if (button != null) button.PerformClick();
            else dialog.Close();
        }

        static void Run(Loginfm login, string step)
        {
            string verb = step.Split(' ')[0], arg = step.Substring(verb.Length).Trim();
            switch (verb)
            {
                case "show":
                    Show(login);
                    break;
                case "set":
                    int eq = arg.IndexOf('=');
                    Control(login, arg.Substring(0, eq)).Text = arg.Substring(eq + 1);
                    break;
                case "click":
                    ((Button)Control(login, arg)).PerformClick();
                    break;
                case "call":
                    MethodInfo method = typeof(Loginfm).GetMethod(arg, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                    object result = method.Invoke(login, method.GetParameters().Length == 1 ? new object[] { null } : null);
                    Say(arg + "=" + result);
                    break;
                case "close":
                    login.Close();
                    break;
            }
        }

        static void Show(Loginfm login)
        {
            foreach (string name in new[] { "serverTxt", "dbtxt", "passtxt", "USERNM" })
                Say(name + "=" + Control(login, name).Text);
            foreach (string name in new[] { "cmbCompany", "cmbDept" })
            {
                var combo = (ComboBox)Control(login, name);
                Say(name + "=" + string.Join(",", combo.Items.Cast<object>().Select(combo.GetItemText))
                    + (combo.Visible ? "" : " (hidden)"));
            }
            Say("visible=" + string.Join(",", AllControls(login).Where(c => c.Visible && c.Parent == login).Select(c => c.Name)));
        }

        static Control Control(Loginfm login, string name)
        {
            return (Control)typeof(Loginfm).GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(login);
        }

        static IEnumerable<Control> AllControls(Control parent)
        {
            foreach (Control c in parent.Controls)
            {
                yield return c;
                foreach (var child in AllControls(c))
                    yield return child;
            }
        }

        static string Labels(Form dialog)
        {
            return string.Join(" ", AllControls(dialog).OfType<Label>().Select(l => l.Text));
        }

        // Mono's MessageBox draws its text itself and keeps it in the field msgbox_text.
        static string Message(Form dialog)
        {
            var field = dialog.GetType().GetField("msgbox_text", BindingFlags.Instance | BindingFlags.NonPublic);
            return field == null ? "" : (string)field.GetValue(dialog);
        }
    }
}
