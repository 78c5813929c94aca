using Android.App;
using Android.Content;
using Android.OS;

using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

namespace Pexeso.Droid
{
    [Activity(
        Theme = "@style/MainTheme",
        Label = "@string/AppTitle",
        Icon = "@drawable/icon",
        ConfigurationChanges = Android.Content.PM.ConfigChanges.Orientation | Android.Content.PM.ConfigChanges.ScreenSize)]
    public class MainActivity : FormsAppCompatActivity
    {
        // Platforms reaches the running activity through this, for the picker and its content.
        public static MainActivity Current;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            Current = this;
            base.OnCreate(savedInstanceState);

            Xamarin.Essentials.Platform.Init(this, savedInstanceState);
            global::Xamarin.Forms.Forms.Init(this, savedInstanceState);
            DependencyService.Register<IPlatforms, Platforms>();

            // The splash keeps the opener of a file the app was opened with; MainPage imports it
            // when it appears.
            if (SplashActivity.GetOpenImportedFile != null)
            {
                LoadApplication(new App(SplashActivity.Intent_RealFileName, SplashActivity.GetOpenImportedFile));
            }
            else
            {
                LoadApplication(new App());
            }
        }

        protected override void OnActivityResult(int requestCode, Result resultCode, Intent data)
        {
            base.OnActivityResult(requestCode, resultCode, data);

            // Platforms.GetFileForImport waits for this message, for a picked file or a cancel.
            if (requestCode == Platforms.ActivityResultMessage.GetFileForImportRequestCode)
            {
                MessagingCenter.Send(new Platforms.ActivityResultMessage
                {
                    RequestCode = requestCode,
                    ResultCode = resultCode,
                    Data = data
                }, Platforms.ActivityResultMessage.KeyImport);
            }
        }
    }
}
