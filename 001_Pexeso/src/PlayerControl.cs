/*
 * Builds a tappable tile for one player, holding an avatar image and a score label stacked
 * horizontally or vertically inside a highlighted frame. Each frame binds IsOn to the player's
 * IsCurrent and gets its OffColor and OnColor from Settings, so its colours follow whose turn it
 * is, while the label binds to Score. One tap recognizer is shared by the tile and its inner
 * views, and a tap shows an alert with the player's name and score. At the end of construction the
 * control writes itself into player.Control.
 */
using System;
using Xamarin.Forms;

namespace Pexeso
{
    public class PlayerControl: Grid
    {
        /// <summary>
        /// The score frame is AvatarSize plus AvatarMargin on both sides: 32 + 2 * 2 = 36.
        /// </summary>
        public const int AvatarSize = 32;
        public const int AvatarMargin = 2;

        /// <summary>
        /// The tile is AvatarLongSize by AvatarShorSize, with the long side along the layout
        /// direction.
        /// </summary>
        public const int AvatarLongSize = 78;
        public const int AvatarShorSize = 40;

        Label lblScore;
        FrameOnOff frmMain;

        Player player;

        public PlayerControl(Player player, bool horizontalLayout)
        {
            this.player = player;

            RowSpacing = 0;
            ColumnSpacing = 0;
            Margin = new Thickness(0);
            Padding = new Thickness(0);

            // The same recognizer instance goes to the grid, the frames, the image and the label,
            // so a tap on any part of the tile reaches Player_Tapped.
            var tapGesture = new TapGestureRecognizer();
            tapGesture.Tapped += Player_Tapped;
            GestureRecognizers.Add(tapGesture);

            frmMain = new FrameOnOff() {
                BindingContext = player,
                Padding = new Thickness(0),
                HorizontalOptions = LayoutOptions.Start,
                VerticalOptions = LayoutOptions.Start,
                OffColor = Settings.ColorCard,
                OnColor = Settings.ColorHigh,
            };
            frmMain.GestureRecognizers.Add(tapGesture);
            // The outer frame uses the card colour when off and the highlight colour when on.
            frmMain.SetBinding(FrameOnOff.IsOnProperty, "IsCurrent");
            Children.Add(frmMain);

            var stkPlayer = new StackLayout {
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center,
                Padding = new Thickness(0),
                Spacing = 0,
            };
            stkPlayer.GestureRecognizers.Add(tapGesture);
            frmMain.Content = stkPlayer;

            // Horizontal layout gives a 78x40 tile with a 74x36 stack inside (each side shortened
            // by 2 * AvatarMargin); vertical layout swaps these to 40x78 and 36x74.
            if(horizontalLayout)
            {
                frmMain.WidthRequest = AvatarLongSize;
                frmMain.HeightRequest = AvatarShorSize;

                stkPlayer.Orientation = StackOrientation.Horizontal;
                stkPlayer.WidthRequest = AvatarLongSize - AvatarMargin * 2;
                stkPlayer.HeightRequest = AvatarShorSize - AvatarMargin * 2;

                WidthRequest = AvatarLongSize;
                HeightRequest = AvatarShorSize;
            }
            else
            {
                frmMain.WidthRequest = AvatarShorSize;
                frmMain.HeightRequest = AvatarLongSize;

                stkPlayer.Orientation = StackOrientation.Vertical;
                stkPlayer.WidthRequest = AvatarShorSize - AvatarMargin * 2;
                stkPlayer.HeightRequest = AvatarLongSize - AvatarMargin * 2;

                WidthRequest = AvatarShorSize;
                HeightRequest = AvatarLongSize;
            }

            var avatarConverter = new FileNameToImageSourceConverter();

            var icoAvatar = new Image {
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center,
                WidthRequest = AvatarSize,
                HeightRequest = AvatarSize,
                Aspect = Aspect.AspectFit,
                Margin = new Thickness(AvatarMargin),
            };
            icoAvatar.GestureRecognizers.Add(tapGesture);
            // The image has no BindingContext of its own and inherits the player from frmAvatar.
            // The Settings.Avatar file name goes through the converter to become an image source.
            icoAvatar.SetBinding(Image.SourceProperty, "Settings.Avatar", converter: avatarConverter);

            var frmAvatar = new FrameOnOff {
                HorizontalOptions = horizontalLayout ? LayoutOptions.Start : LayoutOptions.Center,
                VerticalOptions = horizontalLayout ? LayoutOptions.Center : LayoutOptions.Start,
                Margin = new Thickness(0, 0, horizontalLayout ? 2 : 0, horizontalLayout ? 0 : 2),
                Padding = new Thickness(0),
                Content = icoAvatar,
                OffColor = Settings.ColorPage,
                OnColor = Settings.ColorMenu,
                BindingContext = player,
            };
            frmAvatar.SetBinding(FrameOnOff.IsOnProperty, "IsCurrent");
            stkPlayer.Children.Add(frmAvatar);

            lblScore = new Label {
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center,
                Margin = new Thickness(AvatarMargin),
                FontSize = 16,
                FontAttributes = FontAttributes.Bold,
                BindingContext = player,
            };
            lblScore.GestureRecognizers.Add(tapGesture);
            lblScore.SetBinding(Label.TextProperty, "Score");

            // No BindingContext is set here, so the IsCurrent binding resolves against the player
            // inherited from the outer frame.
            var frmScore = new FrameOnOff {
                HorizontalOptions = horizontalLayout ? LayoutOptions.End : LayoutOptions.Center,
                VerticalOptions = horizontalLayout ? LayoutOptions.Center : LayoutOptions.End,
                Margin = new Thickness(0),
                Padding = new Thickness(0),
                Content = lblScore,
                BackgroundColor = Settings.Current.BarvaPozadi,
                WidthRequest = AvatarSize + AvatarMargin * 2,
                HeightRequest = AvatarSize + AvatarMargin * 2,
                OffColor = frmAvatar.OffColor,
                OnColor = frmAvatar.OnColor,
            };
            frmScore.GestureRecognizers.Add(tapGesture);
            frmScore.SetBinding(FrameOnOff.IsOnProperty, "IsCurrent");
            if (horizontalLayout)
                SetColumn(frmScore, 1);
            else
                SetRow(frmScore, 1);
            stkPlayer.Children.Add(frmScore);

            // Set only after every child and binding exists, so the player gets a fully built
            // control.
            player.Control = this;
        }

        private void Player_Tapped(object sender, EventArgs e)
        {
            var title = player.Settings.Name;
            // For computer players, the title adds Memory scaled by 100; for example, Memory 0.75
            // shows as 75.
            if (player.Settings.IsComputer) title = string.Format(AppResources.GameStartDialog_ComputerName, player.Settings.Name, player.Settings.Memory * 100);

            // If no parent page is found, the conditional call shows nothing.
            Utils.GetParentPage(this)?.DisplayAlert(title, string.Format(AppResources.PlayerControl_Info, player.Score), AppResources.Msg_Btn_Ok);
        }
    }
}
