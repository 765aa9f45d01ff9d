using System;
using System.Windows.Forms;
using ClassLib;

namespace TrendViewerExample
{
    /// <summary>
    /// Shows the trend viewer as a host program does: a TrendMemory, its Create and CreateWindow,
    /// and a message loop that ends when that window closes.
    /// </summary>
    static class Program
    {
        [STAThread]
        static void Main()
        {
            TrendMemory trend = new TrendMemory();
            trend.Create(100);
            trend.CreateWindow(null);
            Application.Run(Application.OpenForms[0]);
        }
    }
}
