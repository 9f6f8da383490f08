/*
 * Starts the desktop program by enabling visual styles and running the Converter form until it
 * closes.
 */
using System;
using System.Windows.Forms;

namespace ER8x5_Converter
{
    static class Program
    {
        [STAThread]
        static void Main()
        {
            Application.EnableVisualStyles();
            Application.Run(new Converter());
        }
    }
}
