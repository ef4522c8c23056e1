/*
 * Applies process-wide Windows Forms settings: visual styles, GDI text rendering by default, and
 * system-aware DPI. These must run before any window is created.
 */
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
            Application.SetHighDpiMode(HighDpiMode.SystemAware);
        }
    }
}
