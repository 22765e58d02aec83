// Test helper, not a test: reaches the windows' private members and runs their background jobs.
using System;
using System.ComponentModel;
using System.Configuration;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;

namespace SyroLin.Tests
{
    /// <summary>Reflection and message-pump helpers shared by the window tests.</summary>
    internal static class Ui
    {
        const BindingFlags Any = BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public;

        internal static T Field<T>(object o, string name) => (T)o.GetType().GetField(name, Any).GetValue(o);
        internal static void SetField(object o, string name, object value) => o.GetType().GetField(name, Any).SetValue(o, value);
        // By name and number of arguments, so that overloads are told apart.
        internal static object Call(object o, string name, params object[] args) =>
            o.GetType().GetMethods(Any).Single(m => m.Name == name && m.GetParameters().Length == args.Length).Invoke(o, args);
        internal static ApplicationSettingsBase Settings =>
            (ApplicationSettingsBase)typeof(SyroLinForm).Assembly.GetType("SyroLin.Properties.Settings").GetProperty("Default").GetValue(null);

        /// <summary>The main window shown; its worker's completion comes back to this thread, as in the program.</summary>
        internal static SyroLinForm ShowForm()
        {
            SynchronizationContext.SetSynchronizationContext(new WindowsFormsSynchronizationContext());
            var form = new SyroLinForm("test");
            form.Show();
            Application.DoEvents();
            return form;
        }

        /// <summary>Runs the UI until the form's background worker has finished and the form has reported.</summary>
        internal static void WaitFor(Form form, string worker = "irBgWorker")
        {
            var bg = Field<BackgroundWorker>(form, worker);
            for (var until = DateTime.Now.AddSeconds(60); (bg.IsBusy || form.UseWaitCursor) && DateTime.Now < until; Thread.Sleep(20))
                Application.DoEvents();
            for (int i = 0; i < 10; i++) { Application.DoEvents(); Thread.Sleep(10); }
        }

        /// <summary>Clicks a handler, waits for its job and returns the result bar's text.</summary>
        internal static string Run(Form form, string handler)
        {
            Call(form, handler, form, EventArgs.Empty);
            WaitFor(form);
            return Field<Control>(form, "resultBar").Text;
        }
    }
}
