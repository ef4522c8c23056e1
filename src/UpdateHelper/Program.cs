/*
 * Applies process-wide Windows Forms settings: visual styles and GDI text rendering by default;
 * system-aware DPI is declared in app.manifest. These must run before any window is created.
 * Main applies them and runs the progress window.
 */
using System;
using System.Windows.Forms;

namespace UpdateHelper
{
    /// <summary>
    /// 更新辅助程序
    /// </summary>
    static class ApplicationConfiguration
    {
        public static void Initialize()
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
        }
    }

    static class Program
    {
        [STAThread]
        static void Main()
        {
            ApplicationConfiguration.Initialize();
            Application.Run(new FormMain());
        }
    }
}
