// Stand-in for the ExifLib library (a JPEG EXIF reader), written from Pexeso's callers
// (MediaUtils.CropAndResize). It hands the reading on to MetadataExtractor and reports only
// the orientation. The stream is left open; the caller rewinds it afterwards.
using System;
using System.IO;
using System.Linq;
using MetadataExtractor;
using MetadataExtractor.Formats.Exif;
using MetadataExtractor.Formats.Jpeg;

namespace ExifLib
{
    public enum ExifOrientation
    {
        Undefined = 0,
        TopLeft = 1,
        BottomRight = 3,
        TopRight = 6,
        BottomLeft = 8
    }

    public class JpegInfo
    {
        public ExifOrientation Orientation { get; set; } = ExifOrientation.Undefined;
    }

    public static class ExifReader
    {
        /// <summary>
        /// Reads the EXIF orientation of a JPEG stream. Throws when the stream is not a JPEG
        /// or has no EXIF data; an EXIF orientation other than 1, 3, 6 or 8 (or none) gives
        /// Undefined.
        /// </summary>
        public static JpegInfo ReadJpeg(Stream stream)
        {
            var directories = JpegMetadataReader.ReadMetadata(stream);
            var exif = directories.OfType<ExifDirectoryBase>().ToList();
            if (exif.Count == 0)
                throw new Exception("ExifReader: no EXIF data in the stream");

            var info = new JpegInfo();
            var ifd0 = exif.OfType<ExifIfd0Directory>().FirstOrDefault();
            if (ifd0 != null && ifd0.TryGetInt32(ExifDirectoryBase.TagOrientation, out int value))
            {
                switch (value)
                {
                    case 1: info.Orientation = ExifOrientation.TopLeft; break;
                    case 3: info.Orientation = ExifOrientation.BottomRight; break;
                    case 6: info.Orientation = ExifOrientation.TopRight; break;
                    case 8: info.Orientation = ExifOrientation.BottomLeft; break;
                }
            }
            return info;
        }
    }
}
