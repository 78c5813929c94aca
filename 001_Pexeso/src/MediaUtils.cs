/*
 * Image and sound helpers for cards, built on SkiaSharp and a platform audio player. CropAndResize
 * turns a photo stream into a centred square JPEG no larger than a given size, using the photo's
 * EXIF orientation. DrawTextCard renders text centred on a square PNG, sized to fill the padded
 * area. PlaySound plays a card's audio through one player shared by all calls and created on first
 * use. It returns the length in seconds and records it on the audio file for later calls.
 */
using ExifLib;
using SkiaSharp;
using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace Pexeso
{
    public static class MediaUtils
    {
        /// <summary>
        /// Created lazily on the first PlaySound call through DependencyService, then reused by
        /// every later call.
        /// </summary>
        static IAudioPlayer audioPlayer = null;

        /// <summary>
        /// Produces a new MemoryStream positioned at 0 that holds a square JPEG at quality 90. The
        /// input stream must be seekable, because it is read twice.
        /// </summary>
        public static Stream CropAndResize(Stream foto, int maxSize)
        {
            //source:
            //https://docs.microsoft.com/en-us/xamarin/xamarin-forms/app-fundamentals/custom-renderer/graphics/skiasharp/images

            var origOrientation = ExifOrientation.Undefined;

            try
            {
                // Input that is not a JPEG or has no EXIF data throws here, which leaves the
                // orientation Undefined and the image unrotated.
                origOrientation = ExifReader.ReadJpeg(foto).Orientation;
            }
            catch
            {
            }
            // The EXIF read advanced the stream, and decoding has to start from byte 0.
            foto.Seek(0, SeekOrigin.Begin);

            using (SKManagedStream stream = new SKManagedStream(foto))
            {
                using (SKBitmap sourceBitmap = SKBitmap.Decode(stream))
                {
                    //crop image - make the image squear
                    int origoX = 0;
                    int origoY = 0;
                    // Example: a 3000x2000 photo gives minSize 2000, origoX 500 and origoY 0, so
                    // the centre 2000x2000 square is taken.
                    int minSize = Math.Min(sourceBitmap.Width, sourceBitmap.Height);
                    if (sourceBitmap.Width != sourceBitmap.Height)
                    {
                        if (minSize == sourceBitmap.Width)
                        {
                            origoY = (sourceBitmap.Height - minSize) / 2;
                        }
                        else
                        {
                            origoX = (sourceBitmap.Width - minSize) / 2;
                        }
                    }
                    //make image smaller
                    if (minSize < maxSize)
                        maxSize = minSize;

                    // create the target bitmap
                    var imageInfo = new SKImageInfo(maxSize, maxSize, SKImageInfo.PlatformColorType, SKAlphaType.Premul);
                    // maxSize was lowered to minSize for small photos, so images are only ever
                    // shrunk. A 2000 square with maxSize 512 becomes 512x512, and a 300 square
                    // stays 300x300.
                    using (SKSurface surface = SKSurface.Create(imageInfo))
                    {
                        var canvas = surface.Canvas;
                        // Each rotation is paired with a translation that brings the rotated
                        // square back into the visible area, e.g. for 90 degrees, shifting by
                        // maxSize on x. Orientations without a case, including the mirrored ones,
                        // are drawn as they are.
                        switch (origOrientation)
                        {
                            case ExifOrientation.BottomRight:   //Rotated 180
                                canvas.Translate(maxSize, maxSize);
                                canvas.RotateDegrees(180);
                                break;
                            case ExifOrientation.TopRight:     //Rotated 90
                                canvas.Translate(maxSize, 0);
                                canvas.RotateDegrees(90);
                                break;
                            case ExifOrientation.BottomLeft:    //Rotated 270                        
                                canvas.Translate(0, maxSize);
                                canvas.RotateDegrees(270);
                                break;
                        }


                        // copy and resize the original image
                        canvas.DrawBitmap(sourceBitmap, SKRect.Create(origoX, origoY, minSize, minSize), SKRect.Create(0, 0, maxSize, maxSize));

                        // get the image
                        using (SKImage snapshot = surface.Snapshot())
                        using (SKData data = snapshot.Encode(SKEncodedImageFormat.Jpeg, 90))
                        using (Stream dataStream = data.AsStream())
                        {
                            // The encoded data is copied out because the SKData stream is disposed
                            // when these using blocks end. The copy is rewound so the caller can
                            // read it from the start.
                            MemoryStream memStream = new MemoryStream();
                            dataStream.CopyTo(memStream);
                            memStream.Seek(0, SeekOrigin.Begin);

                            return memStream;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Splits the text into trimmed lines and finds the widest line at size 32. The text then
        /// grows in steps of 4 until that line or the block height reaches the padded area, and
        /// shrinks in steps of 0.5 until both fit. The lines are centred horizontally and the block
        /// vertically, and the result is a PNG ImageSource.
        /// </summary>
        public static ImageSource DrawTextCard(string text, int size = 512, int? padding = null, float relativeLineHeight = 1, Color? textColor = null)
        {
            if (!padding.HasValue)
                padding = (int)(size * 0.05);

            // This fixed 1.2 factor is multiplied by relativeLineHeight to get the distance
            // between baselines.
            float relLineHeight = 1.2f;

            int unpaddedSize = size - 2 * padding.Value;
            string[] lines = text.Replace(Environment.NewLine, "\n").Replace("\r\n", "\n").Replace("\r", "\n")
                .Split('\n').Select(l => l.Trim()).ToArray();

            var bp = new SKPaint
            {
                TextSize = 32,
                IsAntialias = true,
                Color = Utils.ToSKColor(textColor ?? Color.Black),
            };

            // Only the widest line is re-measured in the size loops below, on the assumption that
            // it stays the widest as the size changes.
            int maxIndex = 0;
            float maxWidth = 0;
            for (var i = 0; i < lines.Length; i++)
            {
                float width = bp.MeasureText(lines[i]);
                if (width > maxWidth)
                {
                    maxWidth = width;
                    maxIndex = i;
                }
            }
            float lineHeight = bp.TextSize * relLineHeight * relativeLineHeight;
            float textHeight = lines.Length * lineHeight;

            while (maxWidth < unpaddedSize && textHeight < unpaddedSize)
            {
                bp.TextSize += 4;
                lineHeight = bp.TextSize * relLineHeight * relativeLineHeight;
                textHeight = lines.Length * lineHeight;
                maxWidth = bp.MeasureText(lines[maxIndex]);
            }
            // The grow loop stops only after overshooting, so this loop steps back until the text
            // fits strictly inside the area.
            while (maxWidth >= unpaddedSize || textHeight >= unpaddedSize)
            {
                bp.TextSize -= 0.5f;
                lineHeight = bp.TextSize * relLineHeight * relativeLineHeight;
                textHeight = lines.Length * lineHeight;
                maxWidth = bp.MeasureText(lines[maxIndex]);
            }

            using (SKSurface surface = SKSurface.Create(new SKImageInfo(size, size, SKImageInfo.PlatformColorType, SKAlphaType.Premul)))
            {

                float h = bp.TextSize * relLineHeight;
                float lineAdd = (relativeLineHeight - 1) * h * 0.5f;
                // DrawText places text by its baseline. The first baseline is the vertically
                // centred block top plus half the extra spacing plus 0.8 of a line as the ascent.
                float offsetY = (size - textHeight) * 0.5f + lineAdd + 0.8f * h;
                for (var i = 0; i < lines.Length; i++)
                {
                    float width = bp.MeasureText(lines[i]);
                    surface.Canvas.DrawText(lines[i], (size - width) * 0.5f, offsetY, bp);
                    offsetY += lineHeight;
                }

                var snapshot = surface.Snapshot();
                SKData data = snapshot.Encode(SKEncodedImageFormat.Png, 100);


                // The factory creates a new stream over the encoded PNG each time the image source
                // reads it.
                return ImageSource.FromStream(() => data.AsStream());
            }
        }

        /// <summary>
        /// Returns the seconds to wait for playback. It returns 0 when nothing played: null input,
        /// a failed open or any exception.
        /// </summary>
        public static async Task<double> PlaySound(CardFileInfoAudio audioFile)
        {
            try
            {
                if (audioFile == null || audioFile.FileInfo == null)
                    return 0;
                if (audioPlayer == null)
                    audioPlayer = DependencyService.Get<IPlatforms>().GetAudioPlayer();
                var player = audioPlayer;

                double duration = 0;
                // Internal files are opened by file name with extension, and other files by their
                // full path.
                if (audioFile.FileInfo.IsInternal)
                {
                    var isOpen = player.Open(audioFile.FileInfo.FileNameWithExt);
                    if (!isOpen)
                        return 0;
                }
                else
                {
                    var isOpen = player.Open(audioFile.FileInfo.Path);
                    if (!isOpen)
                        return 0;
                }
                duration = player.Duration;
                player.Volume = 1.0;
                player.Play();

                // When the player reports no duration after starting, the duration cached from an
                // earlier play is used. Failing that, it waits 10 ms and asks the player again.
                if (duration <= 0)    //iOS
                {
                    if (audioFile.Duration > 0)
                        duration = audioFile.Duration;
                    else
                    {
                        await Task.Delay(10);
                        duration = player.Duration;
                    }
                }
                if (duration > 0)
                    audioFile.Duration = duration;
                // The player duration is in milliseconds, so the fallback of 1000 yields 1 second,
                // and 2500 would yield 2.5.
                if (duration <= 0)
                    duration = 1000;

                return duration / 1000.0;
            }
            catch (Exception )
            {
                return 0;
            }
        }


    }
}
