using System;
using System.Windows.Forms;

namespace ElviTor
{
    static class Program
    {
        /// <summary>
        /// Entry point: opens the main window with the device and sensor table.
        /// </summary>
        [STAThread]
        static void Main()
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            Application.Run(new Form1());
        }
    }
}
