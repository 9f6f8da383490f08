// Stand-in for Windows Explorer, %WINDIR%\explorer.exe, which the profiler's Help menu starts to
// show a folder (Open Hardware Manual Folder, Open Demo Folder). Mono has no Windows folder: the
// setting WINDIR names this program's folder. It lists what the folder it was given holds; like
// Explorer it takes its whole command line as the path, spaces and all.
using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

namespace Explorer
{
    static class Program
    {
        [STAThread]
        static void Main(string[] args)
        {
            string folder = string.Join(" ", args);
            ListBox entries = new ListBox { Dock = DockStyle.Fill };
            foreach (string entry in Directory.GetFileSystemEntries(folder))
                entries.Items.Add(Path.GetFileName(entry));
            Form window = new Form { Text = folder, ClientSize = new Size(480, 240) };
            window.Controls.Add(entries);
            Application.Run(window);
        }
    }
}
