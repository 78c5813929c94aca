/*
 * Plays games through the UI and checks settings persistence, player editing, the card counts
 * offered, the computer player's choices and the game-over ranking. The constructor snapshots
 * every writable Settings property and the players, then sets fixed starting values; Dispose
 * writes the snapshot back, so each test starts from the same state. Helpers select a set, open
 * the start dialog, start a game with a card count and collect its CardControls. Others flip cards
 * or pairs, read the current player and join all label texts under an element, so a whole dialog
 * can be checked with one Contains.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.OS;
using SkiaSharp;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using Xunit;
using Activity = Android.App.Activity;
using Stopwatch = System.Diagnostics.Stopwatch;

namespace Pexeso.Tests
{
    public class GameTests : IDisposable
    {
        readonly Action restore;

        public GameTests()
        {
            // Every setting and the players are put back after each test.
            var s = Settings.Current;
            // Each writable property is paired with its current value; restore writes these back
            // in the same order.
            var props = typeof(Settings).GetProperties().Where(p => p.CanWrite).Select(p => (p, v: p.GetValue(s))).ToList();
            var players = s.Hraci.ToArray();
            // The players are restored through SetPlayers, so the saved player setting is
            // rewritten too.
            restore = () => { props.ForEach(x => x.p.SetValue(s, x.v)); SetPlayers(players); };
            s.PrehravatInterniZvuky = s.UkazatKartyNaZacatku = s.OtacetKartyZpetPoKliknuti = s.AutomatickyZacitNovouHru = s.UkazovatMiruPametiPocitace = false;
            s.PoNalezeniParuHrajeZnovu = true;
            // Short delays keep the card turns and the computer's moves quick enough for the waits
            // in these tests.
            s.CasAutomatickehoOtoceniZpetNaRub = s.CasMeziTahyPocitace = 0.1;
        }

        public void Dispose() => restore();

        static void SetPlayers(params PlayerSettings[] players)
        {
            var list = Settings.Current.Hraci;
            // The list is cleared and refilled inside Ui.Run, then saved.
            Ui.Run(() => { list.Clear(); players.ToList().ForEach(list.Add); });
            Settings.Current.SavePlayersSetting();
        }

        /// <summary>
        /// A memory value makes the player a computer with that memory, and null makes a human with
        /// 0; memory 1 is shown as "memory 100%". Index 1 takes avatar01.png.
        /// </summary>
        static PlayerSettings Player(int index, string name, double? memory = null) => new PlayerSettings(index)
            { Name = name, IsComputer = memory != null, Memory = memory ?? 0, Avatar = CardFileInfo.Parse("~" + FileUtils.CardAvatarPath($"avatar0{index}.png")) };

        static GameStartDialog OpenStart(MainPage page, string folder)
        {
            // The set is selected again only if it is not already selected.
            if (Ui.Sets(page).SelectedSet?.Folder != folder)
                Ui.SelectSet(page, folder);
            Ui.Tap(page.FindByName<Image>("imgPlay"));
            return Ui.Get<GameStartDialog>(page);
        }

        static GamePage Play(GameStartDialog start, int count)
        {
            Ui.Run(() => Ui.Get<Picker>(start).SelectedItem = count);
            Ui.Press(start, "GameStartDialog_Play");
            var game = Ui.WaitForPage<GamePage>();
            // The picker is set to the card count itself, and the wait lasts until the grid holds
            // that many cards.
            Ui.WaitFor(() => Cards(game).Count == count);
            return game;
        }

        static List<CardControl> Cards(GamePage g) => Ui.Run(() => g.FindByName<Grid>("grdCards").Children.OfType<CardControl>().ToList());

        // Taps (again while a tap is still handled) until the card is face up.
        static void Flip(CardControl card) => Ui.WaitFor(() => { if (!card.Turned) Ui.Tap((View)card.Content); return card.Turned; });

        static void FlipPair(List<CardControl> cards)
        {
            // The first face-down card sets the pair code; every face-down card with that code is
            // flipped.
            var rest = cards.Where(c => !c.Turned).ToList();
            rest.Where(c => c.PairCode == rest[0].PairCode).ToList().ForEach(Flip);
        }

        /// <summary>
        /// The current player is the one whose frame is on; SingleOrDefault gives null when none is
        /// on and throws if two are.
        /// </summary>
        static string CurrentPlayer(GamePage game) => Ui.Run(() => game.FindByName<StackLayout>("stlPlayers").Children.OfType<PlayerControl>()
            .Select(p => (FrameOnOff)p.Children[0]).Where(f => f.IsOn).Select(f => ((Player)f.BindingContext).Settings.Name).SingleOrDefault());

        // The texts of the labels under the root, each after a "|".
        static string Texts(Element root) => Ui.Run(() => (root is Label l ? "|" + l.Text : "") + string.Concat(((IElementController)root).LogicalChildren.Select(Texts)));

        [Fact]
        public void PlayToTheEndReplayAndLeaveWithConfirmation()
        {
            SetPlayers(Player(1, "Ann"), Player(2, "Bot", 1));
            var game = Play(OpenStart(Ui.Start(), "~Colors"), 6);
            var cards = Cards(game);
            var grid = (Grid)Ui.Run(() => cards[0].Parent);
            // Six cards are laid out in 3 columns and 2 rows, and the chosen count is stored in
            // the settings.
            Assert.Equal((3, 2, 6), Ui.Run(() => (grid.ColumnDefinitions.Count, grid.RowDefinitions.Count, Settings.Current.PocetKaret)));

            Activity.PressBack();
            // Declining the exit prompt keeps the game open.
            Ui.Alert(false, Ui.Text("Msg_GameExit_Title"));

            // Ann finds a pair and plays again, then misses and the cards turn back by themselves.
            FlipPair(cards);
            // Two cards are found and the same human is still current.
            Ui.WaitFor(() => cards.Count(c => c.State == CardState.NalezenaOtocena) == 2 && CurrentPlayer(game) == "Ann");
            // The face is the text drawn by SkiaSharp.
            var png = SKBitmap.Decode(((StreamImageSource)cards.First(c => c.Turned).CardInfo.DataFile.Data.TextImage).Stream(default).Result);
            // The face is 512 pixels wide and has at least one pixel that is not fully
            // transparent.
            Assert.True(png.Width == 512 && png.Pixels.Any(p => p.Alpha > 0));
            var rest = cards.Where(c => !c.Turned).ToList();
            Flip(rest[0]);
            // The second card has a different pair code, so this turn is a miss.
            Flip(rest.First(c => c.PairCode != rest[0].PairCode));
            // Bot remembers both and takes the two pairs left.
            var over = Ui.Get<GameOverDialog>(game);
            // The rows read rank, name, score: the computer is first with 2 pairs and the human
            // second with 1.
            Assert.Contains("|1|Bot (computer, memory 100%)|2|2|Ann|1", Texts(over));

            Ui.Press(over, "GameOverDialog_RestartGame");
            // A restart deals new card controls, none shared with the old game, all six face down,
            // and the human starts.
            Ui.WaitFor(() => !Cards(game).Intersect(cards).Any() && Cards(game).Count(c => !c.Turned) == 6 && CurrentPlayer(game) == "Ann");
            // Leaving while a miss waits for a tap ends the wait.
            Settings.Current.OtacetKartyZpetPoKliknuti = true;
            cards = Cards(game);
            Flip(cards[0]);
            Flip(cards.First(c => c.PairCode != cards[0].PairCode));
            // After a miss with this setting, the continue label stays visible and waits for a
            // tap.
            var waiting = Ui.Get<Label>(game, l => l.Text == Ui.Text("Gamepage_lblClickToContinue") && l.IsVisible);
            Activity.PressBack();
            Ui.Alert(true, Ui.Text("Msg_GameExit_Title"));
            Ui.WaitForPage<MainPage>();
            // Confirming the exit returns to the main page and hides the waiting label.
            Ui.WaitFor(() => !waiting.IsVisible);
        }

        static List<Cell> OpenSettings(MainPage page)
        {
            var menu = Ui.Find<MainMenu>(page);
            Ui.Run(() => menu.FindByName<ListView>("lsvMenu").SelectedItem = menu.ItemByName("settings"));
            var table = Ui.Find<TableView>(Ui.WaitForPage<SettingsPage>());
            // The table's sections are flattened into one list of cells in table order.
            return Ui.Run(() => table.Root.SelectMany(s => s).ToList());
        }

        [Fact]
        public void SettingsAreSavedReadAfterRestartAndUsedByNextGame()
        {
            // Turned on here, so flipping every switch below turns the built-in sounds off.
            Settings.Current.PrehravatInterniZvuky = true;
            SetPlayers(Player(1, "Ann"), Player(2, "Bot", 1));
            var cells = OpenSettings(Ui.Start());
            // Sliders go 0..100 over their ranges; every switch is flipped.
            foreach (var (cell, position) in cells.OfType<SliderValueCell>().Zip(new[] { 2d, 4, 6, 50 }))
                Ui.Run(() => Ui.Find<Slider>(cell).Value = position);
            foreach (var cell in cells.OfType<SwitchCell>())
                Ui.Run(() => Ui.Find<Switch>(cell).IsToggled = !cell.IsToggled);
            Activity.PressBack();

            // A fresh Start and a new settings page show what was saved, not the controls already
            // touched.
            var page = Ui.Start();
            cells = OpenSettings(page);
            // Switches and sliders come in table order, so booleans and numbers alternate in the
            // expected array.
            Assert.Equal(new object[] { true, 0.4, 0.2, true, 0.3, 0.5, false, false, true, true },
                Ui.Run(() => cells.Select(c => c is SwitchCell sc ? Ui.Find<Switch>(sc).IsToggled : (object)((SliderValueCell)c).Value).ToArray()));
            Activity.PressBack();
            Ui.WaitForPage<MainPage>();

            var game = Play(OpenStart(page, "~Colors"), 4);
            var cards = Cards(game);
            // A 0.4 s preview, no built-in sounds.
            Ui.WaitFor(() => cards.All(c => c.Turned));
            var preview = Stopwatch.StartNew();
            Ui.WaitFor(() => cards.All(c => !c.Turned));
            // The wide range allows for polling and UI delays around the preview time.
            Assert.InRange(preview.Elapsed.TotalSeconds, 0.2, 2);
            // With built-in sounds off, no card-turn sound is loaded.
            Assert.Null(game.Set.GameInfo.TurnCard);
            // A miss waits for a tap.
            Flip(cards[0]);
            Flip(cards.First(c => c.PairCode != cards[0].PairCode));
            MainLoop.PumpFor(TimeSpan.FromSeconds(0.6));
            // The main loop runs 0.6 s, and both missed cards stay face up until the grid is
            // tapped.
            Assert.Equal(2, cards.Count(c => c.Turned));
            Ui.Tap(game.FindByName<Grid>("grdCards"));
            // Bot shows its memory, takes a pair and, not playing again, hands over to Ann.
            Ui.WaitFor(() => cards.Any(c => c.Text?.EndsWith("%") == true));
            Ui.WaitFor(() => cards.Count(c => c.Turned) == 2 && CurrentPlayer(game) == "Ann");
            FlipPair(cards);
            var over = Ui.Get<GameOverDialog>(game);
            // At the end, every card is dimmed to half opacity.
            Ui.WaitFor(() => cards.All(c => c.Opacity == 0.5));
            var texts = Texts(over);
            Assert.Contains("3 turns in 2 rounds", texts);
            // The players tie at one pair each, so both share the rank "1-2".
            Assert.Contains("|1-2|Ann|1|1-2|Bot (computer, memory 100%)|1", texts);
            Assert.NotNull(Ui.Find<Button>(over, b => b.Text == string.Format(Ui.Text("GameOverDialog_RestartGameAuto"), 9)));
            Ui.Press(over, "Msg_Btn_Ok");
            Ui.WaitForPage<MainPage>();
        }

        /// <summary>
        /// The row is the templated list item at that index, and its view holds the
        /// PlayerSettingsControl.
        /// </summary>
        static PlayerSettingsControl Row(SettingsPage settings, int index)
            => Ui.Run(() => Ui.Find<PlayerSettingsControl>(((ViewCell)((ITemplatedItemsView<Cell>)settings.FindByName<ListView>("lsvPlayers")).TemplatedItems[index]).View));

        [Fact]
        public void PlayersAreEditedSavedAndOfferedToTheNextGame()
        {
            SetPlayers(Player(1, "Ann"));
            var page = Ui.Start();
            Ui.Press(OpenStart(page, "~Colors"), "GameStartDialog_EditPlayers");
            var settings = Ui.WaitForPage<SettingsPage>();
            // The edit-players button opens the settings page on its players tab.
            Assert.Same(settings.FindByName<Page>("pagPlayers"), Ui.Run(() => settings.CurrentPage));
            var hraci = Settings.Current.Hraci;

            // The last player stays.
            Ui.Click(Ui.Get<Button>(Row(settings, 0)));
            MainLoop.PumpFor(TimeSpan.FromSeconds(0.2));
            // Removing the only player shows no alert and keeps the list at one.
            Assert.Equal((0, 1), (PendingAlerts.Count, hraci.Count));

            Ui.Click(Ui.Get<ButtonNew>(settings));
            // A new player gets an avatar different from the first player's.
            Assert.NotEqual(hraci[0].Avatar.Path, hraci[1].Avatar.Path);
            var cyd = Row(settings, 1);
            // Name, computer switch and memory 80 are set, later shown as "memory 80%".
            Ui.Run(() => { Ui.Find<Entry>(cyd).Text = "Cyd"; Ui.Find<Switch>(cyd).IsToggled = true; Ui.Find<Slider>(cyd).Value = 80; });

            Ui.Tap(Ui.Find<Image>(Row(settings, 0)));
            var dialog = Ui.WaitForPage<ModalSelectAvatarDialog>();
            var gallery = Ui.Get<GalleryControl>(dialog);
            // The avatar dialog opens with the player's current avatar selected.
            Assert.Equal(hraci[0].Avatar.Path, gallery.SelectedImage?.Path);
            // Any frame whose file no player uses.
            var free = Ui.Get<FrameOnOff>(gallery, f => f.Resources.TryGetValue("file", out var file) && !hraci.Any(h => h.Avatar.Path == ((CardFileInfo)file).Path));
            Ui.Tap(free);
            Ui.Toolbar(dialog, Ui.Text("Msg_Btn_Ok"));
            Ui.WaitForPage<SettingsPage>();
            Assert.Equal(((CardFileInfo)free.Resources["file"]).Path, hraci[0].Avatar.Path);

            // A third one is removed after confirmation only.
            Ui.Click(Ui.Get<ButtonNew>(settings));
            var remove = Ui.Get<Button>(Row(settings, 2));
            // The first removal is declined and the second accepted, so only one removal happens.
            foreach (var yes in new[] { false, true })
            {
                Ui.Click(remove);
                Ui.Alert(yes, Ui.Text("Msg_RemovePlayer_Title"));
            }
            Ui.WaitFor(() => hraci.Count == 2);

            Activity.PressBack();
            Ui.WaitForPage<MainPage>();
            Func<IEnumerable<PlayerSettings>, object> all = ps => ps.Select(h => (h.Name, h.IsComputer, h.Memory, h.Avatar.Path)).ToList();
            // A new Settings reads the stored players, which must match the edited list.
            Assert.Equal(all(hraci), all(new Settings().Hraci));
            var start = OpenStart(page, "~Colors");
            Assert.Contains("Players (2)|Ann|Cyd (computer, memory 80%)", Texts(start));
            Ui.Press(start, "Msg_Btn_Cancel");
        }

        [Fact]
        public void StartOffersCountsTheSetAllowsAndRefusesFewerThanTwoPairs()
        {
            // Three images in one set and two in the other test which card counts are offered.
            TestStorage.NewSet("game-three", ("a.png", ""), ("b.png", ""), ("c~2.png", ""));
            TestStorage.NewSet("game-one", ("a.png", ""), ("a~2.png", ""));
            SetData.Clear();
            var page = Ui.Start();
            foreach (var (stored, selected) in new[] { (4, 4), (24, 6) })
            {
                Settings.Current.PocetKaret = stored;
                var start = OpenStart(page, "game-three");
                var picker = Ui.Get<Picker>(start);
                Assert.Equal(new[] { 4, 6 }, Ui.Run(() => picker.ItemsSource.Cast<int>().ToArray()));
                // A stored 4 is kept; a stored 24 is not offered and becomes 6.
                Assert.Equal(selected, Ui.Run(() => picker.SelectedItem));
                Ui.Press(start, "Msg_Btn_Cancel");
            }

            Ui.SelectSet(page, "game-one");
            Ui.Tap(page.FindByName<Image>("imgPlay"));
            // With fewer than two pairs, Play shows an alert, not the start dialog.
            Assert.Contains(" 2 cards", Ui.Alert(true, Ui.Text("Msg_FewCards_Title")).Message);
        }

        [Fact]
        public void ComputerWithPerfectMemoryTakesKnownPairsAndTriesUnseenCards()
        {
            if (!Forms.IsInitialized)
                Ui.Start();
            Ui.Run(() =>
            {
                // Pair codes come from the letters, giving six cards in pairs A, A, B, B, C, C.
                var cards = "AABBCC".Select(p => new CardControl(new SetSettings()) { RubImage = new CardFiles(), CardInfo = new CardFiles { PairCode = p + "" } }).ToList();
                var bot = new Player(Player(1, "Bot", 1));
                var history = new List<CardControlTurn>();
                // History records the turn, and LastTurned marks the card as seen; unseen cards
                // are expected to have a negative value.
                void Seen(CardControl c, int turn) { history.Add(new CardControlTurn { Card = c, Turn = turn }); c.LastTurned = turn; }

                // A and B seen once: an unseen card, then its partner if seen, else another unseen one.
                Seen(cards[0], 1); Seen(cards[2], 1);
                // The choice is random, so it is tried 20 times.
                for (int i = 0; i < 20; i++)
                {
                    var first = AiUtils.GetRandomCard1(cards, history, 2, bot, out var second);
                    Assert.True(first.LastTurned < 0 && second == null);
                    // The first card is marked face up before the second is chosen, then turned
                    // back.
                    first.State = CardState.Otocena;
                    second = AiUtils.GetRandomCard2(cards, history, 2, bot, first);
                    var partner = cards.First(c => c.PairCode == first.PairCode && c != first);
                    Assert.True(partner.LastTurned >= 0 ? second == partner : second.LastTurned < 0 && second != first);
                    first.State = CardState.Rub;
                }

                // Both B cards seen: that pair is taken.
                Seen(cards[3], 2);
                var one = AiUtils.GetRandomCard1(cards, history, 3, bot, out var two);
                // With both B cards in history, the first call returns one B and the other through
                // out.
                Assert.True(one.PairCode == "B" && two?.PairCode == "B" && one != two);
            });
        }

        [Fact]
        public void GameOverRanksTiedPlayersInOneRangeAndCountsThemForTheNext()
        {
            var page = Ui.Start();
            // Scores 8, 10, 5, 8 give players P1 to P4.
            var players = new[] { 8, 10, 5, 8 }.Select((score, i) => new Player(Player(i + 1, "P" + (i + 1))) { Score = score }).ToList();
            MainLoop.InvokeAsync(() => GameOverDialog.Show(page.FindByName<Grid>("grdMain"), players, new SetData("~Colors"), 8, 9, 3, TimeSpan.Zero));
            // P2 leads with 10; P1 and P4 tie at 8 and share "2-3"; P3 comes fourth, since the tie
            // takes two places.
            Assert.Contains("|1|P2|10|2-3|P1|8|2-3|P4|8|4|P3|5", Texts(Ui.Get<GameOverDialog>(page)));
        }
    }
}
