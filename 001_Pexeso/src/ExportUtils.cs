using ICSharpCode.SharpZipLib.Core;
using ICSharpCode.SharpZipLib.Zip;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;

namespace Pexeso
{
    public static class ExportUtils
    {
        /// <summary>
        /// Writes every image of the set as a flat zip entry named by its file name only.
        /// </summary>
        public static async Task ExportSetZip(Stream targetStream, string SetName)
        {
            List<string> files = FileUtils.LoadImagesInSet(SetName);

            using (ZipOutputStream zipStream = new ZipOutputStream(targetStream))
            {
                zipStream.SetLevel(9); // 0-9, 9 being the highest compression    

                foreach (var file in files)
                {
                    var entry = new ZipEntry(ZipEntry.CleanName(Path.GetFileName(file)));
                    entry.DateTime = DateTime.Now;

                    using (var streamReader = File.OpenRead(file))
                    {
                        // Size is set before PutNextEntry so the entry header carries the real
                        // length.
                        entry.Size = streamReader.Length;
                        zipStream.PutNextEntry(entry);
                        await streamReader.CopyToAsync(zipStream);
                    }

                    zipStream.CloseEntry();
                }

                // Set before the using block ends, so disposing the zip also closes targetStream.
                zipStream.IsStreamOwner = true;  // Makes the Close also Close the underlying stream    
            }
        }

        /// <summary>
        /// Extracts allowed image files into targetFolder, then loads that folder as a set;
        /// targetFolder must already exist.
        /// </summary>
        public static async Task<SetData> ImportSetZip(Stream sourceStream, string targetFolder)
        {
            ZipFile zip = null;

            try
            {
                zip = new ZipFile(sourceStream);

                string targetRoot = GetFolderRoot(targetFolder);

                foreach (ZipEntry entry in zip)
                {
                    if (!entry.IsFile)
                    {
                        continue;           // Ignore directories  
                    }
                    String entryFileName = entry.Name;

                    String extension = System.IO.Path.GetExtension(entryFileName).ToLower().TrimStart('.');
                    if (!CardFileInfo.AllAllowedExts.Contains(extension))
                        continue;

                    // 4K is optimum  
                    byte[] buffer = new byte[4096];

                    // Manipulate the output filename here as desired.  
                    String fullZipToPath = Path.Combine(targetFolder, entryFileName);
                    // Skips entries whose names resolve outside targetFolder, such as ones
                    // containing "..".
                    if (!Path.GetFullPath(fullZipToPath).StartsWith(targetRoot, StringComparison.Ordinal))
                        continue;


                    // Unzip file in buffered chunks. This is just as fast as unpacking  
                    // to a buffer the full size of the file, but does not waste memory.  
                    // The "using" will close the stream even if an exception occurs.  
                    // Entries inside folders are written flat into targetFolder, as a set has no
                    // subfolders.
                    using (Stream zipStream = zip.GetInputStream(entry))
                    using (Stream fsOutput = File.Create(Path.Combine(targetFolder, Path.GetFileName(entryFileName))))
                    {
                        StreamUtils.Copy(zipStream, fsOutput, buffer);
                    }
                };
            }
            finally
            {
                if (zip != null)
                {
                    // Closing the zip also closes sourceStream, even when extraction throws.
                    zip.IsStreamOwner = true;   // Makes close also close the underlying stream  
                    zip.Close();
                }
            }

            return await SetUtils.LoadSetData(FileUtils.GetFolderName(targetFolder), LoadSetDataReason.SetsList, 0);
        }

        private static string GetFolderRoot(string folder)
        {
            // An empty folder stands for the current directory; a trailing separator keeps a
            // sibling like "set2" from passing a prefix check for "set".
            string root = Path.GetFullPath(string.IsNullOrEmpty(folder) ? "." : folder);
            if (!root.EndsWith(Path.DirectorySeparatorChar.ToString()) && !root.EndsWith(Path.AltDirectorySeparatorChar.ToString()))
                root += Path.DirectorySeparatorChar;
            return root;
        }
    }
}
