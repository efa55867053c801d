using System.Windows.Forms;

namespace wxmClient
{
    static class Program
    {
        static void Main()
        {
            ApplicationContext context = new ApplicationContext(new frmMain());
            // Under Mono, Application.Exit posts its quit message to the main form's window, so
            // once that form is gone (closed by an Exit inside a modal loop) the quit is lost.
            context.MainForm.Disposed += delegate { context.MainForm = null; };
            Application.Run(context);
        }
    }
}
