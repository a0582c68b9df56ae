/*
 * Starts the WPF application and shows an ML_MSA window as its main window.
 */
using System;
using System.Windows;

namespace SELDELIN
{
    public class App : Application
    {
        /// <summary>
        /// WPF needs its UI thread to run in a single-threaded apartment.
        /// </summary>
        [STAThread]
        public static void Main()
        {
            new App().Run(new ML_MSA());
        }
    }
}
