using System;
using System.Windows.Forms;

namespace ElmeLia
{
    static class Program
    {
        [STAThread]
        static void Main(string[] args)
        {
            // Given a scripts folder and a plan file, writes that plan instead of opening the window.
            if (args.Length == 2)
            {
                new MainTask(null, MainTask.STR_ELVOVIA_PRODUCT_GARTATRO, 0).CreateStoryboardFromDirectory(args[0], args[1]);
                return;
            }
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            Application.Run(new Form_Main());
        }
    }
}
