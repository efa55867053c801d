using System.Windows.Forms;

namespace wxmClient
{
    static class Program
    {
        static void Main()
        {
            Application.Run(new frmMain());
        }
    }
}
