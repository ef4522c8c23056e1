/*
 * Runs a borderless, always-on-top progress window that starts an update as soon as it loads.
 * Command-line options are parsed into an UpdateArguments, then StartUpdateAsync waits for a given
 * process to exit and fills the target directory, either from a zip archive extracted to a
 * temporary folder or from a source folder. It then launches the executable and schedules deletion
 * of its own file. All progress passes through UpdateProgress, which marshals to the UI thread.
 * The _isUpdating flag, held for the whole of StartUpdateAsync, makes the close button refuse to
 * exit while work runs.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.IO.Compression;
using System.Runtime.InteropServices;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace UpdateHelper
{
    /// <summary>
    /// 主窗体
    /// </summary>
    public class FormMain : Form
    {
        /// <summary>
        /// Filled once by ParseArguments during OnLoad; every later step reads it.
        /// </summary>
        private UpdateArguments _arguments;
        /// <summary>
        /// True only while StartUpdateAsync runs; BtnClose_Click checks it before allowing exit.
        /// </summary>
        private bool _isUpdating = false;

        public FormMain()
        {
            InitializeComponent();

            // 移除关闭按钮焦点边框
            btnClose.FlatAppearance.BorderSize = 0;

            // 窗体双缓冲减少闪烁
            this.DoubleBuffered = true;

            // 绑定窗体拖动
            Paint += (s, e) => DrawBorder(e.Graphics);
            // The form has no native frame (FormBorderStyle is None), so left-button presses on
            // this panel are passed to the window through the two native calls below, per the drag
            // comment above.
            panelTitleBar.MouseDown += (s, e) =>
            {
                if (e.Button == MouseButtons.Left)
                {
                    NativeMethods.ReleaseCapture();
                    NativeMethods.SendMessage(Handle, 0xA1, 0x2, 0);
                }
            };
        }

        protected override void OnLoad(EventArgs e)
        {
            // base.OnLoad runs first so Load subscribers finish before parsing and updating begin.
            base.OnLoad(e);

            // 解析命令行参数
            ParseArguments();

            // 开始更新
            StartUpdateAsync();
        }

        /// <summary>
        /// 解析命令行参数
        /// </summary>
        private void ParseArguments()
        {
            // Index 0 is the executable path, which matches no option and is skipped by the loop.
            string[] args = Environment.GetCommandLineArgs();
            _arguments = new UpdateArguments();

            // Each option consumes the following argument through ++i, so a value is never re-read
            // as an option. An option in last position is ignored, unknown tokens are skipped, and
            // a repeated option overwrites the earlier value.
            for (int i = 0; i < args.Length; i++)
            {
                switch (args[i])
                {
                    case "--source":
                        if (i + 1 < args.Length)
                            _arguments.SourceDir = args[++i];
                        break;
                    case "--target":
                        if (i + 1 < args.Length)
                            _arguments.TargetDir = args[++i];
                        break;
                    case "--pid":
                        // ++i consumes the value even when TryParse fails; ProcessId then stays 0
                        // and StartUpdateAsync skips the wait.
                        if (i + 1 < args.Length && int.TryParse(args[++i], out int pid))
                            _arguments.ProcessId = pid;
                        break;
                    case "--exe":
                        if (i + 1 < args.Length)
                            _arguments.MainExe = args[++i];
                        break;
                    case "--args":
                        if (i + 1 < args.Length)
                            _arguments.LaunchArgs = args[++i];
                        break;
                    case "--zip":
                        if (i + 1 < args.Length)
                            _arguments.ZipPath = args[++i];
                        break;
                }
            }
        }

        /// <summary>
        /// 开始更新
        /// </summary>
        private async Task StartUpdateAsync()
        {
            // Step order is fixed: validate, wait for exit, copy, launch, then clean up. Any
            // exception stops the remaining steps and lands in the catch below.
            _isUpdating = true;

            try
            {
                lblStatus.Text = "正在准备更新...";

                // 验证参数
                if (string.IsNullOrEmpty(_arguments.TargetDir))
                    throw new ArgumentException("目标目录未指定");

                // 等待主程序退出
                if (_arguments.ProcessId > 0)
                {
                    // Only a positive id is waited for. This runs before any copy so the exiting
                    // process no longer holds the install files.
                    await WaitForProcessExitAsync();
                }

                // 执行更新
                if (!string.IsNullOrEmpty(_arguments.ZipPath))
                {
                    // 使用ZIP更新
                    await ExtractAndCopyZipAsync();
                }
                else if (!string.IsNullOrEmpty(_arguments.SourceDir))
                {
                    // 使用源目录更新
                    await CopyFilesAsync();
                }
                else
                {
                    // A zip path wins when both sources are given. With neither, the update fails
                    // here, after any wait has already happened.
                    throw new ArgumentException("未指定更新源");
                }

                // 启动主程序
                if (!string.IsNullOrEmpty(_arguments.MainExe) && File.Exists(_arguments.MainExe))
                {
                    // The existence check runs after copying, so an executable delivered by the
                    // update itself counts. A missing or unset executable is skipped silently.
                    StartApplication();
                }

                // 更新完成
                lblStatus.Text = "更新完成！";
                lblDetails.Text = "正在启动程序...";
                progressBar.Value = 100;

                // Keeps the completion text visible for 1.5 seconds before the window closes.
                await Task.Delay(1500);

                // 清理并退出
                Cleanup();
                // Cleanup starts the deletion batch before exiting; the batch's one-second pause
                // lets this process end first.
                Application.Exit();
            }
            catch (Exception ex)
            {
                // On failure the window stays open with the message, and the exception is appended
                // to UpdateHelper.log in the temp folder.
                lblStatus.Text = "更新失败";
                lblDetails.Text = ex.Message;

                // 记录错误
                File.AppendAllText(Path.Combine(Path.GetTempPath(), "UpdateHelper.log"),
                    $"[{DateTime.Now:yyyy-MM-dd HH:mm:ss}] {ex}\n\n");
            }
            finally
            {
                // Cleared on both paths so the close button works after a failure.
                _isUpdating = false;
            }
        }

        /// <summary>
        /// 等待主程序退出
        /// </summary>
        private async Task WaitForProcessExitAsync()
        {
            // Progress is reported from 0 up to 90 here: each of at most 30 one-second polls adds
            // 3.
            UpdateProgress(0, "正在等待主程序退出...", "请关闭主程序以继续更新");

            // GetProcessById throws ArgumentException when no process has that id; the catch
            // treats that as already exited.
            try
            {
                // 获取主程序进程
                var process = Process.GetProcessById(_arguments.ProcessId);
                if (process != null)
                {
                    // 等待进程退出，最多等待30秒
                    int waitTime = 0;
                    // Example: a process that exits after 4 seconds leaves waitTime at 4, and the
                    // bar shows 12.
                    while (!process.HasExited && waitTime < 30)
                    {
                        await Task.Delay(1000);
                        waitTime++;
                        UpdateProgress(waitTime * 3, $"正在等待主程序退出... ({waitTime}/30 秒)",
                            "如果长时间无法退出，请手动关闭主程序");
                    }

                    if (!process.HasExited)
                    {
                        // Thrown after 30 polls; StartUpdateAsync catches it, shows it and logs
                        // it.
                        throw new TimeoutException("等待主程序退出超时，请手动关闭主程序");
                    }

                    // 额外等待0.5秒确保文件句柄完全释放
                    await Task.Delay(500);
                }
            }
            catch (ArgumentException)
            {
                // 进程已经退出
            }
        }

        /// <summary>
        /// 解压并复制ZIP文件
        /// </summary>
        private async Task ExtractAndCopyZipAsync()
        {
            // Extraction reports progress between 20 and 70, and copying then reports through
            // CopyDirectoryAsync.
            if (!File.Exists(_arguments.ZipPath))
                throw new FileNotFoundException("ZIP文件不存在: " + _arguments.ZipPath);

            // IsValidZipFile only proves the archive opens; a damaged entry can still fail during
            // extraction below.
            UpdateProgress(10, "正在验证ZIP文件...", "");

            // 验证ZIP文件
            if (!IsValidZipFile(_arguments.ZipPath))
                throw new IOException("ZIP文件已损坏或格式不正确");

            // A GUID in the name keeps each run's extraction folder separate from earlier
            // leftovers.
            string tempExtractDir = Path.Combine(Path.GetTempPath(), $"extract_{Guid.NewGuid()}");
            Directory.CreateDirectory(tempExtractDir);

            try
            {
                UpdateProgress(20, "正在解压文件...", "");

                // 逐步解压以显示进度
                using (var archive = ZipFile.OpenRead(_arguments.ZipPath))
                {
                    // The total includes directory entries, but only files advance the count. With
                    // 10 entries of which 2 are folders, the last file gives 20 + 8/10 × 50 = 60,
                    // and the bar then jumps to 70.
                    int totalEntries = archive.Entries.Count;
                    int extractedEntries = 0;

                    // The trailing separator stops the prefix test from accepting a sibling folder
                    // whose name merely starts with the same text.
                    string extractRoot = Path.GetFullPath(tempExtractDir);
                    if (!extractRoot.EndsWith(Path.DirectorySeparatorChar))
                        extractRoot += Path.DirectorySeparatorChar;

                    foreach (var entry in archive.Entries)
                    {
                        // The entry's resolved full path must stay under the extraction root. Any
                        // entry that resolves elsewhere, for example through "..", aborts the
                        // whole update.
                        string extractPath = Path.GetFullPath(Path.Combine(extractRoot, entry.FullName));
                        if (!extractPath.StartsWith(extractRoot, StringComparison.OrdinalIgnoreCase))
                            throw new IOException("ZIP条目路径无效: " + entry.FullName);

                        // Runs for every entry, so directory-only entries still create their
                        // (possibly empty) folders.
                        Directory.CreateDirectory(Path.GetDirectoryName(extractPath)!);

                        // An empty Name marks a directory entry; only file entries are written and
                        // counted.
                        if (!string.IsNullOrEmpty(entry.Name))
                        {
                            entry.ExtractToFile(extractPath, true);
                            extractedEntries++;

                            int progress = 20 + (int)((double)extractedEntries / totalEntries * 50);
                            UpdateProgress(progress, $"正在解压文件... ({extractedEntries}/{totalEntries})",
                                entry.FullName);
                        }
                    }
                }

                // CopyDirectoryAsync maps its own progress to 30–70, so after this point the bar
                // restarts just above 30.
                UpdateProgress(70, "正在复制文件...", "");

                // 复制文件
                await CopyDirectoryAsync(tempExtractDir, _arguments.TargetDir);
            }
            finally
            {
                // 清理临时目录
                try
                {
                    // Runs on success and failure alike. Deletion errors are swallowed so they
                    // cannot replace the exception already in flight.
                    if (Directory.Exists(tempExtractDir))
                        Directory.Delete(tempExtractDir, true);
                }
                catch { }

                // 清理下载的ZIP文件
                try
                {
                    // The downloaded archive is removed even when the update failed.
                    if (File.Exists(_arguments.ZipPath))
                        File.Delete(_arguments.ZipPath);
                }
                catch { }
            }
        }

        /// <summary>
        /// 复制文件
        /// </summary>
        private async Task CopyFilesAsync()
        {
            // Same copy routine as the zip path, but reading straight from the given folder.
            if (!Directory.Exists(_arguments.SourceDir))
                throw new DirectoryNotFoundException("源目录不存在: " + _arguments.SourceDir);

            UpdateProgress(30, "正在复制文件...", "");

            await CopyDirectoryAsync(_arguments.SourceDir, _arguments.TargetDir);

            // 清理源目录（如果是临时目录）
            try
            {
                // The source folder is deleted after a successful copy, and errors are ignored. If
                // the copy throws, this line is never reached.
                if (Directory.Exists(_arguments.SourceDir))
                    Directory.Delete(_arguments.SourceDir, true);
            }
            catch { }
        }

        /// <summary>
        /// 复制目录
        /// </summary>
        private async Task CopyDirectoryAsync(string sourceDir, string targetDir)
        {
            // Copies every file recursively and overwrites existing ones, keeping the relative
            // layout. Files that exist only in the target are left alone.
            if (!Directory.Exists(sourceDir))
                throw new DirectoryNotFoundException("源目录不存在: " + sourceDir);

            // 创建目标目录
            if (!Directory.Exists(targetDir))
                Directory.CreateDirectory(targetDir);

            // 获取所有文件
            var files = Directory.GetFiles(sourceDir, "*.*", SearchOption.AllDirectories);
            // With zero files the loop never runs, so the division below cannot be reached with a
            // zero total.
            int totalFiles = files.Length;
            int copiedFiles = 0;
            List<string> failedFiles = new List<string>();

            foreach (var sourceFile in files)
            {
                // The relative path rebuilds the same layout under the target and also serves as
                // the progress detail text.
                string relativePath = Path.GetRelativePath(sourceDir, sourceFile);
                string targetFile = Path.Combine(targetDir, relativePath);

                string targetFolder = Path.GetDirectoryName(targetFile)!;
                if (!Directory.Exists(targetFolder))
                    Directory.CreateDirectory(targetFolder);

                // A failing file does not stop the loop; the remaining files are still copied.
                try
                {
                    // 复制文件，增加覆盖控制
                    File.Copy(sourceFile, targetFile, true);

                    copiedFiles++;
                    // Example: with 50 files, after 25 copies the bar shows 30 + 25/50 × 40 = 50.
                    int progress = 30 + (int)((double)copiedFiles / totalFiles * 40);
                    UpdateProgress(progress, $"正在复制文件... ({copiedFiles}/{totalFiles})", relativePath);

                    // 小延迟减少系统压力
                    await Task.Delay(10);
                }
                catch (IOException)
                {
                    // On IOException one more copy is attempted after 100 ms; the file is recorded
                    // only when that retry fails too.
                    await Task.Delay(100);

                    // 再次尝试
                    try
                    {
                        File.Copy(sourceFile, targetFile, true);
                        copiedFiles++;
                    }
                    catch
                    {
                        // 文件被占用时标记为失败
                        failedFiles.Add(relativePath);
                    }
                }
                catch (Exception ex)
                {
                    // Other exceptions are recorded together with their message and get no retry.
                    failedFiles.Add(relativePath + " (" + ex.Message + ")");
                }
            }

            // 记录失败的文件
            if (failedFiles.Count > 0)
            {
                // Failures go to a separate temp log, then the update fails, so the program is not
                // launched and the source folder is kept.
                string logPath = Path.Combine(Path.GetTempPath(), "UpdateHelper_CopyFailures.log");
                File.AppendAllText(logPath, $"[{DateTime.Now:yyyy-MM-dd HH:mm:ss}] 复制失败的文件:\n");
                File.AppendAllText(logPath, string.Join("\n", failedFiles) + "\n\n");
                throw new IOException($"部分文件复制失败 ({failedFiles.Count}/{totalFiles})，详见 {logPath}");
            }
        }

        /// <summary>
        /// 启动应用程序
        /// </summary>
        private void StartApplication()
        {
            try
            {
                // The shell-execute launch uses the executable's own folder as the working
                // directory, and null arguments become empty.
                var startInfo = new ProcessStartInfo
                {
                    FileName = _arguments.MainExe,
                    Arguments = _arguments.LaunchArgs ?? string.Empty,
                    UseShellExecute = true,
                    WorkingDirectory = Path.GetDirectoryName(_arguments.MainExe!)
                };

                Process.Start(startInfo);
            }
            catch (Exception ex)
            {
                // Launch errors are logged but not rethrown, so the completion message and cleanup
                // still run.
                File.AppendAllText(Path.Combine(Path.GetTempPath(), "UpdateHelper_Startup.log"),
                    $"[{DateTime.Now:yyyy-MM-dd HH:mm:ss}] 启动程序失败: {ex}\n\n");
            }
        }

        /// <summary>
        /// 清理
        /// </summary>
        private void Cleanup()
        {
            // A running executable cannot delete its own file, so a batch file waits one second,
            // deletes the executable and then deletes itself. It is started through a hidden cmd
            // window, and every error here is swallowed.
            try
            {
                // 删除自身（使用批处理）
                string currentExe = Process.GetCurrentProcess().MainModule!.FileName!;
                // The fixed name in the temp folder means each run overwrites the previous batch
                // file.
                string batchFile = Path.Combine(Path.GetTempPath(), "delete_me.bat");

                string batchContent = $"""
                    @echo off
                    timeout /t 1 /nobreak > nul
                    del /f /q "{currentExe}"
                    del /f /q "{batchFile}"
                    """;

                File.WriteAllText(batchFile, batchContent);

                Process.Start(new ProcessStartInfo
                {
                    FileName = "cmd.exe",
                    Arguments = $"/C start \"\" /B \"{batchFile}\"",
                    WindowStyle = ProcessWindowStyle.Hidden,
                    CreateNoWindow = true
                });
            }
            catch { }
        }

        /// <summary>
        /// 验证ZIP文件
        /// </summary>
        private bool IsValidZipFile(string filePath)
        {
            try
            {
                // Opening reads only the archive's directory; disposing right away means nothing
                // is held open before extraction reopens the file.
                using var archive = ZipFile.OpenRead(filePath);
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// 更新进度条
        /// </summary>
        private void UpdateProgress(int progress, string status, string details)
        {
            // Calls from a non-UI thread re-enter this method through Invoke on the UI thread.
            // Every caller passes a value between 0 and 100, within the bar's default range.
            if (InvokeRequired)
            {
                Invoke(new Action(() => UpdateProgress(progress, status, details)));
                return;
            }

            progressBar.Value = progress;
            lblStatus.Text = status;
            lblDetails.Text = details;
        }

        /// <summary>
        /// 关闭按钮点击事件
        /// </summary>
        private void BtnClose_Click(object? sender, EventArgs e)
        {
            // Exit is refused while an update runs; once it has finished or failed, the button
            // closes the application.
            if (_isUpdating)
            {
                MessageBox.Show("更新进行中，请等待更新完成或取消更新。", "提示",
                    MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }
            Application.Exit();
        }

        private void BtnClose_Leave(object? sender, EventArgs e)
        {
            // Hooked to MouseLeave; restores the title bar's background color.
            btnClose.BackColor = Color.FromArgb(26, 26, 26);
        }

        private void BtnClose_Enter(object? sender, EventArgs e)
        {
            // Hooked to MouseEnter as a hover highlight.
            btnClose.BackColor = Color.Red;
        }

        private void DrawBorder(Graphics g)
        {
            using (var pen = new Pen(Color.FromArgb(51, 51, 51), 1))
            {
                // Width - 1 and Height - 1 keep the right and bottom edges of the 1-pixel outline
                // inside the form.
                Rectangle rect = new Rectangle(0, 0, Width - 1, Height - 1);
                g.DrawRectangle(pen, rect);
            }
        }

        #region 组件初始化
        /// <summary>
        /// Stays null unless a component is added to it; Dispose checks for that.
        /// </summary>
        private System.ComponentModel.IContainer? components = null;
        private Panel panelTitleBar = null!;
        private Label lblTitle = null!;
        private Button btnClose = null!;
        private PictureBox pictureBoxIcon = null!;
        private ProgressBar progressBar = null!;
        private Label lblStatus = null!;
        private Label lblDetails = null!;

        /// <summary>
        /// Disposes the component container only on explicit disposal, then lets the base form
        /// release its controls.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
                components.Dispose();
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds a fixed 500×200 client area with a 40-pixel title panel docked on top. The form's
        /// icon and the centered image are loaded from this form's resources.
        /// </summary>
        private void InitializeComponent()
        {
            var resources = new System.ComponentModel.ComponentResourceManager(typeof(FormMain));

            panelTitleBar = new Panel();
            btnClose = new Button();
            lblTitle = new Label();
            pictureBoxIcon = new PictureBox();
            progressBar = new ProgressBar();
            lblStatus = new Label();
            lblDetails = new Label();

            panelTitleBar.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)pictureBoxIcon).BeginInit();
            SuspendLayout();

            panelTitleBar.BackColor = Color.FromArgb(26, 26, 26);
            panelTitleBar.Controls.Add(btnClose);
            panelTitleBar.Controls.Add(lblTitle);
            panelTitleBar.Dock = System.Windows.Forms.DockStyle.Top;
            panelTitleBar.Location = new Point(0, 0);
            panelTitleBar.Name = "panelTitleBar";
            panelTitleBar.Size = new Size(500, 40);
            panelTitleBar.TabIndex = 0;

            btnClose.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            btnClose.BackColor = Color.FromArgb(26, 26, 26);
            btnClose.Cursor = Cursors.Hand;
            btnClose.FlatStyle = FlatStyle.Flat;
            btnClose.Font = new Font("Microsoft Sans Serif", 13F, FontStyle.Bold, GraphicsUnit.Point, 0);
            btnClose.ForeColor = Color.FromArgb(204, 204, 204);
            btnClose.Location = new Point(460, 5);
            btnClose.Margin = new Padding(0);
            btnClose.Name = "btnClose";
            btnClose.Size = new Size(30, 30);
            btnClose.TabIndex = 1;
            btnClose.Text = "⨉";
            btnClose.UseVisualStyleBackColor = false;
            btnClose.Click += new EventHandler(BtnClose_Click);
            btnClose.MouseEnter += new EventHandler(BtnClose_Enter);
            btnClose.MouseLeave += new EventHandler(BtnClose_Leave);

            lblTitle.AutoSize = true;
            lblTitle.Font = new Font("Microsoft Sans Serif", 10F, FontStyle.Regular, GraphicsUnit.Point, 0);
            lblTitle.ForeColor = Color.FromArgb(204, 204, 204);
            lblTitle.Location = new Point(15, 12);
            lblTitle.Name = "lblTitle";
            lblTitle.Size = new Size(64, 17);
            lblTitle.TabIndex = 0;
            lblTitle.Text = "正在更新";

            pictureBoxIcon.Image = (Image)resources.GetObject("pictureBoxIcon.Image");
            pictureBoxIcon.Location = new Point(226, 50);
            pictureBoxIcon.Name = "pictureBoxIcon";
            pictureBoxIcon.Size = new Size(48, 48);
            pictureBoxIcon.SizeMode = PictureBoxSizeMode.StretchImage;
            pictureBoxIcon.TabIndex = 1;
            pictureBoxIcon.TabStop = false;

            progressBar.Location = new Point(50, 120);
            progressBar.Name = "progressBar";
            progressBar.Size = new Size(400, 20);
            progressBar.TabIndex = 2;

            lblStatus.AutoSize = true;
            lblStatus.Font = new Font("Microsoft Sans Serif", 9F, FontStyle.Regular, GraphicsUnit.Point, 0);
            lblStatus.ForeColor = Color.FromArgb(204, 204, 204);
            lblStatus.Location = new Point(50, 150);
            lblStatus.Name = "lblStatus";
            lblStatus.Size = new Size(88, 15);
            lblStatus.TabIndex = 3;
            lblStatus.Text = "正在准备更新...";

            lblDetails.AutoSize = true;
            lblDetails.Font = new Font("Microsoft Sans Serif", 9F, FontStyle.Regular, GraphicsUnit.Point, 0);
            lblDetails.ForeColor = Color.FromArgb(136, 136, 136);
            lblDetails.Location = new Point(50, 170);
            lblDetails.Name = "lblDetails";
            lblDetails.Size = new Size(52, 15);
            lblDetails.TabIndex = 4;
            lblDetails.Text = "请稍候...";

            AutoScaleDimensions = new SizeF(96F, 96F);
            AutoScaleMode = AutoScaleMode.Dpi;
            BackColor = Color.FromArgb(26, 26, 26);
            ClientSize = new Size(500, 200);
            Controls.Add(lblDetails);
            Controls.Add(lblStatus);
            Controls.Add(progressBar);
            Controls.Add(pictureBoxIcon);
            Controls.Add(panelTitleBar);
            Font = new Font("Microsoft Sans Serif", 10F, FontStyle.Regular, GraphicsUnit.Point, 0);
            FormBorderStyle = FormBorderStyle.None;
            Icon = (Icon)resources.GetObject("$this.Icon");
            Name = "FormMain";
            StartPosition = FormStartPosition.CenterScreen;
            Text = "更新助手";
            TopMost = true;

            panelTitleBar.ResumeLayout(false);
            panelTitleBar.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)pictureBoxIcon).EndInit();
            ResumeLayout(false);
            PerformLayout();
        }
        #endregion
    }
}
