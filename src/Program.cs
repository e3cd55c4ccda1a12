/*
 * Windows Forms entry point that runs Form1 on a single-threaded apartment thread.
 */
using System;
using System.Windows.Forms;

namespace MonitorEmail_PopSmtp
{
    static class Program
    {
        [STAThread]
        static void Main()
        {
            Application.Run(new Form1());
        }
    }
}
