/*
 * Android implementation of the platform services: it creates export files, shares a file, lets
 * the user pick a file to import, resolves picked file names and supplies an audio player. Export
 * creates a uniquely named ".oms" file in the public Documents folder and returns a writable
 * stream to it. Import opens the system picker and waits for an ActivityResultMessage published
 * under KeyImport. It then copies the chosen content into memory. Both export and import record
 * their result in PickedFileName, so it reflects whichever of them ran last.
 */
using Android.OS;
using Android.App;
using Android.Content;
using Android.Net;
using Java.IO;
using System;
using System.IO;
using System.Runtime.ExceptionServices;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace Pexeso.Droid
{
    public class Platforms : IPlatforms
    {
        /// <summary>
        /// Carries an activity result (request code, result code and the returned intent as Data)
        /// to subscribers through MessagingCenter.
        /// </summary>
        public class ActivityResultMessage
        {
            internal const int GetFileForImportRequestCode = 54732;
            internal const int GetFileForExportRequestCode = 54737;

            public int RequestCode { get; set; }
            public Result ResultCode { get; set; }
            public Object Data { get; set; }

            public static string KeyImport = "KeyImport";
            public static string KeyExport = "KeyExport";
        }

        /// <summary>
        /// Holds the full path of the last export file, or the display name of the last imported
        /// file, which is null when no name could be resolved.
        /// </summary>
        public string PickedFileName { get; set; }

        public Task<Stream> GetFileForExport(string defaultFileName)
        {
            var dir = global::Android.OS.Environment.GetExternalStoragePublicDirectory(
                global::Android.OS.Environment.DirectoryDocuments);
            if (!dir.Exists())
            {
                dir.Mkdir();
            }

            string path = dir.AbsolutePath + Java.IO.File.Separator;

            if (!System.IO.Directory.Exists(dir.AbsolutePath))
            {
                System.IO.Directory.CreateDirectory(dir.AbsolutePath);
            }

            // The counter is pre-incremented, so the first suffix is 2: for "game" the names tried
            // are game.oms, game-2.oms, game-3.oms and so on, until one does not exist.
            string name = defaultFileName + ".oms";
            int i = 1;
            while (new Java.IO.File(path + name).Exists())
            {
                name = defaultFileName + "-" + (++i) + ".oms";
            }

            // FileMode.Create opens a new file for writing; the caller owns the returned stream
            // and must dispose it.
            var defaultStream = new FileStream(path + name, FileMode.Create);
            PickedFileName = path + name;
            return Task.FromResult<Stream>(defaultStream);
        }

        public void PrepareSharing()
        {
            // do nothing
        }

        public void ShareFile(string title, string filePath)
        {
            var targetUri = global::Android.Net.Uri.FromFile(new Java.IO.File(filePath));
            var builder = new global::Android.OS.StrictMode.VmPolicy.Builder();
            global::Android.OS.StrictMode.SetVmPolicy(builder.Build());

            var intent = new Intent(Intent.ActionSend);
            intent.SetType("application/x-oms");
            intent.PutExtra(Intent.ExtraStream, targetUri);
            intent.PutExtra(Intent.ExtraText, string.Empty);
            intent.PutExtra(Intent.ExtraSubject, string.Empty);

            var chooserIntent = Intent.CreateChooser(intent, title ?? string.Empty);
            // NewTask is needed because the chooser is started from the application context rather
            // than from an Activity.
            chooserIntent.SetFlags(ActivityFlags.ClearTop | ActivityFlags.NewTask);

            global::Android.App.Application.Context.StartActivity(chooserIntent);
        }

        public async Task<Stream> GetFileForImport(bool omsFiles)
        {
            // setup intent
            Intent intent = new Intent();
            SetIntentType(intent, omsFiles);
            intent.AddCategory(Intent.CategoryOpenable);
            intent.SetAction(Intent.ActionGetContent);

            // wait for request
            bool hotovo = false;
            Stream fileData = null;
            ExceptionDispatchInfo error = null;

            // If the picker is cancelled or returns no Uri, fileData stays null and the method
            // returns null.
            MessagingCenter.Subscribe<ActivityResultMessage>(this, ActivityResultMessage.KeyImport, async (sender) =>
            {
                Intent data = sender?.Data as Intent;
                try
                {
                    if (sender.ResultCode != Result.Canceled && data?.Data != null)
                    {
                        PickedFileName = GetRealFileName(data);

                        Stream s = MainActivity.Current.ContentResolver.OpenInputStream(data.Data);
                        fileData = await StreamToMemoryStream(s);
                    }
                }
                catch (Exception ex)
                {
                    // A file that cannot be opened or read reaches the caller from the method.
                    error = ExceptionDispatchInfo.Capture(ex);
                }
                // Set last, so the polling loop only returns after the content has been copied
                // into fileData or the failure kept.
                hotovo = true;
            }
            );
            MainActivity.Current.StartActivityForResult(Intent.CreateChooser(intent, "Select OMS"), ActivityResultMessage.GetFileForImportRequestCode);

            // Polling ends only once the handler has run; if no KeyImport message is ever sent,
            // the method keeps waiting.
            while (!hotovo)
            {
                await Task.Delay(300);
            }
            // Unsubscribing happens before any rethrow, so the handler is not left registered for
            // the next import. Throw keeps the original stack trace.
            MessagingCenter.Unsubscribe<ActivityResultMessage>(this, ActivityResultMessage.KeyImport);
            error?.Throw();
            return fileData;
        }

        /// <summary>
        /// Reads the whole source into memory and closes the source, then rewinds to position 0 so
        /// the caller reads from the start.
        /// </summary>
        public static async Task<Stream> StreamToMemoryStream(Stream source)
        {
            MemoryStream ms = new MemoryStream();
            await source.CopyToAsync(ms);
            await source.FlushAsync();
            source.Close();
            ms.Seek(0, SeekOrigin.Begin);
            return ms;
        }

        private void SetIntentType(Intent intent, bool omsFiles)
        {
            string[] mimeTypes;

            if (omsFiles)
            {
                mimeTypes = new string[] { "application/x-oms", "application/zip" };
            }
            else
            {
                mimeTypes = new string[] { "image/jpeg", "image/png", "audio/mpeg3", "audio/wav", "application/xml" };
            }

            if ((int)global::Android.OS.Build.VERSION.SdkInt < 19)
            {
                string tmp = "";
                foreach (string type in mimeTypes)
                {
                    tmp += type + "|";
                }
                intent.SetType(tmp.TrimEnd('|'));
            }
            else
            {
                intent.SetType(mimeTypes.Length == 1 ? mimeTypes[0] : "*/*");
                if (mimeTypes.Length > 0)
                {
                    intent.PutExtra(Intent.ExtraMimeTypes, mimeTypes);
                }
            }
        }

        public static string GetRealFileName(Intent data)
        {
            global::Android.Net.Uri uri = data.Data;
            string uriString = uri.ToString();
            Java.IO.File myFile = new Java.IO.File(uriString);

            string path = myFile.AbsolutePath;
            string displayName = null;

            if (uriString.StartsWith("content://"))
            {
                global::Android.Database.ICursor cursor = null;
                try
                {
                    // Falls back to SplashActivity when MainActivity has no current instance, so
                    // the name can be resolved before the main activity exists.
                    var currentContext = (Context)MainActivity.Current;
                    if (currentContext == null)
                    {
                        currentContext = SplashActivity.Current;
                    }

                    cursor = currentContext.ContentResolver.Query(uri, null, null, null, null);
                    // Only the first row is read; its DisplayName column holds the name the
                    // providing app reports.
                    if (cursor != null && cursor.MoveToFirst())
                    {
                        displayName = cursor.GetString(cursor.GetColumnIndex(global::Android.Provider.OpenableColumns.DisplayName));
                    }
                }
                finally
                {
                    if (cursor != null)
                    {
                        cursor.Close();
                    }
                }
            }
            else if (uriString.StartsWith("file://"))
            {
                displayName = uri.LastPathSegment;
            }

            return displayName;
        }

        /// <summary>
        /// Each call creates a new player.
        /// </summary>
        public IAudioPlayer GetAudioPlayer()
        {
            return new AudioPlayer();
        }
    }
}
