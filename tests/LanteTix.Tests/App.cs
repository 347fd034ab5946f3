using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using LanteTix;
using Microsoft.Win32;
using Xunit;

// One Form3 at a time: the tests share the settings key, teams.db and port 3070.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace LanteTix.Tests
{
    /// <summary>
    /// Starts Form3 the way the program does, from a cleared settings key: shown, so its Load builds
    /// the control panel and the main board and its licence check opens the licence dialog, which is
    /// closed the way a user closes it. Private members are reached through reflection.
    /// </summary>
    public sealed class App : IDisposable
    {
        public readonly Form3 Form;
        public readonly MainBoard Board;

        /// <param name="clearSettings">false restarts the program on the settings the last one saved.</param>
        public App(bool clearSettings = true)
        {
            if (clearSettings)
                Registry.CurrentUser.DeleteSubKeyTree(Form3.SettingsKey, false);
            Form = new Form3();
            Dialogs = Answer(DialogResult.Cancel, () => Form.Show());
            Board = Get<MainBoard>("mainBoard");
        }

        /// <summary>The captions of the dialogs that opened while the program started.</summary>
        public List<string> Dialogs { get; }

        public T Get<T>(string field)
        {
            return (T)typeof(Form3).GetField(field, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).GetValue(Form);
        }

        public void Set(string field, object value)
        {
            typeof(Form3).GetField(field, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).SetValue(Form, value);
        }

        public string Text(string control)
        {
            return Get<Control>(control).Text;
        }

        /// <summary>Runs one of Form3's handlers, with the control it is wired to, or sender, as sender.</summary>
        public void Call(string handler, object sender = null, EventArgs args = null)
        {
            MethodInfo method = typeof(Form3).GetMethod(handler, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public);
            Type argsType = method.GetParameters()[1].ParameterType;
            if (args == null)
                args = argsType == typeof(EventArgs) ? EventArgs.Empty : (EventArgs)Activator.CreateInstance(argsType, NewArgs(argsType));
            method.Invoke(Form, new[] { sender ?? Form, args });
        }

        /// <summary>Runs handler with the named control (or timer) as sender, as the program wires it.</summary>
        public void Press(string handler, string sender)
        {
            Call(handler, Get<object>(sender));
        }

        /// <summary>Gives the named file dialog a file and runs its FileOk handler, as when a user picks it.</summary>
        public void Pick(string dialog, string file)
        {
            FileDialog fileDialog = Get<FileDialog>(dialog);
            fileDialog.FileName = file;
            Call(dialog + "_FileOk", fileDialog);
        }

        public void SetText(string control, string text)
        {
            Get<Control>(control).Text = text;
        }

        private static object[] NewArgs(Type argsType)
        {
            if (argsType == typeof(System.ComponentModel.CancelEventArgs))
                return new object[0];
            if (argsType == typeof(LinkLabelLinkClickedEventArgs))
                return new object[] { null };
            throw new ArgumentException(argsType.Name);
        }

        /// <summary>
        /// Runs action; each modal dialog that opens meanwhile (a message box, the licence dialog) is
        /// answered with result, after open (if given) has seen it. Returns the captions of the dialogs answered.
        /// </summary>
        public static List<string> Answer(DialogResult result, Action action, Action<Form> open = null)
        {
            List<string> captions = new List<string>();
            Timer timer = new Timer { Interval = 50 };
            timer.Tick += (sender, e) =>
            {
                foreach (Form dialog in Application.OpenForms.Cast<Form>().Where(f => f.Modal).ToList())
                {
                    captions.Add(dialog.Text);
                    open?.Invoke(dialog);
                    dialog.DialogResult = result;
                }
            };
            timer.Start();
            try
            {
                action();
            }
            finally
            {
                timer.Dispose();
            }
            return captions;
        }

        /// <summary>Runs until done() holds, pumping the UI thread's messages, for at most ten seconds.</summary>
        public static bool PumpUntil(Func<bool> done)
        {
            System.Diagnostics.Stopwatch watch = System.Diagnostics.Stopwatch.StartNew();
            while (!done() && watch.ElapsedMilliseconds < 10000)
            {
                Application.DoEvents();
                System.Threading.Thread.Sleep(20);
            }
            return done();
        }

        /// <summary>A 4x4 PNG file in the temp folder.</summary>
        public static string NewPng()
        {
            string path = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "lantetix-test-logo.png");
            using (System.Drawing.Bitmap bitmap = new System.Drawing.Bitmap(4, 4))
                bitmap.Save(path, System.Drawing.Imaging.ImageFormat.Png);
            return path;
        }

        public void Dispose()
        {
            Board.Dispose();
            Form.Dispose();
            Registry.CurrentUser.DeleteSubKeyTree(Form3.SettingsKey, false);
        }
    }
}
