/*
 * Starts the designer on its own. It chooses between a constructor that takes an input path, an
 * output path and a message flag, and the no-argument constructor, based on how many command-line
 * arguments are given. Either form is built maximized and stored in designwin.
 */
using System;
using System.Windows.Forms;

namespace SharcDesigner
{
    static class Program
    {
        private static SharcDesignerMain designwin;

        //Initialize the designer form
        static private void InitializeDesignWindow(string input, string output, bool dispmsg)
        {
            Cursor.Current = Cursors.WaitCursor;
            designwin = new SharcDesignerMain(input, output, dispmsg);
            // Both initializers maximize the form, but only the no-argument one also calls
            // BringToFront.
            designwin.WindowState = FormWindowState.Maximized;
            Cursor.Current = Cursors.Default;
        }

        //Initialize the designer form
        static private void InitializeDesignWindow()
        {
            Cursor.Current = Cursors.WaitCursor;
            designwin = new SharcDesignerMain();
            designwin.WindowState = FormWindowState.Maximized;
            designwin.BringToFront();
            Cursor.Current = Cursors.Default;
        }

        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        [STAThread]
        static void Main()
        {
            // arr[0] is the program path, so a length of 4 means three user arguments.
            string[] arr = Environment.GetCommandLineArgs();
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            // For example, "in out NODSP" gives a length of 4 and turns messages off. Only "nodsp"
            // or "NODSP" does this; "NoDsp" leaves them on. A length of 3, or 5 and more, uses the
            // first two arguments with messages on.
            if (arr.Length == 4)
            {
                //Read files and disp msg
                InitializeDesignWindow(arr[1], arr[2], ((arr[3] == "nodsp" || arr[3] == "NODSP") ? false : true));
            }
            else if (arr.Length > 2)
            {
                //Read file and disp msg
                InitializeDesignWindow(arr[1], arr[2], true);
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
