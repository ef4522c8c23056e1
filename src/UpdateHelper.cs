/*
 * Applies a staged update to an installation, given four arguments: the staging folder, the
 * install folder, the running app's process id and the result file path. It waits for that process
 * to exit, then checks each file listed in the staging manifest against its SHA-256 hash. Next it
 * backs up the installed copies into a "rollback" folder beside staging, copies the staged files
 * in and relaunches the app. Every path goes through Safe. On failure, files already copied are
 * restored or removed, and the JSON result file records the outcome either way.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Threading;
using System.Web.Script.Serialization;

class UpdateHelper{
 /// <summary>
 /// Produces lowercase hex with no dashes, and the manifest values are compared to it exactly.
 /// </summary>
 static string Hash(string path){ using(FileStream f=File.OpenRead(path)){using(var s=SHA256.Create()) return BitConverter.ToString(s.ComputeHash(f)).Replace("-","").ToLowerInvariant();}}
 /// <summary>
 /// Rejects backslashes, colons, ".." segments and segments ending in a dot or space, and requires
 /// an allowed first segment. The resolved path must lie strictly under root, and an existing
 /// linked directory between it and root aborts. Example: root C:\App with "_internal/a.dll" gives
 /// C:\App\_internal\a.dll.
 /// </summary>
 static string Safe(string root, string relative){if(relative.Contains("\\")||relative.Contains(":")||relative.Split('/').Any(p=>p==".."||p.EndsWith(".")||p.EndsWith(" ")))throw new Exception("Invalid path");string first=relative.Split('/')[0];string[] allowedNames=new[]{"BibleProjector.exe","Библия.exe","UpdateHelper.exe","service.json","app_install.json","README.txt","_internal","modules","assets","default_stream"};if(!allowedNames.Contains(first))throw new Exception("Protected path");string full=Path.GetFullPath(Path.Combine(root,relative.Replace('/',Path.DirectorySeparatorChar)));if(!full.StartsWith(root+Path.DirectorySeparatorChar,StringComparison.OrdinalIgnoreCase))throw new Exception("Outside installation");var directory=Path.GetDirectoryName(full);while(directory!=null && directory.StartsWith(root,StringComparison.OrdinalIgnoreCase)){if(Directory.Exists(directory) && (File.GetAttributes(directory)&FileAttributes.ReparsePoint)!=0)throw new Exception("Linked directory");directory=Path.GetDirectoryName(directory);}return full;}
 static int Main(string[] args){
   // Exit codes are 2 for a bad argument count, 0 for success and 1 for failure.
   if(args.Length!=4)return 2;
   // The trailing separator is trimmed so that Safe's root-plus-separator check matches.
   string staging=Path.GetFullPath(args[0]).TrimEnd(Path.DirectorySeparatorChar),install=Path.GetFullPath(args[1]).TrimEnd(Path.DirectorySeparatorChar),resultPath=args[3],rollback=Path.Combine(Path.GetDirectoryName(staging),"rollback");
   var copied=new List<string>();var previous=new HashSet<string>();
   var serializer=new JavaScriptSerializer();
   try{
     // A missing process makes GetProcessById throw ArgumentException, which counts as already
     // closed; a process still running after 60 seconds aborts before any file is touched. HasExited
     // is polled because Mono can't wait on a process that it did not start.
     try{Process running=Process.GetProcessById(int.Parse(args[2]));if(!SpinWait.SpinUntil(()=>running.HasExited,60000))throw new Exception("Application still running");}catch(ArgumentException){}
     var manifest=serializer.Deserialize<Dictionary<string,object>>(File.ReadAllText(Path.Combine(staging,"app_install.json")));
     var files=(Dictionary<string,object>)manifest["files"];
     // Every entry is validated against both roots and hashed before anything is written.
     foreach(var item in files){string source=Safe(staging,item.Key);Safe(install,item.Key);if(Hash(source)!=(string)item.Value)throw new Exception("Checksum mismatch");}
     // The manifest itself is copied last.
     string[] items=files.Keys.Concat(new[]{"app_install.json"}).ToArray();Directory.CreateDirectory(rollback);
     // previous records which files existed, so the rollback knows whether to restore or delete
     // each one.
     foreach(string relative in items){string current=Safe(install,relative),backup=Safe(rollback,relative);if(File.Exists(current)){Directory.CreateDirectory(Path.GetDirectoryName(backup));File.Copy(current,backup,true);previous.Add(relative);}}
     // The entry is added before the copy, so a copy that fails partway is still undone.
     foreach(string relative in items){string destination=Safe(install,relative);Directory.CreateDirectory(Path.GetDirectoryName(destination));copied.Add(relative);File.Copy(Safe(staging,relative),destination,true);}
     Directory.CreateDirectory(Path.GetDirectoryName(resultPath));File.WriteAllText(resultPath,serializer.Serialize(new {ok=true,rollbackPath=rollback}));
     Process.Start(new ProcessStartInfo(Path.Combine(install,"BibleProjector.exe")){UseShellExecute=false,CreateNoWindow=true,WorkingDirectory=install});return 0;
   }catch(Exception error){
     // Undoes the copies in reverse order, swallowing errors per file so that the remaining files
     // are still handled.
     foreach(string relative in copied.AsEnumerable().Reverse()){try{string current=Safe(install,relative);if(previous.Contains(relative))File.Copy(Safe(rollback,relative),current,true);else if(File.Exists(current))File.Delete(current);}catch{}}
     Directory.CreateDirectory(Path.GetDirectoryName(resultPath));File.WriteAllText(resultPath,serializer.Serialize(new {ok=false,message=error.Message,rollbackPath=rollback}));return 1;
   }
 }
}
