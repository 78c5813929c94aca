using System;
using System.Threading.Tasks;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using Xamarin.Forms;
using System.Xml.Serialization;
using System.IO;

namespace Pexeso
{
    public partial class GamePage : ContentPage
    {
        public static readonly BindableProperty TurnProperty = BindableProperty.Create("Turn", typeof(int), typeof(GamePage), 0, BindingMode.OneWay);
        public static readonly BindableProperty RoundProperty = BindableProperty.Create("Round", typeof(int), typeof(GamePage), 0, BindingMode.OneWay);
        /// <summary>
        /// Setting Turn or Round also raises a change for RoundAndTurn, because that string is
        /// computed from both and has no stored value of its own.
        /// </summary>
        public int Turn { get => (int)GetValue(TurnProperty); set { SetValue(TurnProperty, value); OnPropertyChanged("RoundAndTurn"); } }
        public int Round { get => (int)GetValue(RoundProperty); set { SetValue(RoundProperty, value); OnPropertyChanged("RoundAndTurn"); } }
        /// <summary>
        /// Formatted as "Turn/Round". For example, Turn 7 in Round 3 gives "7/3". CreateLabels
        /// binds the round/turn label to this property.
        /// </summary>
        public string RoundAndTurn => $"{Turn}/{Round}";
        /// <summary>
        /// The requested number of cards, default 4. NewGame passes it to
        /// LayoutUtils.CalcOptimalBorderSize to pick the grid, and GameOver passes it on to the
        /// result dialog.
        /// </summary>
        public int CardsCount { get; set; } = 4;
        public Settings GameSettings => Settings.Current;

        /// <summary>
        /// Must have a non-empty Folder before a game starts. NewGame replaces it with the set data
        /// loaded from that folder.
        /// </summary>
        public SetData Set { get; set; }

        /// <summary>
        /// A one-shot flag. OnAppearing clears it before starting, so the page starts a game only
        /// the first time it appears.
        /// </summary>
        public bool StartNewGameOnAppearing { get; set; } = true;

        public GamePage()
        {
            InitializeComponent();

            NavigationPage.SetHasNavigationBar(this, false);
            BackgroundColor = GameSettings.BarvaPozadi;

            // One recognizer instance is shared by the cover and every container listed below. A
            // tap on any of them ends in grdCover_Tapped, which acts only while a pause is waiting
            // for a click.
            var clickHandler = new TapGestureRecognizer();
            clickHandler.Tapped += grdCover_Tapped;
            grdCover.GestureRecognizers.Add(clickHandler);

            grdMain.GestureRecognizers.Add(clickHandler);
            grdLabels.GestureRecognizers.Add(clickHandler);
            scvPlayers.GestureRecognizers.Add(clickHandler);
            stlPlayers.GestureRecognizers.Add(clickHandler);
            grdCardsEnvelop.GestureRecognizers.Add(clickHandler);
            grdCards.GestureRecognizers.Add(clickHandler);
        }

        /// <summary>
        /// Card controls in row-major order, the same order in which they are added to grdCards.
        /// NewGame rebuilds the list.
        /// </summary>
        List<CardControl> cards;

        /// <summary>
        /// Index into players of the player whose turn it is.
        /// </summary>
        int player;
        List<Player> players;
        /// <summary>
        /// Counts the cards turned face up in the current turn (0, 1 or 2). The cards themselves
        /// sit in turnedCards at those indexes until the pair is resolved.
        /// </summary>
        int turnedCountInCurrentTurn;
        CardControl[] turnedCards = new CardControl[2];
        /// <summary>
        /// The expected end time of the last sound played with retime. The pause helpers add the
        /// seconds still remaining, so a pause does not cut a sound short.
        /// </summary>
        DateTime currentAudioFinish = DateTime.MinValue;
        DateTime gameStart;
        /// <summary>
        /// Every face-up turn with the Turn number it happened in. AiUtils reads it to choose
        /// computer moves and to compute the memory percentages.
        /// </summary>
        List<CardControlTurn> turnedCardsHistory;
        /// <summary>
        /// Both prbProgress and lblClickToContinue are created anew on every CreateLabels call.
        /// </summary>
        ProgressBar prbProgress;
        Label lblClickToContinue;
        private void grdCardsEnvelop_SizeChanged(object sender, EventArgs e) {
            Resize();
        }
        /// <summary>
        /// The chosen grid: X is the column count and Y is the row count. Resize does nothing while
        /// it is null or X is 0.
        /// </summary>
        Coords boardSize;
        /// <summary>
        /// True when the labels take a strip above the board and players scroll horizontally. False
        /// when they take a column at the side and players scroll vertically.
        /// </summary>
        bool labelyNahoru;

        /// <summary>
        /// Sizes grdCards to fit inside grdCardsEnvelop with square cells. It returns early until a
        /// board is chosen and the envelope has a measured size.
        /// </summary>
        void Resize() {
            if (boardSize == null || boardSize.X == 0 || grdCardsEnvelop.Width == 0 || grdCardsEnvelop.Height == 0) {
                return;
            }
            var sz = CalcBoardSizes(boardSize, grdCardsEnvelop.Width, grdCardsEnvelop.Height);
            grdCards.WidthRequest = sz.Width;
            grdCards.HeightRequest = sz.Height;
        }

        /// <summary>
        /// Tries the full width first, with cell = width / X. If Y rows of that cell fit in the
        /// height, that size is used; otherwise the height decides. Example: 4x3 board in 400x200
        /// gives cell 100, but 300 &gt; 200, so cell = 200/3 ≈ 66.7 and the size is ≈266.7x200.
        /// </summary>
        Size CalcBoardSizes(Coords boardSize, double envelopWidth, double envelopHeight) {
            if (boardSize == null || boardSize.X == 0 || envelopWidth == 0 || envelopHeight == 0) {
                return new Size(0, 0);
            }

            double squareSize = envelopWidth / boardSize.X;
            if (boardSize.Y * squareSize <= envelopHeight) {
                return new Size(envelopWidth, boardSize.Y * squareSize);
            }
            else {
                squareSize = envelopHeight / boardSize.Y;
                return new Size(boardSize.X * squareSize, envelopHeight);
            }
        }

        protected override async void OnAppearing()
        {
            base.OnAppearing();

            if (StartNewGameOnAppearing)
            {
                StartNewGameOnAppearing = false;
                await StartNewGame();
            }
        }

        /// <summary>
        /// Shows a splash while NewGame loads. On any exception it shows the message and pops to
        /// root. Otherwise it runs the optional face-up preview, then resizes the board and starts
        /// the first turn.
        /// </summary>
        async Task StartNewGame() {
            // The using wraps the whole try/catch, so the splash is disposed when that block ends,
            // either before the preview or after the error alert and navigation.
            using (ProgressSplash.Show(grdMain))
            try
            {
                await NewGame();
            }
            catch (Exception e)
            {
                await DisplayAlert(AppResources.Msg_Error_Title, e.Message, AppResources.Msg_Btn_Ok);
                await Navigation.PopToRootAsync();
                return;
            }

            if (GameSettings.UkazatKartyNaZacatku)
            {
                // Each card waits for its drawing before the preview timer starts, so the preview
                // time counts from the moment the faces are shown.
                cards.ForEach(c => c.WaitForDraw());
                await PauseGame(GameSettings.CasUkazkyKaretNaZacatku);
                await TurnCardToState(CardState.Rub, cards.ToArray());
                // After AiUtils is told that all cards were seen, each card is set to Rub again
                // and LastTurned is reset to 0, so the preview leaves no turn marks.
                AiUtils.AllCardsShowed(cards, turnedCardsHistory);
                foreach (var c in cards) {
                    c.State = CardState.Rub;
                    c.LastTurned = 0;
                }
            }

            Resize();
            // NewGame left Turn at 0 and player at 0. Passing true raises Turn to 1 and marks
            // player 0 as current without advancing.
            NextPlayer(true);
        }

        protected override void OnDisappearing() {
            
        }

        /// <summary>
        /// Computes an optimal grid twice: once with 40 units taken from the height (labels on top)
        /// and once with 40 taken from the width (labels at the side). It keeps the layout whose
        /// cell edge, size.Width / coords.X, is larger. It then builds players, the grid and the
        /// cards, and resets the counters.
        /// </summary>
        async Task NewGame() {
            if (Set == null || string.IsNullOrEmpty(Set.Folder))
            {
                throw new Exception(AppResources.Exception_SetNotChoosen);
            }
            double width = Xamarin.Forms.Application.Current.MainPage.Width;
            double height = Xamarin.Forms.Application.Current.MainPage.Height;
            var coords1 = LayoutUtils.CalcOptimalBorderSize(CardsCount, new Size(width, height - 40));
            var coords2 = LayoutUtils.CalcOptimalBorderSize(CardsCount, new Size(width - 40, height));
            var size1 = CalcBoardSizes(coords1, width, height - 40);
            var size2 = CalcBoardSizes(coords2, width - 40, height);

            // On equal cell sizes the side layout is chosen, because the comparison is strict.
            labelyNahoru = size1.Width / coords1.X > size2.Width / coords2.X;
            if (labelyNahoru) {
                boardSize = coords1;
                height -= 40;
            }
            else {
                boardSize = coords2;
                width -= 40;
            }

            int rows = boardSize.Y;
            int cols = boardSize.X;

            players = new List<Player>();
            // Players are created in the order of GameSettings.Hraci. This order is the turn order
            // NextPlayer walks through.
            for (int i = 0; i < GameSettings.Hraci.Count; i++)
            {
                players.Add(new Player(GameSettings.Hraci[i]));
            }
            turnedCardsHistory = new List<CardControlTurn>();

            cards = new List<CardControl>();
            grdCards.Children.Clear();
            grdCards.RowDefinitions.Clear();
            for (var i = 0; i < rows; i++)
            {
                grdCards.RowDefinitions.Add(new RowDefinition());
            }
            grdCards.ColumnDefinitions.Clear();
            for (var i = 0; i < cols; i++)
            {
                grdCards.ColumnDefinitions.Add(new ColumnDefinition());
            }

            // Asks for exactly rows*cols cards. Example: a 3x4 grid needs 12. If a set returns
            // only 10, the error below gets 5 pairs available, 6 pairs needed and 12 cards.
            Set = await SetUtils.LoadSetData(Set.Folder, LoadSetDataReason.Game, rows * cols);

            // A null Set, GameInfo or card list all end in the same image-loading exception.
            if (Set?.GameInfo?.CardsForGame == null)
            {
                throw new Exception(AppResources.Exception_ImagesLoading);
            }

            // Update is called only for sets that are not internal.
            if (!Set.IsInternalSet) {
                Set.Update();
            }

            if (Set.GameInfo.CardsForGame.Count != rows * cols)
            {
                throw new Exception(string.Format(AppResources.Exception_LowCardsCount, Set.GameInfo.CardsForGame.Count / 2, rows * cols / 2, rows * cols));
            }

            BackgroundColor = Set.DetailInfo.Settings.Background;
            grdMain.BackgroundColor = BackgroundColor;

            var counter = 0;
            // counter walks CardsForGame row by row, so the card at row r, column c is entry
            // r*cols + c.
            for (var r = 0; r < rows; r++)
            {
                for (var c = 0; c < cols; c++)
                {
                    CardControl cardControl = new CardControl(Set.DetailInfo.Settings);
                    cardControl.RubImage = Set.GameInfo.Back;
                    cardControl.CardInfo = Set.GameInfo.CardsForGame[counter++];
                    // With UkazatKartyNaZacatku, cards start in Otocena for the preview; otherwise
                    // they start in Rub.
                    cardControl.State = GameSettings.UkazatKartyNaZacatku ? CardState.Otocena : CardState.Rub;
                    cardControl.OnClick += Card_OnClick;

                    Grid.SetRow(cardControl, r);
                    Grid.SetColumn(cardControl, c);
                    grdCards.Children.Add(cardControl);

                    cards.Add(cardControl);
                }
            }

            CreateLabels(labelyNahoru);

            // A fresh game: player 0, no cards turned, Turn 0, Round 1. gameIsRunning is set last,
            // so handlers stay idle until the board is complete.
            player = 0;
            turnedCountInCurrentTurn = 0;

            Turn = 0;
            Round = 1;

            gameStart = DateTime.Now;
            gameIsRunning = true;
        }

        /// <summary>
        /// Rebuilds grdLabels around scvPlayers, which is the only child kept. With nahoru, the
        /// layout uses two columns (auto, star) and the players sit in column 1. Otherwise it uses
        /// two rows and the players sit in row 1. The stack gets one PlayerControl per player,
        /// followed by the round/turn label.
        /// </summary>
        void CreateLabels(bool nahoru) {
            grdLabels.ColumnDefinitions.Clear();
            grdLabels.RowDefinitions.Clear();

            // Walks backwards so that RemoveAt does not shift the indexes still to be visited.
            for (int i = grdLabels.Children.Count - 1; i >= 0; i--) {
                if (grdLabels.Children[i] != scvPlayers) {
                    grdLabels.Children.RemoveAt(i);
                }
            }

            var lblTurnAndRound = new Label();

            if (nahoru) {
                grdLabels.AddColumn(GridUnitType.Auto, 1)
                    .AddColumn(GridUnitType.Star, 1)
                    .SetGridCoords(0, 1)
                    .SetLayoutOption(LO.F, LO.S);
                scvPlayers.SetGridCoords(0, 1)
                    .SetLayoutOption(LO.F, LO.S);
                scvPlayers.Orientation = ScrollOrientation.Horizontal;
                scvPlayers.HeightRequest = 44;
                stlPlayers.Orientation = StackOrientation.Horizontal;
                stlPlayers.SetLayoutOption(LO.SE, LO.S);

                lblTurnAndRound.VerticalOptions = LayoutOptions.Center;
                lblTurnAndRound.Margin = new Thickness(10, 0);
            }
            else {
                grdLabels.AddRow(GridUnitType.Auto, 1)
                    .AddRow(GridUnitType.Star, 1)
                    .SetGridCoords(1, 0)
                    .SetLayoutOption(LO.S, LO.F);
                scvPlayers.SetGridCoords(1, 0)
                    .SetLayoutOption(LO.S, LO.F);
                scvPlayers.Orientation = ScrollOrientation.Vertical;
                scvPlayers.WidthRequest = 44;
                stlPlayers.Orientation = StackOrientation.Vertical;
                stlPlayers.SetLayoutOption(LO.S, LO.SE);

                lblTurnAndRound.HorizontalOptions = LayoutOptions.Center;
                lblTurnAndRound.Margin = new Thickness(0, 10);
            }

            stlPlayers.Children.Clear();
            foreach (var p in players)
            {
                var phc = new PlayerControl(p, nahoru);
                stlPlayers.Children.Add(phc);
            }

            // The binding source is the page. The Turn and Round setters raise RoundAndTurn, which
            // keeps this text current.
            lblTurnAndRound.BindingContext = this;
            lblTurnAndRound.SetBinding(Label.TextProperty, "RoundAndTurn");
            lblTurnAndRound.FontSize = 12;
            // Utils.TextColor picks the text color from the background color that NewGame set.
            lblTurnAndRound.TextColor = Utils.TextColor(BackgroundColor);
            stlPlayers.Children.Add(lblTurnAndRound);

            lblClickToContinue = new Label
            {
                Text = AppResources.Gamepage_lblClickToContinue,
                IsVisible = false,
                FontSize = lblTurnAndRound.FontSize
            };

            prbProgress = new ProgressBar
            {
                HeightRequest = 4,
                Progress = 0,
                VerticalOptions = LayoutOptions.End
            };

            // Top layout: an extra auto column holds the continue label. The bar's width and X
            // translation are bound to grdLabels' Height. It is rotated -90 degrees about its
            // bottom-left corner and spans every column.
            if (nahoru) {
                grdLabels.AddColumn(GridUnitType.Auto, 1);
                lblClickToContinue.SetLayoutOption(LO.E, LO.C, 0, null, null, 8)
                    .SetGridCoords(0, grdLabels.ColumnDefinitions.Count - 1);
                prbProgress.HorizontalOptions = LayoutOptions.End;
                prbProgress.SetBinding(VisualElement.WidthRequestProperty, "Height");
                prbProgress.SetBinding(VisualElement.TranslationXProperty, "Height");
                prbProgress.BindingContext = grdLabels;
                prbProgress.AnchorX = 0;
                prbProgress.AnchorY = 1;
                prbProgress.Rotation = -90;
                prbProgress.SetGridCoords(0, 0, 1, grdLabels.ColumnDefinitions.Count);
            }
            else {
                // Side layout: an extra auto row at the bottom holds a horizontal, unrotated bar
                // and the continue label.
                grdLabels.AddRow(GridUnitType.Auto, 1);
                prbProgress.RemoveBinding(VisualElement.WidthRequestProperty);
                prbProgress.RemoveBinding(VisualElement.TranslationXProperty);
                prbProgress.BindingContext = null;
                prbProgress.Rotation = 0;
                prbProgress.SetGridCoords(grdLabels.RowDefinitions.Count - 1, 0, 1, 1);
                lblClickToContinue.SetLayoutOption(LO.S, LO.E, 0, null, null, null, 8)
                    .SetGridCoords(grdLabels.RowDefinitions.Count - 1, 0);
            }

            grdLabels.Children.Add(prbProgress);

            grdLabels.Children.Add(lblClickToContinue);
        }

        /// <summary>
        /// True from the end of NewGame until GameOver or a confirmed exit. Most handlers and
        /// pauses do nothing while it is false, which is how pending waits end when the game is
        /// left.
        /// </summary>
        bool gameIsRunning;
        /// <summary>
        /// Routes the hardware back button through the same confirmation. Returning true keeps the
        /// platform from popping the page itself.
        /// </summary>
        protected override bool OnBackButtonPressed()
        {
            btnClose_Clicked(null, EventArgs.Empty);
            return true;
        }

        /// <summary>
        /// Asks for confirmation only while a game is running. On yes, it clears gameIsRunning
        /// before navigating, so wait loops such as PauseNextTurn exit.
        /// </summary>
        async void btnClose_Clicked(object sender, EventArgs e)
        {
            var result = true;
            if (gameIsRunning)
            {
                result = await DisplayAlert(AppResources.Msg_GameExit_Title, AppResources.Msg_GameExit_Message, AppResources.Msg_Btn_Yes, AppResources.Msg_Btn_No);
            }

            if (result)
            {
                gameIsRunning = false;
                await Navigation.PopToRootAsync();
            }
        }

        /// <summary>
        /// A re-entry guard: taps are ignored while an earlier tap is still being handled. TurnCard
        /// clears it before PauseNextTurn, so a tap during that wait can reach the GameWaiting
        /// branch and count as a continue click.
        /// </summary>
        bool cardTurningProcess = false;
        async void Card_OnClick(object sender, EventArgs e) {
            if (cardTurningProcess) {
                return;
            }
            cardTurningProcess = true;
            try {
                CardControl card = (CardControl)sender;

                double playDuration = 0;

                // A visible face-up card replays its sound and shows its extra info on any tap,
                // even after the game has ended.
                if (card.Turned && card.Opacity > 0) {
                    playDuration = await PlayCardSound(card.CardInfo.AudioFile, false);
                    await card.ShowCardAddationalInfo();
                }

                if (!gameIsRunning)
                {
                    return;
                }

                if (GameWaiting) {
                    // A tap that just played a card sound does not also end the wait. Only a
                    // silent tap counts as a continue click.
                    if (WaitingForCoverClicked && playDuration <= 0) {
                        CoverClicked = true;
                    }
                    return;
                }

                // During a computer player's turn, human taps on the board do not turn cards.
                if (players[player].Settings.IsComputer) {
                    return;
                }

                await TurnCard(card);
            }
            finally {
                cardTurningProcess = false;
            }
        }

        /// <summary>
        /// MediaUtils returns the sound length in seconds. Only a positive length updates
        /// currentAudioFinish (when retime is set) or pauses the game for that long (when pause is
        /// set). Zero does neither.
        /// </summary>
        private async Task<double> PlayCardSound(CardFileInfoAudio audio, bool retime = true, bool pause = false) {
            double playDuration = await MediaUtils.PlaySound(audio);
            if (playDuration > 0) {
                if (retime) {
                    currentAudioFinish = DateTime.Now.AddSeconds(playDuration);
                }
                if (pause) {
                    await PauseGame(playDuration);
                }
            }

            return playDuration;
        }

        /// <summary>
        /// Flips one card, waits for its sound, and records it in the history and in LastTurned
        /// with the current Turn. On the second card of a turn it compares PairCode values and
        /// either scores and continues, or turns both back and passes play on.
        /// </summary>
        async Task TurnCard(CardControl card) {
            if (!gameIsRunning)
            {
                return;
            }

            // At most two cards per turn. Further taps are ignored until the counter is reset
            // after the pair is resolved.
            if (turnedCountInCurrentTurn >= 2) {
                return;
            }
            if (card.Turned) {
                return;
            }

            turnedCards[turnedCountInCurrentTurn] = card;

            await TurnCardToState(CardState.Otocena, card);
            await PlayCardSound(card.CardInfo.AudioFile, false, true);

            turnedCardsHistory.Add(new CardControlTurn() { Card = card, Turn = Turn });
            card.LastTurned = Turn;
            turnedCountInCurrentTurn++;

            if (turnedCountInCurrentTurn == 2) {
                // On a match, the pair sound plays. If ViditelnostNalezenychKaret is below 0.2,
                // the game waits for PauseNextTurn before marking the cards. The player scores,
                // and the game ends once no card is left unturned. Otherwise
                // PoNalezeniParuHrajeZnovu decides whether the same player goes again.
                if (turnedCards[0].PairCode == turnedCards[1].PairCode) {
                    await PlayCardSound(Set.GameInfo.PairYes, false, true);
                    if (GameSettings.ViditelnostNalezenychKaret < 0.2)
                    {
                        cardTurningProcess = false;
                        await PauseNextTurn();
                    }
                    players[player].Score++;
                    turnedCards[0].State = CardState.NalezenaOtocena;
                    turnedCards[1].State = CardState.NalezenaOtocena;
                    if (cards.Any(c => !c.Turned))
                    {
                        NextPlayer(GameSettings.PoNalezeniParuHrajeZnovu);
                    }
                    else
                    {
                        await GameOver();
                    }
                }
                else {
                    // On a miss, it waits, turns both cards back to Rub, and always passes the
                    // turn to the next player.
                    await PlayCardSound(Set.GameInfo.PairNo, false, true);
                    cardTurningProcess = false;
                    await PauseNextTurn();
                    await TurnCardToState(CardState.Rub, turnedCards[0], turnedCards[1]);
                    NextPlayer(false);
                }

                turnedCountInCurrentTurn = 0;
            }
        }

        /// <summary>
        /// Winners are all players tied at the top score. The end sound is EndBoth when there are
        /// no humans or when a human and a computer tie. It is EndComputer when only computers win
        /// and EndHuman when only humans win. Example: human 3, computer 3 gives EndBoth.
        /// </summary>
        async Task GameOver()
        {
            gameIsRunning = false;

            var winners = players.Where(p => p.Score == players.Max(m => m.Score));

            CardFileInfoAudio endSnd;
            if (!players.Any(p => !p.Settings.IsComputer)) {
                endSnd = Set.GameInfo.EndBoth;
            }
            else if (winners.Any(w => w.Settings.IsComputer))
            {
                if (winners.Any(w => !w.Settings.IsComputer)) {
                    endSnd = Set.GameInfo.EndBoth;
                }
                else {
                    endSnd = Set.GameInfo.EndComputer;
                }
            }
            else {
                endSnd = Set.GameInfo.EndHuman;
            }
            await PlayCardSound(endSnd, false);

            // The dialog gets the scores, the set, the card count, Turn, Round and the elapsed
            // time. Close pops to root, and Replay starts a new game on this same page.
            var result = await GameOverDialog.Show(grdMain, players, Set, CardsCount, Turn, Round, DateTime.Now - gameStart);

            if (result == GameOverDialog.ResultType.Close)
            {
                await Navigation.PopToRootAsync();
            }
            else if (result == GameOverDialog.ResultType.Replay)
            {
                await StartNewGame();
            }
        }

        /// <summary>
        /// True while a flip animation or a pause is running. Card_OnClick then treats a tap as a
        /// continue request instead of a move.
        /// </summary>
        bool GameWaiting = false;
        /// <summary>
        /// Rotates the cards edge-on (90 degrees), switches their state while they cannot be seen,
        /// and rotates them back. Only the last card's slightly longer animation (155 vs 150 ms) is
        /// awaited. With animation on, at least one card is required, because cards[cards.Length -
        /// 1] is indexed.
        /// </summary>
        private async Task TurnCardToState(CardState state, params CardControl[] cards) {
            GameWaiting = true;
            PlayCardSound(Set.GameInfo.TurnCard, retime: true);
            Utils.ForEach(cards, c => c.PrepareState(state));
            if (Settings.Current.AnimaceOtaceniKaret)
            {
                for (int i = 0; i < cards.Length - 1; i++)
                {
                    cards[i].RotateYTo(90, 150);
                }
                await cards[cards.Length - 1].RotateYTo(90, 155);
            }
            await Task.Delay(10);
            Utils.ForEach(cards, c => { c.WaitForDraw(); c.State = state; });
            if (Settings.Current.AnimaceOtaceniKaret)
            {
                for (int i = 0; i < cards.Length - 1; i++)
                {
                    cards[i].RotateYTo(0, 150);
                }
                await cards[cards.Length - 1].RotateYTo(0, 155);
            }
            foreach (var c in cards)
            {
                c.RedrawState();
            }
            GameWaiting = false;
        }

        /// <summary>
        /// Turn always increases. Unless againThis is set, play moves to the next player, and
        /// wrapping back to player 0 starts a new Round. Example: with 3 players, a miss by player
        /// 2 makes player 0 current and adds 1 to Round.
        /// </summary>
        private async void NextPlayer(bool againThis) {
            if (!gameIsRunning)
            {
                return;
            }

            Turn++;

            if (!againThis)
            {
                players[player].IsCurrent = false;
                player++;
                if (player >= players.Count)
                {
                    player = 0;
                    Round++;
                }
            }

            players[player].IsCurrent = true;
            if (labelyNahoru) {
                // Each player control is taken as AvatarLongSize units long. The list scrolls only
                // when the current player's span is not fully inside the visible area.
                if (scvPlayers.ScrollX + scvPlayers.Width < PlayerControl.AvatarLongSize * (player + 1) ||
                scvPlayers.ScrollX > PlayerControl.AvatarLongSize * (player)) {
                    await scvPlayers.ScrollToAsync(PlayerControl.AvatarLongSize * player, 0, true);
                }
            }
            else {
                if (scvPlayers.ScrollY + scvPlayers.Height < PlayerControl.AvatarLongSize * (player + 1) ||
                scvPlayers.ScrollY > PlayerControl.AvatarLongSize * (player)) {
                    await scvPlayers.ScrollToAsync(0, PlayerControl.AvatarLongSize * player, true);
                }
            }

            // A computer player's move is started from here, and its TurnCard calls chain back
            // into NextPlayer.
            if (players[player].Settings.IsComputer) {
                await ComputerPlay();
            }
        }

        /// <summary>
        /// Shows the memory percentages, waits, and takes the first card from AiUtils. The first
        /// card may also be returned with its partner through second. If no partner came back, the
        /// second card is chosen knowing the first.
        /// </summary>
        private async Task ComputerPlay()
        {
            if (!gameIsRunning) {
                return;
            }

            var plr = players[player];
            ShowMemories(plr);

            await PausePcTurn();

            var first = AiUtils.GetRandomCard1(cards, turnedCardsHistory, Turn, players[player], out CardControl second);
            await TurnCard(first);

            await PausePcTurn();

            if (second == null) {
                second = AiUtils.GetRandomCard2(cards, turnedCardsHistory, Turn, players[player], first);
            }
            await TurnCard(second);
            ShowMemories(plr);
        }

        /// <summary>
        /// Does nothing unless UkazovatMiruPametiPocitace is set. Each face-down card shows its
        /// AiUtils value as a percent with one decimal, e.g. 0.375 gives "37.5%" in a culture that
        /// uses a dot. Face-up cards show empty text.
        /// </summary>
        private void ShowMemories(Player plr) {
            if (!Settings.Current.UkazovatMiruPametiPocitace)
            {
                return;
            }

            var ps = AiUtils.CalcPs(turnedCardsHistory, Turn, AiUtils.NormalizeMemory(plr.Settings.Memory));
            foreach (var c in cards)
            {
                c.Text = c.Turned ? "" : (ps.Get(c) * 100).ToString("N1") + "%";
            }
        }

        bool CoverClicked = false;
        bool WaitingForCoverClicked = false;
        /// <summary>
        /// With OtacetKartyZpetPoKliknuti, it blinks the continue label until a tap sets
        /// CoverClicked or the game stops. Otherwise it runs the bar for
        /// CasAutomatickehoOtoceniZpetNaRub plus any remaining sound time. Example: 2 s plus 0.5 s
        /// of sound left gives 2500 ms.
        /// </summary>
        public async Task PauseNextTurn()
        {
            GameWaiting = true;
            WaitingForCoverClicked = true;
            if (GameSettings.OtacetKartyZpetPoKliknuti)
            {
                lblClickToContinue.Opacity = 0;
                lblClickToContinue.IsVisible = true;
                CoverClicked = false;
                int counter = 0;
                while (!CoverClicked && gameIsRunning)
                {
                    // Blinks the label by alternating fades until a tap sets CoverClicked or the
                    // game is left.
                    await lblClickToContinue.FadeTo(lblClickToContinue.Opacity == 0 ? 1 : 0, 200, Easing.SinInOut);
                    if (counter++ >= 2)
                    {
                        counter = 0;
                    }
                }
                lblClickToContinue.IsVisible = false;
            }
            else
            {
                var audioDelay = Math.Max(0, (currentAudioFinish - DateTime.Now).TotalSeconds);
                // The target switches between 1 and 0, so each pause fills or empties the bar from
                // wherever the last pause left it.
                await prbProgress.ProgressTo(prbProgress.Progress == 0 ? 1 : 0, (uint)((GameSettings.CasAutomatickehoOtoceniZpetNaRub + audioDelay) * 1000), Easing.Linear);
            }
            WaitingForCoverClicked = false;
            GameWaiting = false;
        }

        /// <summary>
        /// Waits CasMeziTahyPocitace plus whatever is left of the current sound before each
        /// computer card.
        /// </summary>
        public async Task PausePcTurn()
        {
            var audioDelay = Math.Max(0, (currentAudioFinish - DateTime.Now).TotalSeconds);
            await PauseGame(GameSettings.CasMeziTahyPocitace + audioDelay);
        }

        /// <summary>
        /// Does nothing once the game has stopped. Otherwise grdCover is shown for the whole wait
        /// while the bar animates over the given seconds. Example: 1.25 s becomes 1250 ms.
        /// </summary>
        public async Task PauseGame(double seconds)
        {
            if (!gameIsRunning)
            {
                return;
            }
            GameWaiting = true;
            grdCover.IsVisible = true;
            await prbProgress.ProgressTo(prbProgress.Progress == 0 ? 1 : 0, (uint)(seconds * 1000), Easing.Linear);
            grdCover.IsVisible = false;
            GameWaiting = false;
        }

        /// <summary>
        /// Only sets CoverClicked. The loop in PauseNextTurn notices it on its next blink.
        /// </summary>
        private void grdCover_Tapped(object sender, EventArgs e)
        {
            if (!gameIsRunning)
            {
                return;
            }
            if (WaitingForCoverClicked)
            {
                CoverClicked = true;
            }
        }
    }
}
