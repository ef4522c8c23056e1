/*
 * Runs the built progress-window program against a fresh temp folder per test and checks what it
 * copies, deletes, starts and logs. An update comes either from a ZIP made by Zip or from a source
 * folder, and goes into a target folder. Programs.Run is used where the program must exit by
 * itself; Programs.Start is used where a test watches it while it runs or must kill it because a
 * failed update keeps the window open. TMPDIR points at the test's tmp/ folder, so logs,
 * extraction folders and the deletion batch file are all looked for there.
 */
using System.Diagnostics;
using System.IO.Compression;

namespace UpdateHelper.Tests;

/// <summary>The progress window: UpdateHelper.exe [--zip FILE | --source DIR] --target DIR [--pid N] [--exe FILE] [--args "..."].</summary>
public sealed class WindowTests : IDisposable
{
    /// <summary>
    /// xUnit makes a new instance per test, so each test gets its own temp folder.
    /// </summary>
    readonly Programs programs = new();

    public void Dispose() => programs.Dispose();

    /// <summary>
    /// Entry names go into the archive as given, so a test can add one such as "../escaped.txt".
    /// </summary>
    void Zip(string relative, params (string Name, string Content)[] entries)
    {
        using var archive = ZipFile.Open(programs.PathOf(relative), ZipArchiveMode.Create);
        foreach (var (name, content) in entries)
            using (var writer = new StreamWriter(archive.CreateEntry(name).Open()))
                writer.Write(content);
    }

    [Fact]
    public void ZipUpdateCopiesStartsMainProgramAndSchedulesDeletion()
    {
        programs.CopyMainProgram("target/BibleProjector.exe");
        Zip("update.zip", ("a.txt", "a"), ("sub/deep/b.txt", "b"));

        // "a b" is one argument; the main program is expected to receive it and log it after
        // "started".
        var (code, output) = programs.Run(Programs.Window, "--zip", programs.PathOf("update.zip"), "--target", programs.PathOf("target"),
            "--exe", programs.PathOf("target/BibleProjector.exe"), "--args", "a b");

        Assert.Equal(0, code);
        Assert.Equal("a", programs.Read("target/a.txt"));
        Assert.Equal("b", programs.Read("target/sub/deep/b.txt"));
        Assert.False(File.Exists(programs.PathOf("update.zip")));
        // No extraction folder may be left behind in the temp folder.
        Assert.Empty(Directory.GetDirectories(programs.PathOf("tmp"), "extract_*"));
        Assert.Equal("started a b", programs.WaitFor("target/started.log").Trim());
        var batch = programs.PathOf("tmp/delete_me.bat");
        // The double space before /B is part of the expected command text.
        Assert.Contains("/C start  /B " + batch, output);
        // The batch file is expected to hold two del lines.
        Assert.Equal(2, File.ReadAllLines(batch).Count(line => line.StartsWith("del /f /q ")));
        // The output must also show the batch file deleting itself.
        Assert.Contains($"del /f /q \"{batch}\"", output);
    }

    [Fact]
    public void FolderUpdateKeepsTargetOnlyFilesAndDeletesSource()
    {
        programs.Write("source/a.txt", "a");
        programs.Write("source/sub/b.txt", "b");
        programs.Write("target/a.txt", "old");
        programs.Write("target/own.txt", "own");

        var (code, _) = programs.Run(Programs.Window, "--source", programs.PathOf("source"), "--target", programs.PathOf("target"));

        Assert.Equal(0, code);
        // a.txt is overwritten, sub/b.txt is added and own.txt, which exists only in the target,
        // stays.
        Assert.Equal(new SortedDictionary<string, string> { ["a.txt"] = "a", ["own.txt"] = "own", ["sub/b.txt"] = "b" }, programs.Snapshot("target"));
        Assert.False(Directory.Exists(programs.PathOf("source")));
    }

    [Fact]
    public void WaitsForTheMainProgramToExit()
    {
        programs.Write("source/a.txt", "a");
        using var running = Programs.Sleep(2);
        // Start, not Run, so the test can check the sleeping process while the window is still
        // running.
        using var window = programs.Start(Programs.Window, "--source", programs.PathOf("source"), "--target", programs.PathOf("target"), "--pid", running.Id.ToString());

        programs.WaitFor("target/a.txt");

        // Once a.txt exists the sleep must already have ended, which shows the copy waited for it.
        Assert.True(running.HasExited);
        Assert.True(window.WaitForExit(30000));
        Assert.Equal(0, window.ExitCode);
    }

    [Theory]
    [InlineData("目标目录未指定")]
    [InlineData("未指定更新源")]
    [InlineData("ZIP文件不存在")]
    [InlineData("ZIP文件已损坏或格式不正确")]
    [InlineData("ZIP条目路径无效")]
    [InlineData("部分文件复制失败")]
    public void FailureIsLoggedAndWindowStaysOpen(string message)
    {
        programs.Write("target/a.txt", "old");
        programs.Write("notzip.zip", "plain text");
        // a.txt is a valid entry that comes before the escaping one; the test still expects the
        // target unchanged.
        Zip("climbs.zip", ("a.txt", "new"), ("../escaped.txt", "out"));
        // A folder where the update has a file; Mono copies a file into a folder of its name, so
        // that folder holds one more.
        programs.Write("source/b.txt", "new");
        Directory.CreateDirectory(programs.PathOf("target/b.txt/b.txt"));
        var target = new[] { "--target", programs.PathOf("target") };
        // The default arm is the invalid ZIP entry path case.
        string[] args = message switch
        {
            "目标目录未指定" => ["--zip", programs.PathOf("climbs.zip")],
            "未指定更新源" => target,
            "ZIP文件不存在" => [.. target, "--zip", programs.PathOf("missing.zip")],
            "ZIP文件已损坏或格式不正确" => [.. target, "--zip", programs.PathOf("notzip.zip")],
            "部分文件复制失败" => [.. target, "--source", programs.PathOf("source")],
            _ => [.. target, "--zip", programs.PathOf("climbs.zip")],
        };
        var before = programs.Snapshot("target");

        using var window = programs.Start(Programs.Window, args);
        try
        {
            Assert.Contains(message, programs.WaitFor("tmp/UpdateHelper.log"));
            // The window must still be running half a second after logging the failure.
            Assert.False(window.WaitForExit(500));
        }
        finally
        {
            // Killing in finally keeps a failed assertion from leaving the window running.
            window.Kill(true);
        }
        Assert.Equal(before, programs.Snapshot("target"));
        // The extraction folder lies in tmp/, so "../escaped.txt" would resolve to
        // tmp/escaped.txt.
        Assert.False(File.Exists(programs.PathOf("tmp/escaped.txt")));
        // After a failed copy the source folder is not deleted.
        Assert.True(File.Exists(programs.PathOf("source/b.txt")));
    }

    [Fact]
    public void MainProgramThatCannotStartIsLoggedAndUpdateCompletes()
    {
        programs.Write("source/a.txt", "a");
        // The file named as the program to start has text content, so starting it fails.
        programs.Write("target/main.exe", "not a program");

        var (code, _) = programs.Run(Programs.Window, "--source", programs.PathOf("source"), "--target", programs.PathOf("target"), "--exe", programs.PathOf("target/main.exe"));

        Assert.Equal(0, code);
        // Starting the program fails, yet the update is expected to exit 0, with the failure only
        // logged.
        Assert.Contains("启动程序失败", programs.Read("tmp/UpdateHelper_Startup.log"));
        Assert.Equal("a", programs.Read("target/a.txt"));
    }
}
