using System;
using System.Windows;

namespace Quaneno.QFan.Wpf.Start
{
    /// <summary>
    /// Start of Q-Fan: runs the application with its main window, which gets the command line (a
    /// project to open).
    /// </summary>
    static class Program
    {
        [STAThread]
        static void Main(string[] args)
        {
            new Application().Run(new QFanWindow { Parameters = args });
        }
    }
}
