/*
 * Classifies a card file path by its extension as image, audio, data or unknown. It also splits
 * the file name into a base, an optional suffix after "~" and an optional culture code after the
 * last dot. Paths starting with "~" are read as internal resource names with dot-separated
 * segments, and other paths as ordinary file paths. Instances are created through Parse, and
 * equality and hashing depend only on Path.
 */
using System;
using System.IO;
using System.Linq;

using Xamarin.Forms;

namespace Pexeso
{
	public class CardFileInfo
	{
		public static readonly string[] ImageFileNameExts = new[] { "jpg", "jpeg", "png" };
		public static readonly string[] AudioFileNameExts = new[] { "mp3", "wav" };
		public static readonly string[] DataFileNameExts = new[] { "xml" };

		/// <summary>
		/// Static field initializers run in textual order, so this line must stay below the three
		/// arrays it concatenates or it would read null.
		/// </summary>
		public static readonly string[] AllAllowedExts = ImageFileNameExts.Concat(AudioFileNameExts).Concat(DataFileNameExts).ToArray();

		public const string ThemeFileNameBase = "_theme";
		public const string BackFileNameBase = "_back";
		public const string InfoFileNameBase = "_info";
		public const string DefaultFileNameBase = "_default";
		public const string PairFileNameBase = "_pair";
		public const string EndFileNameBase = "_end";
		public const string TurnFileNameBase = "_turn-card";

		public static readonly string[] SpecialFileNameBases = new[]
		{
			ThemeFileNameBase, BackFileNameBase, InfoFileNameBase,
			DefaultFileNameBase, PairFileNameBase, EndFileNameBase, TurnFileNameBase
		};

		/// <summary>
		/// Evaluates to "_info.xml", which relies on DataFileNameExts being initialized above it.
		/// </summary>
		public static readonly string InfoFileName = InfoFileNameBase + "." + CardFileInfo.DataFileNameExts[0];

		/// <summary>
		/// Null or empty paths give null instead of an instance.
		/// </summary>
		public static CardFileInfo Parse(string path)
		{
			if (!string.IsNullOrEmpty(path))
				return new CardFileInfo(path);
			else
				return null;
		}

		protected CardFileInfo(string path)
		{
			ParsePath(path);
		}

		protected virtual void ParsePath(string path)
		{
			if (string.IsNullOrEmpty(path))
				return;

			IsInternal = path.StartsWith("~");
			Path = path;

			// The extension is lowercased and has no dot, so "Photo.JPG" gives "jpg" and matches
			// ImageFileNameExts.
			FileExt = System.IO.Path.GetExtension(Path).TrimStart('.').ToLower();
			if (ImageFileNameExts.Contains(FileExt))
				FileType = CardFileType.Image;
			else if (AudioFileNameExts.Contains(FileExt))
				FileType = CardFileType.Audio;
			else if (DataFileNameExts.Contains(FileExt))
				FileType = CardFileType.Data;
			else
				FileType = CardFileType.Unknow;

			// The search starts just before the extension's dot, so it finds the dot before the
			// last name segment: "~Pexeso.Images.cat.png" gives FileNameWithExt "cat.png" and
			// FileName "cat".
			if (IsInternal)
			{
				path = path.TrimStart('~');
				FileName = path.Substring(path.LastIndexOf('.', path.Length - FileExt.Length - 2) + 1);
				FileNameWithExt = FileName;
				FileName = FileName.Substring(0, FileName.LastIndexOf('.'));
			}
			else
			{
				FileNameWithExt = System.IO.Path.GetFileName(Path);
				FileName = System.IO.Path.GetFileNameWithoutExtension(Path);
			}

			// The name is lowercased before it is split, so every part comes out in lowercase:
			// "Cat~2.CS.png" gives culture "cs", suffix "2" and base "cat".
			FileNameBase = FileName.ToLower();

			var i = FileNameBase.LastIndexOf('.');
			if (i >= 0)
			{
				FileNameCultureCode = FileNameBase.Substring(i + 1);
				FileNameBase = FileNameBase.Substring(0, i);
			}

			HasCultureCode = !string.IsNullOrEmpty(FileNameCultureCode);

			// The split is at the first '~', so any later '~' stays in the suffix.
			i = FileNameBase.IndexOf('~');
			if (i >= 0)
			{
				FileNameAddational = FileNameBase.Substring(i + 1);
				FileNameBase = FileNameBase.Substring(0, i);
			}

			HasAddational = !string.IsNullOrEmpty(FileNameAddational);
		}

		public string Path { get; private set; }
		public bool IsInternal { get; private set; }
		public string FileNameWithExt { get; private set; }
		public string FileName { get; private set; }
		public string FileExt { get; private set; }
		public CardFileType FileType { get; private set; }

		public string FileNameBase { get; private set; }
		public string FileNameAddational { get; private set; }
		public string FileNameCultureCode { get; private set; }

		public bool HasCultureCode { get; private set; }
		public bool HasAddational { get; private set; }

		public object Tag { get; set; }

		/// <summary>
		/// Images use their own path as the icon; other types get an internal resource path,
		/// prefixed with "~", in App's namespace.
		/// </summary>
		public string FileIconPath {
			get
			{
				switch (FileType)
				{
					case CardFileType.Image:
						return Path;
					case CardFileType.Data:
						return $"~{typeof(App).Namespace}.Images.xml.png";
					case CardFileType.Audio:
						return $"~{typeof(App).Namespace}.Images.audio.png";
					case CardFileType.Unknow:
					default:
						return $"~{typeof(App).Namespace}.Images.file.png";
				}
			}
		}

		public override string ToString()
		{
			return FileNameWithExt;
		}

		public override bool Equals(object obj)
		{
			// Only Path is compared, as an ordinal string comparison.
			return obj is CardFileInfo && Path == ((CardFileInfo)obj).Path;
		}

		public static bool operator ==(CardFileInfo a, CardFileInfo b)
		{
			// Two null operands compare equal; when only one operand is null, the other's Path is
			// compared with null.
			return a?.Path == b?.Path;
		}

		public static bool operator !=(CardFileInfo a, CardFileInfo b)
		{
			return a?.Path != b?.Path;
		}

		public override int GetHashCode()
		{
			// Hashes the same Path that Equals compares.
			return Path.GetHashCode();
		}
	}
}
