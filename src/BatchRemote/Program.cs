/*
 * Starts the Windows Forms app with visual styles and GDI text rendering, then runs MainForm until
 * it closes.
 */
using System;
using System.Windows.Forms;

namespace RdpManager
{
    static class Program
    {
        /// <summary>The start of the batch remote-management window.</summary>
        [STAThread]
        static void Main()
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            Application.Run(new MainForm());
        }
    }
}
