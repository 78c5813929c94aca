// Does Android's part for the Pexeso Droid app, headless on the stand-ins: starts the launcher
// activity (SplashActivity) on the main loop and runs the loop until the app quits. With a .oms
// path it starts it as "open with" does: ACTION_VIEW with the file's file:// Uri.
// Usage: dotnet run --project examples/Launcher [-- path/to/set.oms]
// The app's storage is the folder in PEXESO_STORAGE (default <temp>/pexeso-storage).
using System.IO;
using Android.App;
using Android.Content;
using Android.OS;
using Pexeso.Droid;

MainLoop.Prepare();

var intent = new Intent(Application.Context, typeof(SplashActivity));
if (args.Length > 0)
{
    var file = new Java.IO.File(Path.GetFullPath(args[0]));
    intent.SetAction(Intent.ActionView).SetData(Android.Net.Uri.FromFile(file));
}
Application.Context.StartActivity(intent);

MainLoop.Run();
