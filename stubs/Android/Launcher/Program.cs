// The device stand-in's power button: starts the app installed beside it (the launcher activity
// of AndroidManifest.xml) with its personal folder in DIR/Documents (--data DIR) (a new one if not given), then
// passes each line of input to the screen. See Device.cs for the input it takes.
using System;
using System.IO;
using Android;

var index = Array.IndexOf(args, "--data");
var data = index >= 0 && index + 1 < args.Length ? args[index + 1] : Directory.CreateTempSubdirectory("messenger-").FullName;
// The app's personal folder (Environment.SpecialFolder.Personal) is $HOME/Documents here.
Environment.SetEnvironmentVariable("HOME", Path.GetFullPath(data));
Directory.CreateDirectory(Environment.GetFolderPath(Environment.SpecialFolder.Personal, Environment.SpecialFolderOption.DoNotVerify));
Console.WriteLine("Data folder: " + Environment.GetFolderPath(Environment.SpecialFolder.Personal));

var device = new AndroidDevice(Console.Out);
device.Launch(Path.Combine(AppContext.BaseDirectory, "AndroidManifest.xml"));
string line;
while ((line = Console.ReadLine()) != null && device.Execute(line))
{
}
