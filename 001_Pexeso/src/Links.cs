/*
 * Declares the app's shared contracts. IPlatforms gives platform-specific file export and import
 * streams, sharing, the picked file name and an audio player. IAudioPlayer covers opening,
 * playing, pausing, seeking and volume. Enums describe card state, why set data is loaded, and the
 * kind of file within a set. A delegate type supplies an imported file's stream on demand.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace Pexeso
{
    public interface IPlatforms
    {
        /// <summary>
        /// Asynchronous, so each platform can await its own work before handing back the stream for
        /// the suggested file name.
        /// </summary>
        Task<Stream> GetFileForExport(string defaultFileName);

        Task<Stream> GetFileForImport(bool omsFiles);

        void ShareFile(string title, string filePath);
        
        string PickedFileName { get; }

        IAudioPlayer GetAudioPlayer();

        void PrepareSharing();
    }

    /// <summary>
    /// Možné hodnoty pamatoh. karty
    /// </summary>
    public enum CardState
    {
        Rub,
        Otocena,
        NalezenaOtocena
    }

    /// <summary>
    /// Nabízí jen nepovinné parametry nahrávání sady v Load
    /// </summary>
    public enum LoadSetDataReason
    {
        SetsList,
        SetDetail,
        SetEdit,
        Game
    }

    /// <summary>
    /// Informace o souboru v rámci sady
    /// </summary>
    public enum CardFileType
    {
        Image,
        Data,
        Audio,
        Unknow
    }

    /// <summary>
    /// Callback - otevření souboru
    /// </summary>
    public delegate Task<Stream> OpenImportedFileDelegate();

    /// <summary>
    /// Extends IDisposable, so whoever obtains a player from GetAudioPlayer is responsible for
    /// disposing it.
    /// </summary>
    public interface IAudioPlayer : IDisposable
    {
        string Path { get; }

        double Duration { get; }

        double Position { get; }

        bool IsPlaying { get; }

        double Volume { get; set; }
        
        /// <summary>
        /// Open reports its outcome as a bool, which lets a caller check it before calling Play.
        /// </summary>
        bool Open(string path);

        void Play();

        void Stop();

        void Pause();

        /// <summary>
        /// Seek takes a double, matching the type of Position and Duration.
        /// </summary>
        void Seek(double pos);

        event EventHandler Completion;
    }

    public enum LO
    {
        S,
        C,
        E,
        F,
        SE,
        CE,
        EE,
        FE
    }
}
