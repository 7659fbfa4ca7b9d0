using System;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Microsoft.CSharp;
using NUnit.Framework;

namespace Tests
{
    /// <summary>
    /// Reaches the forms' private members as their own handlers do, pumps the UI thread, and
    /// answers every message box (Yes/OK) and modal browser form, recording what they said.
    /// </summary>
    public static class UI
    {
        const BindingFlags All = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static;
        public static readonly List<string> Boxes = new List<string>();
        public static int ModalBrowsers;
        static System.Windows.Forms.Timer answerer;

        public static T F<T>(object o, string name) => (T)o.GetType().GetField(name, All).GetValue(o);

        public static void Call(object o, string name, params object[] args)
        {
            try { o.GetType().GetMethod(name, All).Invoke(o, args); }
            catch (TargetInvocationException e) { throw e.InnerException; }
        }

        public static void Wait(Func<bool> done, int ms = 15000)
        {
            Stopwatch sw = Stopwatch.StartNew();
            while (!done())
            {
                Application.DoEvents();
                Thread.Sleep(20);
                if (sw.ElapsedMilliseconds > ms) Assert.Fail("timed out");
            }
        }

        /// <summary>
        /// Runs a request off the UI thread, which keeps pumping meanwhile: under mono a UI thread
        /// that blocks on a request right after a WebBrowser form navigated that host stalls.
        /// </summary>
        public static T Off<T>(Func<T> request)
        {
            var t = System.Threading.Tasks.Task.Run(request);
            Wait(() => t.IsCompleted);
            return t.Result;
        }

        public static string Http(string url) => Off(() => new System.Net.WebClient { Encoding = System.Text.Encoding.UTF8 }.DownloadString(url));

        public static void Answer()
        {
            if (answerer != null) return;
            answerer = new System.Windows.Forms.Timer { Interval = 100 };
            answerer.Tick += (s, e) => {
                foreach (Form f in Application.OpenForms.Cast<Form>().ToList())
                {
                    if (f.GetType().Name == "MessageBoxForm")
                    {
                        Boxes.Add(F<string>(f, "msgbox_text"));
                        f.DialogResult = DialogResult.Yes;
                    }
                    else if (f.Modal && f.GetType().Name == "browser")
                    {
                        ModalBrowsers++;
                        f.DialogResult = DialogResult.Cancel;
                    }
                }
            };
            answerer.Start();
        }

        public static void Compile(string path, string source)
        {
            CompilerResults r = new CSharpCodeProvider().CompileAssemblyFromSource(
                new CompilerParameters { OutputAssembly = path, GenerateExecutable = true }, source);
            Assert.That(r.Errors.HasErrors, Is.False);
        }
    }
}
