/*
 * Entry point for running the designer without the host. It reads the command line and builds the
 * designer window, either with input and output paths and a message flag or with no arguments.
 * Without arguments it runs the built window's message loop; then it calls Application.Exit.
 */
using System;
using System.Windows.Forms;

namespace SharcDesignerVDSP
{
    static class Program
    {
        /// <summary>
        /// Kept in a static field because the entry point and both initializers are static.
        /// </summary>
        static SharcDesignerMain designwin;

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static void InitializeDesignWindow(string input, string output, bool dispmsg)
        {
            Cursor.Current = Cursors.WaitCursor;
            designwin = new SharcDesignerMain(input, output, dispmsg);
            designwin.WindowState = FormWindowState.Maximized;
            Cursor.Current = Cursors.Default;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static void InitializeDesignWindow()
        {
            Cursor.Current = Cursors.WaitCursor;
            designwin = new SharcDesignerMain();
            designwin.WindowState = FormWindowState.Maximized;
            designwin.BringToFront();
            Cursor.Current = Cursors.Default;

        }

        /// <summary>
        /// Point d'entrée principal de l'application.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        [STAThread]
        static void Main()
        {
            // args[0] is the program path, so a length of 4 means three user arguments.
            string[] args = Environment.GetCommandLineArgs();
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            if (args.Length == 4)
            {
                // Only "false" or "0" turn messages off; any other value, such as "no", leaves
                // them on.
                InitializeDesignWindow(args[1], args[2], (((args[3] == "false") || (args[3] == "0")) ? false : true));
            }
            else if (args.Length > 2)
            {
                // In this branch messages are always on.
                InitializeDesignWindow(args[1], args[2], true);
            }
            else
            {
                InitializeDesignWindow();
                Application.Run(designwin);
            }

            Application.Exit();
        }
    }
}
