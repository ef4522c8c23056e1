/*
 * Runs the built console installer against a fresh temp folder per test and checks its exit code,
 * its JSON result file and the files left behind. Stage writes the update files into staging/ with
 * a manifest of their SHA-256 hashes, and Install runs the installer with the staging folder, the
 * install folder, a process id and a result path. The tests cover a good update, refusals that
 * must leave install/ unchanged, rollback after copying, waiting for a running process, and a
 * wrong argument count.
 */
using System.Diagnostics;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;

namespace UpdateHelper.Tests;

/// <summary>The console installer: UpdateHelper.exe STAGING INSTALL PID RESULT.json.</summary>
public sealed class InstallerTests : IDisposable
{
    /// <summary>
    /// xUnit makes a new instance for each test, so each test gets its own Programs and so its own
    /// temp folder.
    /// </summary>
    readonly Programs programs = new();

    /// <summary>
    /// Deletes the test's temp folder with everything the installer wrote into it.
    /// </summary>
    public void Dispose() => programs.Dispose();

    /// <summary>Writes the files into staging/ and lists them, with their hashes, in app_install.json.</summary>
    void Stage(params (string Path, string Content)[] files)
    {
        // Content is written as given, so a test can overwrite a file after staging to break its
        // hash.
        foreach (var (path, content) in files)
            programs.Write("staging/" + path, content);
        // The keys are the paths exactly as passed, forward slashes and any ".." included, and the
        // values are lowercase hex SHA-256 of the UTF-8 text; the same path passed twice makes
        // ToDictionary throw.
        var hashes = files.ToDictionary(f => f.Path, f => Convert.ToHexStringLower(SHA256.HashData(Encoding.UTF8.GetBytes(f.Content))));
        // The manifest has the shape {"files": {path: hash}}.
        programs.Write("staging/app_install.json", JsonSerializer.Serialize(new { files = hashes }));
    }

    (int Code, JsonElement Result) Install(int pid = int.MaxValue, string folderEnd = "")
    {
        // The same folderEnd goes on both folder paths, so "/" checks that a trailing separator is
        // handled; the default pid int.MaxValue is passed unless a test gives a real process id.
        var (code, output) = programs.Run(Programs.Installer, programs.PathOf("staging") + folderEnd, programs.PathOf("install") + folderEnd, pid.ToString(), programs.PathOf("out/result.json"));
        // The program's output is the assertion message, so a run that wrote no result shows why.
        Assert.True(File.Exists(programs.PathOf("out/result.json")), output);
        return (code, JsonDocument.Parse(programs.Read("out/result.json")).RootElement);
    }

    [Theory]
    [InlineData("")]
    [InlineData("/")]
    public void GoodUpdateReplacesFilesKeepsBackupAndStartsMainProgram(string folderEnd)
    {
        programs.Write("install/README.txt", "old readme");
        programs.CopyMainProgram("install/BibleProjector.exe");
        Stage(("modules/a.dll", "module"), ("README.txt", "new readme"));

        var (code, result) = Install(folderEnd: folderEnd);

        Assert.Equal(0, code);
        Assert.True(result.GetProperty("ok").GetBoolean());
        // The backup is expected next to install/ in the test folder, also when the paths end in
        // "/".
        Assert.Equal(programs.PathOf("rollback"), result.GetProperty("rollbackPath").GetString());
        Assert.Equal("module", programs.Read("install/modules/a.dll"));
        Assert.Equal("new readme", programs.Read("install/README.txt"));
        Assert.Equal(programs.Read("staging/app_install.json"), programs.Read("install/app_install.json"));
        Assert.Equal("old readme", programs.Read("rollback/README.txt"));
        // The main program is started in the background, so the test polls for the log it writes.
        Assert.StartsWith("started", programs.WaitFor("install/started.log"));
    }

    [Theory]
    [InlineData("Checksum mismatch")]
    [InlineData("Protected path")]
    [InlineData("Invalid path")]
    [InlineData("Linked directory")]
    public void RefusedUpdateLeavesInstallationUntouched(string message)
    {
        programs.Write("install/README.txt", "old readme");
        programs.Write("install/real/kept.txt", "kept");
        switch (message)
        {
            case "Checksum mismatch":
                Stage(("README.txt", "new readme"));
                // Overwriting after hashing leaves the manifest hash out of date for this file.
                programs.Write("staging/README.txt", "changed after hashing");
                break;
            case "Protected path":
                // other/ is expected to be refused, while modules/ is accepted in the good update.
                Stage(("README.txt", "new readme"), ("other/a.dll", "module"));
                break;
            case "Invalid path":
                Stage(("modules/../README.txt", "new readme"));
                break;
            case "Linked directory":
                // install/modules becomes a symbolic link to install/real, so a file staged under
                // modules/ would land in real/.
                Directory.CreateSymbolicLink(programs.PathOf("install/modules"), programs.PathOf("install/real"));
                Stage(("README.txt", "new readme"), ("modules/a.dll", "module"));
                break;
        }
        // The snapshot is taken after staging, so it holds only what the installer must not
        // change.
        var before = programs.Snapshot("install");

        var (code, result) = Install();

        Assert.Equal(1, code);
        Assert.False(result.GetProperty("ok").GetBoolean());
        Assert.Equal(message, result.GetProperty("message").GetString());
        Assert.Equal(before, programs.Snapshot("install"));
    }

    [Fact]
    public void FailureAfterCopyingRollsBack()
    {
        programs.Write("install/README.txt", "old readme");
        // Unlike the good update, no main program is copied into install/, and the run is expected
        // to fail after the files were copied.
        Stage(("modules/a.dll", "module"), ("README.txt", "new readme"));

        var (code, result) = Install();

        Assert.Equal(1, code);
        Assert.False(result.GetProperty("ok").GetBoolean());
        Assert.Equal("old readme", programs.Read("install/README.txt"));
        Assert.False(File.Exists(programs.PathOf("install/modules/a.dll")));
        // The rollback must also remove files the update added, the manifest included.
        Assert.False(File.Exists(programs.PathOf("install/app_install.json")));
    }

    [Fact]
    public void WaitsForTheMainProgramToExit()
    {
        programs.CopyMainProgram("install/BibleProjector.exe");
        Stage(("README.txt", "new readme"));
        // A process that lasts two seconds; the installer gets its id and must wait for it.
        using var running = Programs.Sleep(2);
        var watch = Stopwatch.StartNew();

        var (code, _) = Install(running.Id);

        Assert.Equal(0, code);
        Assert.True(running.HasExited);
        // 1.5 s rather than 2 s allows for time passing between starting the process and starting
        // the watch.
        Assert.True(watch.Elapsed > TimeSpan.FromSeconds(1.5));
        Assert.Equal("new readme", programs.Read("install/README.txt"));
    }

    [Fact]
    public void WrongNumberOfArgumentsWritesNothing()
    {
        // Three arguments instead of four, with no result path.
        var (code, _) = programs.Run(Programs.Installer, programs.PathOf("staging"), programs.PathOf("install"), "1");

        Assert.Equal(2, code);
        // Programs.Start creates tmp/ before launching, so tmp is the only entry allowed.
        Assert.Equal(["tmp"], Directory.GetFileSystemEntries(programs.Dir).Select(Path.GetFileName));
    }
}
