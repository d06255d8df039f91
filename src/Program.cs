/*
 * Entry point: runs the main window's message loop on an STA thread.
 */
using System;
using System.Windows.Forms;

namespace MCSGUI
{
    static class Program
    {
        [STAThread]
        static void Main()
        {
            Application.Run(new Window_Main());
        }
    }
}
