using System.Diagnostics;

namespace UpdateHelper.Tests;

/// <summary>
/// Starts the two built programs under mono, with stubs/ on PATH and LD_LIBRARY_PATH, and gives
/// each test a temp folder of its own.
/// </summary>
public sealed class Programs : IDisposable
{
    public static readonly string Root = FindRoot();
    public static readonly string Stubs = Path.Combine(Root, "stubs");
    static readonly string Configuration = new DirectoryInfo(AppContext.BaseDirectory).Parent!.Name;
    public static readonly string Installer = Path.Combine(Root, "src", "bin", Configuration, "net48", "UpdateHelper.exe");
    public static readonly string Window = Path.Combine(Root, "src", "UpdateHelper", "bin", Configuration, "net48", "UpdateHelper.exe");

    public string Dir { get; } = Directory.CreateTempSubdirectory("updatehelper-").FullName;

    public string PathOf(string relative) => Path.Combine(Dir, relative);

    public void Write(string relative, string content)
    {
        Directory.CreateDirectory(Path.GetDirectoryName(PathOf(relative))!);
        File.WriteAllText(PathOf(relative), content);
    }

    public string Read(string relative) => File.ReadAllText(PathOf(relative));

    /// <summary>Every file under the folder, relative and with its content.</summary>
    public SortedDictionary<string, string> Snapshot(string relative) => new(
        Directory.GetFiles(PathOf(relative), "*", SearchOption.AllDirectories)
            .ToDictionary(f => Path.GetRelativePath(PathOf(relative), f), File.ReadAllText));

    /// <summary>Copies the main-program stand-in into a folder under the given name.</summary>
    public void CopyMainProgram(string relative)
    {
        Directory.CreateDirectory(Path.GetDirectoryName(PathOf(relative))!);
        File.Copy(Path.Combine(Stubs, "BibleProjector.exe"), PathOf(relative));
    }

    /// <summary>A process that ends by itself after the given seconds.</summary>
    public static Process Sleep(double seconds) => Process.Start("sleep", seconds.ToString(System.Globalization.CultureInfo.InvariantCulture));

    /// <summary>Starts the program under mono with its temp folder inside this test's folder.</summary>
    public Process Start(string program, params string[] args)
    {
        var info = new ProcessStartInfo("mono") { RedirectStandardOutput = true, RedirectStandardError = true, WorkingDirectory = Dir };
        info.ArgumentList.Add(program);
        foreach (var arg in args)
            info.ArgumentList.Add(arg);
        Directory.CreateDirectory(PathOf("tmp"));
        info.Environment["TMPDIR"] = PathOf("tmp");
        info.Environment["PATH"] = Stubs + ":" + Environment.GetEnvironmentVariable("PATH");
        info.Environment["LD_LIBRARY_PATH"] = Stubs;
        return Process.Start(info)!;
    }

    /// <summary>Runs the program to its end and returns its exit code and its standard output and error.</summary>
    public (int Code, string Output) Run(string program, params string[] args)
    {
        using var process = Start(program, args);
        var output = process.StandardOutput.ReadToEndAsync();
        var errors = process.StandardError.ReadToEndAsync();
        if (!process.WaitForExit(60000))
        {
            process.Kill(true);
            Assert.Fail("still running after 60 s: " + string.Join(" ", args));
        }
        return (process.ExitCode, output.Result + errors.Result);
    }

    /// <summary>Waits until the file exists and returns its content.</summary>
    public string WaitFor(string relative)
    {
        for (var watch = Stopwatch.StartNew(); watch.Elapsed < TimeSpan.FromSeconds(60); Thread.Sleep(100))
            if (File.Exists(PathOf(relative)))
            {
                Thread.Sleep(200);
                return Read(relative);
            }
        throw new TimeoutException(relative + " was not written");
    }

    public void Dispose() => Directory.Delete(Dir, true);

    static string FindRoot()
    {
        var dir = new DirectoryInfo(AppContext.BaseDirectory);
        while (!File.Exists(Path.Combine(dir.FullName, "UpdateHelper.slnx")))
            dir = dir.Parent!;
        return dir.FullName;
    }
}
