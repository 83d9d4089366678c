/*
 * Runs the main form in a single-threaded apartment message loop and passes the command-line
 * arguments on to it unchanged.
 */
using System;
using System.Windows.Forms;

namespace UpdateOnFly_OPC_UA
{
    static class Program
    {
        /// <summary>
        /// Главная точка входа для приложения.
        /// </summary>
        [STAThread]
        static void Main(string[] args)
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            Application.Run(new Form1(args));
        }
    }
}
