/*
 * Runs the updater under mono in a fresh program folder against a served folder, then checks the
 * local folder was brought into line with it. Changed and new served files must arrive, while
 * local files and folders absent from the served side must go. Everything under addons and Data
 * must stay as it was. The served main executable must then be started from the local folder.
 */
using System;
using System.Diagnostics;
using System.IO;
using NUnit.Framework;

namespace Tests
{
    public class UpdaterTest
    {
        static void Put(string dir, string name, string text)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(Path.Combine(dir, name)));
            File.WriteAllText(Path.Combine(dir, name), text);
        }

        [Test]
        public void UpdateBringsFolderToServerListThenStartsTiebaBox()
        {
            // The served root is wiped first so files from earlier runs cannot count.
            string served = Environment.GetEnvironmentVariable("TBBOX_UPDATE_ROOT") ?? "/tmp/tbbox-update";
            string local = Path.Combine(Path.GetTempPath(), "tbbox-program-" + Guid.NewGuid().ToString("N"));
            if (Directory.Exists(served)) Directory.Delete(served, true);
            foreach (string dir in new[] { served, local })
            {
                Directory.CreateDirectory(dir);
                // Both folders get the same updater and libraries, leaving only the files written
                // below to differ.
                foreach (string f in Directory.GetFiles(TestContext.CurrentContext.TestDirectory))
                    if (f.Contains("Tiebabox_Update.exe") || (f.EndsWith(".dll") && !f.Contains("nunit") && !f.Contains("Tests")))
                        File.Copy(f, Path.Combine(dir, Path.GetFileName(f)));
                Directory.CreateDirectory(Path.Combine(dir, "addons"));
                Directory.CreateDirectory(Path.Combine(dir, "Data"));
            }
            Put(local, "changed.txt", "old");
            Put(local, "gone.txt", "gone");
            Put(local, "olddir/x.txt", "x");
            Put(local, "addons/ext.exe", "extension");
            Put(local, "Data/Users.json", "[]");
            Put(served, "changed.txt", "new");
            Put(served, "newdir/new.txt", "fresh");
            // The built executable writes a file named started into its working directory, showing
            // it ran from the local folder.
            UI.Compile(Path.Combine(served, "TiebaBox.exe"), "class P { static void Main() { System.IO.File.WriteAllText(\"started\", \"\"); } }");

            Process p = Process.Start(new ProcessStartInfo("mono", "Tiebabox_Update.exe") { WorkingDirectory = local, UseShellExecute = false });
            // Waits for a visible window named exactly Yes and clicks at 10,10 inside it to answer
            // the updater's prompt, giving up after 20 s.
            Process.Start("xdotool", "search --sync --onlyvisible --name ^Yes$ mousemove --window %1 10 10 click 1").WaitForExit(20000);
            Assert.That(p.WaitForExit(60000), Is.True);
            // Polls up to 100 times at 100 ms, 10 s in all, because the started file may appear
            // only after the updater exits.
            for (int i = 0; i < 100 && !File.Exists(Path.Combine(local, "started")); i++) System.Threading.Thread.Sleep(100);

            Assert.That(File.ReadAllText(Path.Combine(local, "changed.txt")), Is.EqualTo("new"));
            Assert.That(File.ReadAllText(Path.Combine(local, "newdir/new.txt")), Is.EqualTo("fresh"));
            Assert.That(File.Exists(Path.Combine(local, "gone.txt")), Is.False);
            Assert.That(Directory.Exists(Path.Combine(local, "olddir")), Is.False);
            Assert.That(File.Exists(Path.Combine(local, "addons/ext.exe")), Is.True);
            Assert.That(File.ReadAllText(Path.Combine(local, "Data/Users.json")), Is.EqualTo("[]"));
            Assert.That(File.Exists(Path.Combine(local, "started")), Is.True);
        }
    }
}
