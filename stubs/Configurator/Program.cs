// Stand-in for the C4D Configurator, the separate program that sets up a C4D head. The profiler
// starts it from Tools > C4D Configurator (no arguments) or from a point of its chart
// ("C4DProfilerV2 <channel> <frequency kHz> <amplitude %> <head gain True|False>"); the real
// program is not here. This one shows the arguments it was given. The profiler finds it through
// its uninstall entry, which registry/ holds for Mono's registry (MONO_REGISTRY_PATH).
using System;
using System.Drawing;
using System.Windows.Forms;

namespace C4DConfigurator
{
    static class Program
    {
        [STAThread]
        static void Main(string[] args)
        {
            ListBox arguments = new ListBox { Dock = DockStyle.Fill };
            arguments.Items.Add(args.Length == 0 ? "Started without arguments." : "Started with these arguments:");
            arguments.Items.AddRange(args);
            Form window = new Form { Text = "C4D Configurator", ClientSize = new Size(400, 160) };
            window.Controls.Add(arguments);
            Application.Run(window);
        }
    }
}
