/*
 * Game settings are reached through the shared Settings.Current. Each property reads Preferences
 * on every get, and each set writes at once and raises PropertyChanged with the property's name.
 * Players load once, lazily, into an ObservableCollection from one XML string, or default to a
 * human against a computer, and edits are kept only after SavePlayersSetting. PlayerSettings reads
 * and writes a "player" element. Player wraps PlayerSettings for one game, adding the score and a
 * turn flag, and CardControlTurn records one card flip for the history.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Xml.Linq;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace Pexeso
{
    /// <summary>
    /// Nastavení hry: každá vlastnost se čte a ukládá přímo v Preferences, hráči jako jeden XML
    /// záznam při SavePlayersSetting.
    /// </summary>
    public class Settings : INotifyPropertyChanged
    {
        /// <summary>
        /// A fixed palette rather than user settings. ColorPage is the default for BarvaPozadi.
        /// </summary>
        public static readonly Color ColorPage = Color.FromHex("#F6EDD3");
        public static readonly Color ColorMenu = Color.FromHex("#CCD9CE");
        public static readonly Color ColorCard = Color.FromHex("#9AC0BA");
        public static readonly Color ColorHigh = Color.FromHex("#5B9496");
        public static readonly Color ColorText = Color.FromHex("#0A1827");

        /// <summary>
        /// Počty karet nabízené před hrou; vždy sudé, karty jsou v párech.
        /// </summary>
        public static readonly int[] PoctyKaret = { 4, 6, 8, 12, 16, 20, 24, 30, 36, 42, 48, 56, 64 };

        /// <summary>
        /// Created on first access, after which all callers share one instance and one
        /// PropertyChanged event.
        /// </summary>
        static Settings current;
        public static Settings Current => current ?? (current = new Settings());

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// CallerMemberName supplies the property name, which is also the Preferences key the
        /// getter reads, so renaming a property orphans its stored value. The event fires even when
        /// the value is unchanged.
        /// </summary>
        void Set<T>(T value, Action<string, T> save, [CallerMemberName] string name = null)
        {
            save(name, value);
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
        }

        public bool UkazatKartyNaZacatku { get => Preferences.Get(nameof(UkazatKartyNaZacatku), false); set => Set(value, Preferences.Set); }
        public double CasUkazkyKaretNaZacatku { get => Preferences.Get(nameof(CasUkazkyKaretNaZacatku), 3d); set => Set(value, Preferences.Set); }
        public double CasMeziTahyPocitace { get => Preferences.Get(nameof(CasMeziTahyPocitace), 1d); set => Set(value, Preferences.Set); }
        public bool OtacetKartyZpetPoKliknuti { get => Preferences.Get(nameof(OtacetKartyZpetPoKliknuti), false); set => Set(value, Preferences.Set); }
        public double CasAutomatickehoOtoceniZpetNaRub { get => Preferences.Get(nameof(CasAutomatickehoOtoceniZpetNaRub), 2d); set => Set(value, Preferences.Set); }
        public double ViditelnostNalezenychKaret { get => Preferences.Get(nameof(ViditelnostNalezenychKaret), 0.3); set => Set(value, Preferences.Set); }
        public bool PoNalezeniParuHrajeZnovu { get => Preferences.Get(nameof(PoNalezeniParuHrajeZnovu), true); set => Set(value, Preferences.Set); }
        public bool PrehravatInterniZvuky { get => Preferences.Get(nameof(PrehravatInterniZvuky), true); set => Set(value, Preferences.Set); }
        public bool UkazovatMiruPametiPocitace { get => Preferences.Get(nameof(UkazovatMiruPametiPocitace), false); set => Set(value, Preferences.Set); }
        public bool AutomatickyZacitNovouHru { get => Preferences.Get(nameof(AutomatickyZacitNovouHru), false); set => Set(value, Preferences.Set); }
        public bool AnimaceOtaceniKaret { get => Preferences.Get(nameof(AnimaceOtaceniKaret), true); set => Set(value, Preferences.Set); }
        public int PocetKaret { get => Preferences.Get(nameof(PocetKaret), 24); set => Set(value, Preferences.Set); }
        public int VelikostObrazku { get => Preferences.Get(nameof(VelikostObrazku), 512); set => Set(value, Preferences.Set); }
        /// <summary>
        /// Preferences has no Color overload, so the colour is stored as a hex string and parsed
        /// back on every read.
        /// </summary>
        public Color BarvaPozadi { get => Color.FromHex(Preferences.Get(nameof(BarvaPozadi), ColorPage.ToHex())); set => Set(value.ToHex(), Preferences.Set); }

        ObservableCollection<PlayerSettings> hraci;
        /// <summary>
        /// Built on first access. Later edits to the collection or its players stay in memory until
        /// SavePlayersSetting.
        /// </summary>
        public ObservableCollection<PlayerSettings> Hraci => hraci ?? (hraci = LoadPlayersSetting());

        ObservableCollection<PlayerSettings> LoadPlayersSetting()
        {
            var xml = Preferences.Get(nameof(Hraci), null);
            if (!string.IsNullOrEmpty(xml))
                return new ObservableCollection<PlayerSettings>(XElement.Parse(xml).Elements("player").Select(PlayerSettings.FromXml));
            // Bez uložených hráčů hraje člověk proti počítači.
            var avatars = FileUtils.GetResFilesInFolder(FileUtils.AvatarsFolder).OrderBy(a => a).ToArray();
            return new ObservableCollection<PlayerSettings>
            {
                new PlayerSettings(1) { Avatar = CardFileInfo.Parse("~" + avatars.ElementAtOrDefault(0)) },
                new PlayerSettings(2) { IsComputer = true, Memory = 0.5, Avatar = CardFileInfo.Parse("~" + avatars.ElementAtOrDefault(1)) },
            };
        }

        public void SavePlayersSetting()
        {
            // The whole collection is rewritten as one "players" element under the same key that
            // LoadPlayersSetting reads.
            Preferences.Set(nameof(Hraci), new XElement("players", Hraci.Select(h => h.ToXml())).ToString());
        }
    }

    public class PlayerSettings : INotifyPropertyChanged
    {
        public PlayerSettings(int index)
        {
            Index = index;
            // The default name fills the resource's format placeholder with the index.
            name = string.Format(AppResources.Player_PlayerSettings_PlayerDefaultName, index);
        }

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Raises PropertyChanged even when the value is unchanged.
        /// </summary>
        void Set<T>(ref T field, T value, [CallerMemberName] string name = null)
        {
            field = value;
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
        }

        public int Index { get; }

        string name;
        public string Name { get => name; set => Set(ref name, value); }

        bool isComputer;
        public bool IsComputer { get => isComputer; set => Set(ref isComputer, value); }

        double memory;
        /// <summary>
        /// Paměť počítače 0..1.
        /// </summary>
        public double Memory { get => memory; set => Set(ref memory, value); }

        CardFileInfo avatar;
        public CardFileInfo Avatar { get => avatar; set => Set(ref avatar, value); }

        /// <summary>
        /// Pravděpodobnost zapamatování na jeden tah tak, aby po počtu tahů rovném počtu karet
        /// zbyla paměť Memory.
        /// </summary>
        public double MemoryP(int cardsCount)
        {
            // For example, Memory 0.5 with 24 cards gives 0.5^(1/24) ≈ 0.9715, and 0.9715^24 comes
            // back to 0.5. A count of 0 or less uses exponent 1 and returns Memory itself.
            return Math.Pow(Memory, 1d / Math.Max(1, cardsCount));
        }

        public XElement ToXml()
        {
            // XAttribute writes numbers and booleans in XML form, as in "0.5" and "true", whatever
            // the culture, so FromXml's casts can read them back. A null name or avatar is written
            // as an empty string.
            return new XElement("player",
                new XAttribute("index", Index),
                new XAttribute("name", Name ?? ""),
                new XAttribute("computer", IsComputer),
                new XAttribute("memory", Memory),
                new XAttribute("avatar", Avatar?.Path ?? ""));
        }

        public static PlayerSettings FromXml(XElement xml)
        {
            // The int, bool and double casts throw when "index", "computer" or "memory" is
            // missing, while a missing "name" or "avatar" gives null.
            return new PlayerSettings((int)xml.Attribute("index"))
            {
                Name = (string)xml.Attribute("name"),
                IsComputer = (bool)xml.Attribute("computer"),
                Memory = (double)xml.Attribute("memory"),
                Avatar = CardFileInfo.Parse((string)xml.Attribute("avatar")),
            };
        }
    }

    /// <summary>
    /// Hráč v jedné hře: jeho nastavení, skóre a zda je na tahu.
    /// </summary>
    public class Player : INotifyPropertyChanged
    {
        public Player(PlayerSettings settings)
        {
            Settings = settings;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public PlayerSettings Settings { get; }

        public PlayerControl Control { get; set; }

        int score;
        public int Score
        {
            get => score;
            // Notifies bindings on every assignment, without comparing against the old value.
            set { score = value; PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(Score))); }
        }

        bool isCurrent;
        public bool IsCurrent
        {
            get => isCurrent;
            set { isCurrent = value; PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(IsCurrent))); }
        }
    }

    /// <summary>
    /// Otočení karty v historii hry; Turn je pořadí tahu, může být zlomkové.
    /// </summary>
    public class CardControlTurn
    {
        public CardControl Card { get; set; }
        public double Turn { get; set; }
    }
}
