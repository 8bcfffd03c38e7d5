using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;

namespace C1.Data.Designer.Harness
{
    // Usage: C1.Data.Designer.Harness ASSEMBLY TYPE METHOD [designer argument...]
    // The static METHOD of TYPE in ASSEMBLY returns the steps of the run (a Delegate[]); then the schema designer
    // starts through its own Main (C1.Data.Designer.exe beside this program) with the designer arguments, and the
    // steps run one at a time on its thread: an Action once the step before it has returned, an Action<Form> while
    // the step before it waits in a modal dialog it opened (it gets that dialog, to answer it). The first step that
    // throws, or an exception the designer leaves unhandled, ends the run with exit code 1; a run that waits more
    // than a minute for its next step ends with exit code 2. After the last step the run ends with exit code 0
    // (when a step closed the main window, once Main has returned).
    static class Program
    {
        static Delegate[] steps;
        static int next;
        // The forms open when each step still running began: a dialog step answers a form opened since.
        static readonly Stack<Form[]> running = new Stack<Form[]>();
        static DateTime lastStep = DateTime.Now;
        static System.Threading.Timer watchdog;

        [STAThread]
        static int Main(string[] args)
        {
            var scenario = Assembly.LoadFrom(Path.GetFullPath(args[0])).GetType(args[1], true)
                .GetMethod(args[2], BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic);
            steps = (Delegate[])scenario.Invoke(null, null);
            Application.ThreadException += (sender, e) => Fail("the designer threw", e.Exception);
            AppDomain.CurrentDomain.UnhandledException += (sender, e) => Fail("a thread threw", (Exception)e.ExceptionObject);
            watchdog = new System.Threading.Timer(Watch, null, 5000, 5000);
            Schedule();
            var designer = Assembly.LoadFrom(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "C1.Data.Designer.exe"));
            designer.EntryPoint.Invoke(null, new object[] { args.Skip(3).ToArray() });
            if (next < steps.Length)
                Fail("the designer ended before step " + next, null);
            Say("main returned");
            return 0;
        }

        static void Say(string line)
        {
            Console.WriteLine(line);
            Console.Out.Flush();
        }

        static void Fail(string what, Exception ex)
        {
            Say("FAILED: " + what + (ex != null ? ": " + ex : ""));
            Environment.Exit(1);
        }

        // A fresh timer per step: Mono fires no timer again while its own Tick runs, and a step may wait in a dialog.
        static void Schedule()
        {
            if (next == steps.Length)
                return;
            var timer = new Timer { Interval = 150 };
            timer.Tick += (sender, e) => Tick(timer);
            timer.Start();
        }

        static void Tick(Timer timer)
        {
            Delegate step = steps[next];
            Form dialog = null;
            if (running.Count > 0)
                dialog = Application.OpenForms.Cast<Form>().LastOrDefault(f => f.Visible && f.Modal && !running.Peek().Contains(f));
            if (running.Count == 0 ? !(step is Action) : dialog == null || !(step is Action<Form>))
                return;
            timer.Stop();
            timer.Dispose();
            int index = next++;
            Say("step " + index + (dialog != null ? " in " + dialog.GetType().Name + " \"" + dialog.Text + "\"" : ""));
            lastStep = DateTime.Now;
            running.Push(Application.OpenForms.Cast<Form>().ToArray());
            Schedule();
            try
            {
                if (dialog != null)
                    ((Action<Form>)step)(dialog);
                else
                    ((Action)step)();
            }
            catch (Exception ex)
            {
                Fail("step " + index, ex);
            }
            running.Pop();
            lastStep = DateTime.Now;
            if (next == steps.Length && running.Count == 0 && Application.OpenForms.Cast<Form>().Any(f => f.Visible))
            {
                Say("done");
                Environment.Exit(0);
            }
        }

        static void Watch(object state)
        {
            if ((DateTime.Now - lastStep).TotalSeconds < 60)
                return;
            Say("STUCK before step " + next + "; open: " + string.Join(", ", Application.OpenForms.Cast<Form>().Select(f => f.GetType().Name + " \"" + f.Text + "\"")));
            Environment.Exit(2);
        }
    }
}
