/*
 * Starts the tool on a single-threaded apartment thread, enables visual styles, and runs MainForm
 * until the window closes.
 */
using System;
using System.Windows.Forms;

namespace GTImageEncoderTool
{
    /// <summary>
    /// システムメイン
    /// </summary>
    static class Program
    {
        [STAThread]
        static void Main()
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            Application.Run(new MainForm());
        }
    }
}
