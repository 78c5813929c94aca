/*
 * Launcher activity that records how the app was opened, then hands off to MainActivity and
 * finishes itself. It stores the intent's data string, a resolved file name and a delegate for
 * reading the intent's data in static properties, so they stay available after this activity is
 * gone. The intent filters let .oms files, the application/x-oms MIME type and own-memory links
 * open the app.
 */
using System.IO;
using System.Threading.Tasks;

using Android.App;
using Android.Content;
using Android.OS;

using Xamarin.Forms.Platform.Android;

namespace Pexeso.Droid
{
    [Activity(
        Theme = "@style/SplashTheme",
        MainLauncher = true,
        NoHistory = true,
        Label = "@string/AppTitle",
        Icon = "@drawable/icon",
        ConfigurationChanges = Android.Content.PM.ConfigChanges.Orientation | Android.Content.PM.ConfigChanges.ScreenSize)]
    [IntentFilter(new[] { Intent.ActionView }, Categories = new[] { Intent.CategoryDefault, Intent.CategoryBrowsable }, DataScheme = "file", DataHost = "*", DataMimeType = "*/*", DataPathPattern = ".*\\\\.oms")]
    [IntentFilter(new[] { Intent.ActionView }, Categories = new[] { Intent.CategoryDefault, Intent.CategoryBrowsable }, DataMimeTypes = new[] { "application/x-oms" })]
    [IntentFilter(new[] { Intent.ActionView }, Categories = new[] { Intent.CategoryDefault, Intent.CategoryBrowsable }, DataScheme = "own-memory", DataHost = "*")]
    public class SplashActivity : FormsAppCompatActivity
    {
        public static SplashActivity Current;

        public static string Intent_DataString
        {
            get;
            private set;
        }

        public static string Intent_RealFileName
        {
            get;
            private set;
        }


        public static OpenImportedFileDelegate GetOpenImportedFile
        {
            get;
            private set;
        }

        protected override void OnCreate(Bundle savedInstanceState)
        {
            Current = this;
            base.OnCreate(savedInstanceState);

            Intent_DataString = Intent?.DataString;

            // Without intent data, Intent_RealFileName and GetOpenImportedFile keep their earlier
            // values, which are null on a first launch.
            if (Intent?.Data != null)
            {
                Intent_RealFileName = Platforms.GetRealFileName(Intent);
                // The delegate is bound to this instance, so it reads this activity's Intent even
                // after Finish.
                GetOpenImportedFile = this.OpenImportedFile;
            }

            StartActivity(new Intent(this, typeof(MainActivity)));
            Finish();
        }

        // The empty override makes the back button do nothing on this screen.
        public override void OnBackPressed() { }

        public async Task<Stream> OpenImportedFile()
        {
            // Opens the launching intent's data URI through the content resolver and passes the
            // stream to Platforms.StreamToMemoryStream.
            return await Platforms.StreamToMemoryStream(ContentResolver.OpenInputStream(Intent.Data));
        }
    }
}
