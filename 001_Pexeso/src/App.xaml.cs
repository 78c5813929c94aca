using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamarin.Essentials;
using System.Runtime.ExceptionServices;

namespace Pexeso
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class App : Xamarin.Forms.Application
    {
        /// <summary>
        /// Konstruktor aplikace
        /// </summary>
        public App()
        {
            InitializeComponent();

            VersionTracking.Track();

            MainPage = new NavigationPage(new MainPage())
            {
                BarBackgroundColor = Settings.ColorHigh,
                BarTextColor = Color.White
            };
        }

        /// <summary>
        /// Konstruktor aplikace z domeny OMS
        /// </summary>
        /// <param name="omsFileName">Nazev otevirane sady xml karet</param>
        /// <param name="omsOpen">Delegate pro otevreni sady xml karet dle nazvu souboru</param>
        public App(string omsFileName, OpenImportedFileDelegate omsOpen)
        {
            InitializeComponent();

            VersionTracking.Track();

            var mainPage = new MainPage();
            mainPage.OmsImportedFileName = omsFileName;
            mainPage.OpenImportedFile = omsOpen;

            MainPage = new NavigationPage(mainPage)
            {
                BarBackgroundColor = Settings.ColorHigh,
                BarTextColor = Color.White
            };
        }

        public void DownloadNewSetRequest(string url)
        {
            if (!string.IsNullOrEmpty(url))
            {
                if (url.ToLower().StartsWith("own-memory://"))
                {
                }
            }
        }

        public App(string url)
        {
            InitializeComponent();

            VersionTracking.Track();

            MainPage = new NavigationPage(new MainPage())
            {
                BarBackgroundColor = Settings.ColorHigh,
                BarTextColor = Color.White
            };
        }

        protected override void OnStart()
        {
        }

        protected override void OnSleep()
        {
        }

        protected override void OnResume()
        {
        }
    }

    #region LanguageFunctions
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "15.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class AppResources
    {

        private static global::System.Resources.ResourceManager resourceMan;

        private static global::System.Globalization.CultureInfo resourceCulture;

        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal AppResources()
        {
        }

        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager
        {
            get
            {
                if ((resourceMan == null))
                {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("Pexeso.AppResources", typeof(AppResources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }

        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture
        {
            get
            {
                return resourceCulture;
            }
            set
            {
                resourceCulture = value;
            }
        }

        internal static string ApplicationTitle
        {
            get
            {
                return ResourceManager.GetString("ApplicationTitle", resourceCulture);
            }
        }

        internal static string CardInfo_Background
        {
            get
            {
                return ResourceManager.GetString("CardInfo_Background", resourceCulture);
            }
        }

        internal static string CardInfo_Info
        {
            get
            {
                return ResourceManager.GetString("CardInfo_Info", resourceCulture);
            }
        }

        internal static string CardInfo_Label
        {
            get
            {
                return ResourceManager.GetString("CardInfo_Label", resourceCulture);
            }
        }

        internal static string CardInfo_Speech
        {
            get
            {
                return ResourceManager.GetString("CardInfo_Speech", resourceCulture);
            }
        }

        internal static string CardInfo_Text
        {
            get
            {
                return ResourceManager.GetString("CardInfo_Text", resourceCulture);
            }
        }

        internal static string CardInfo_TextColor
        {
            get
            {
                return ResourceManager.GetString("CardInfo_TextColor", resourceCulture);
            }
        }

        internal static string Exception_AudioLoad
        {
            get
            {
                return ResourceManager.GetString("Exception_AudioLoad", resourceCulture);
            }
        }

        internal static string Exception_CardsCountEven
        {
            get
            {
                return ResourceManager.GetString("Exception_CardsCountEven", resourceCulture);
            }
        }

        internal static string Exception_FolderCreate
        {
            get
            {
                return ResourceManager.GetString("Exception_FolderCreate", resourceCulture);
            }
        }

        internal static string Exception_ImagesLoading
        {
            get
            {
                return ResourceManager.GetString("Exception_ImagesLoading", resourceCulture);
            }
        }

        internal static string Exception_InvalidFileFormat
        {
            get
            {
                return ResourceManager.GetString("Exception_InvalidFileFormat", resourceCulture);
            }
        }

        internal static string Exception_InvalidFileVersion
        {
            get
            {
                return ResourceManager.GetString("Exception_InvalidFileVersion", resourceCulture);
            }
        }

        internal static string Exception_LowCardsCount
        {
            get
            {
                return ResourceManager.GetString("Exception_LowCardsCount", resourceCulture);
            }
        }

        internal static string Exception_ParentWidthNotSet
        {
            get
            {
                return ResourceManager.GetString("Exception_ParentWidthNotSet", resourceCulture);
            }
        }

        internal static string Exception_SetNotChoosen
        {
            get
            {
                return ResourceManager.GetString("Exception_SetNotChoosen", resourceCulture);
            }
        }

        internal static string Exception_XmlLoad
        {
            get
            {
                return ResourceManager.GetString("Exception_XmlLoad", resourceCulture);
            }
        }

        internal static string FileDialogFilterName
        {
            get
            {
                return ResourceManager.GetString("FileDialogFilterName", resourceCulture);
            }
        }

        internal static string GalleryControl_btnDeleteCard
        {
            get
            {
                return ResourceManager.GetString("GalleryControl_btnDeleteCard", resourceCulture);
            }
        }

        internal static string GalleryControl_btnNew
        {
            get
            {
                return ResourceManager.GetString("GalleryControl_btnNew", resourceCulture);
            }
        }

        internal static string GalleryControl_btnRename
        {
            get
            {
                return ResourceManager.GetString("GalleryControl_btnRename", resourceCulture);
            }
        }

        internal static string GalleryControl_btnSetBack
        {
            get
            {
                return ResourceManager.GetString("GalleryControl_btnSetBack", resourceCulture);
            }
        }

        internal static string GameOverDialog_RestartGame
        {
            get
            {
                return ResourceManager.GetString("GameOverDialog_RestartGame", resourceCulture);
            }
        }

        internal static string GameOverDialog_RestartGameAuto
        {
            get
            {
                return ResourceManager.GetString("GameOverDialog_RestartGameAuto", resourceCulture);
            }
        }

        internal static string Gamepage_lblClickToContinue
        {
            get
            {
                return ResourceManager.GetString("Gamepage_lblClickToContinue", resourceCulture);
            }
        }

        internal static string GamePage_Title
        {
            get
            {
                return ResourceManager.GetString("GamePage_Title", resourceCulture);
            }
        }

        internal static string GameStartDialog_CardsCount
        {
            get
            {
                return ResourceManager.GetString("GameStartDialog_CardsCount", resourceCulture);
            }
        }

        internal static string GameStartDialog_ComputerName
        {
            get
            {
                return ResourceManager.GetString("GameStartDialog_ComputerName", resourceCulture);
            }
        }

        internal static string GameStartDialog_EditPlayers
        {
            get
            {
                return ResourceManager.GetString("GameStartDialog_EditPlayers", resourceCulture);
            }
        }

        internal static string GameStartDialog_Play
        {
            get
            {
                return ResourceManager.GetString("GameStartDialog_Play", resourceCulture);
            }
        }

        internal static string GameStartDialog_PlayersTitle
        {
            get
            {
                return ResourceManager.GetString("GameStartDialog_PlayersTitle", resourceCulture);
            }
        }

        internal static string MainPage_AddSet_Cancel
        {
            get
            {
                return ResourceManager.GetString("MainPage_AddSet_Cancel", resourceCulture);
            }
        }

        internal static string MainPage_AddSet_CreateNew
        {
            get
            {
                return ResourceManager.GetString("MainPage_AddSet_CreateNew", resourceCulture);
            }
        }

        internal static string MainPage_AddSet_ImportFromFile
        {
            get
            {
                return ResourceManager.GetString("MainPage_AddSet_ImportFromFile", resourceCulture);
            }
        }

        internal static string MainPage_AddSet_Title
        {
            get
            {
                return ResourceManager.GetString("MainPage_AddSet_Title", resourceCulture);
            }
        }

        internal static string MainPage_btnAbout
        {
            get
            {
                return ResourceManager.GetString("MainPage_btnAbout", resourceCulture);
            }
        }

        internal static string MainPage_btnNewGame
        {
            get
            {
                return ResourceManager.GetString("MainPage_btnNewGame", resourceCulture);
            }
        }

        internal static string MainPage_btnSettings
        {
            get
            {
                return ResourceManager.GetString("MainPage_btnSettings", resourceCulture);
            }
        }

        internal static string MainPage_lblTitle
        {
            get
            {
                return ResourceManager.GetString("MainPage_lblTitle", resourceCulture);
            }
        }

        internal static string MainPage_Title
        {
            get
            {
                return ResourceManager.GetString("MainPage_Title", resourceCulture);
            }
        }

        internal static string Msg_About_Messgae
        {
            get
            {
                return ResourceManager.GetString("Msg_About_Messgae", resourceCulture);
            }
        }

        internal static string Msg_About_Title
        {
            get
            {
                return ResourceManager.GetString("Msg_About_Title", resourceCulture);
            }
        }

        internal static string Msg_AddImage_FileExists
        {
            get
            {
                return ResourceManager.GetString("Msg_AddImage_FileExists", resourceCulture);
            }
        }

        internal static string Msg_AddImage_Title
        {
            get
            {
                return ResourceManager.GetString("Msg_AddImage_Title", resourceCulture);
            }
        }

        internal static string Msg_Btn_Cancel
        {
            get
            {
                return ResourceManager.GetString("Msg_Btn_Cancel", resourceCulture);
            }
        }

        internal static string Msg_Btn_Close
        {
            get
            {
                return ResourceManager.GetString("Msg_Btn_Close", resourceCulture);
            }
        }

        internal static string Msg_Btn_No
        {
            get
            {
                return ResourceManager.GetString("Msg_Btn_No", resourceCulture);
            }
        }

        internal static string Msg_Btn_Ok
        {
            get
            {
                return ResourceManager.GetString("Msg_Btn_Ok", resourceCulture);
            }
        }

        internal static string Msg_Btn_Yes
        {
            get
            {
                return ResourceManager.GetString("Msg_Btn_Yes", resourceCulture);
            }
        }

        internal static string Msg_DeleteImage_Message_Error
        {
            get
            {
                return ResourceManager.GetString("Msg_DeleteImage_Message_Error", resourceCulture);
            }
        }

        internal static string Msg_DeleteImage_Message_Internal
        {
            get
            {
                return ResourceManager.GetString("Msg_DeleteImage_Message_Internal", resourceCulture);
            }
        }

        internal static string Msg_DeleteImage_Message_Question
        {
            get
            {
                return ResourceManager.GetString("Msg_DeleteImage_Message_Question", resourceCulture);
            }
        }

        internal static string Msg_DeleteImage_Title
        {
            get
            {
                return ResourceManager.GetString("Msg_DeleteImage_Title", resourceCulture);
            }
        }

        internal static string Msg_DeleteItem_Message_Error
        {
            get
            {
                return ResourceManager.GetString("Msg_DeleteItem_Message_Error", resourceCulture);
            }
        }

        internal static string Msg_DeleteItem_Message_Internal
        {
            get
            {
                return ResourceManager.GetString("Msg_DeleteItem_Message_Internal", resourceCulture);
            }
        }

        internal static string Msg_DeleteItem_Message_Question
        {
            get
            {
                return ResourceManager.GetString("Msg_DeleteItem_Message_Question", resourceCulture);
            }
        }

        internal static string Msg_DeleteItem_Title
        {
            get
            {
                return ResourceManager.GetString("Msg_DeleteItem_Title", resourceCulture);
            }
        }

        internal static string Msg_DeleteSet_Error
        {
            get
            {
                return ResourceManager.GetString("Msg_DeleteSet_Error", resourceCulture);
            }
        }

        internal static string Msg_DeleteSet_Question
        {
            get
            {
                return ResourceManager.GetString("Msg_DeleteSet_Question", resourceCulture);
            }
        }

        internal static string Msg_DeleteSet_Title
        {
            get
            {
                return ResourceManager.GetString("Msg_DeleteSet_Title", resourceCulture);
            }
        }

        internal static string Msg_EditSet_InternalNo
        {
            get
            {
                return ResourceManager.GetString("Msg_EditSet_InternalNo", resourceCulture);
            }
        }

        internal static string Msg_EditSet_Title
        {
            get
            {
                return ResourceManager.GetString("Msg_EditSet_Title", resourceCulture);
            }
        }

        internal static string Msg_Error_Title
        {
            get
            {
                return ResourceManager.GetString("Msg_Error_Title", resourceCulture);
            }
        }

        internal static string Msg_Export_Error
        {
            get
            {
                return ResourceManager.GetString("Msg_Export_Error", resourceCulture);
            }
        }

        internal static string Msg_Export_Success
        {
            get
            {
                return ResourceManager.GetString("Msg_Export_Success", resourceCulture);
            }
        }

        internal static string Msg_Export_Title
        {
            get
            {
                return ResourceManager.GetString("Msg_Export_Title", resourceCulture);
            }
        }

        internal static string Msg_FewCards_Message
        {
            get
            {
                return ResourceManager.GetString("Msg_FewCards_Message", resourceCulture);
            }
        }

        internal static string Msg_FewCards_Title
        {
            get
            {
                return ResourceManager.GetString("Msg_FewCards_Title", resourceCulture);
            }
        }

        internal static string Msg_FormDialog_Save
        {
            get
            {
                return ResourceManager.GetString("Msg_FormDialog_Save", resourceCulture);
            }
        }

        internal static string Msg_GameExit_Message
        {
            get
            {
                return ResourceManager.GetString("Msg_GameExit_Message", resourceCulture);
            }
        }

        internal static string Msg_GameExit_Title
        {
            get
            {
                return ResourceManager.GetString("Msg_GameExit_Title", resourceCulture);
            }
        }

        internal static string Msg_GameOver_Message
        {
            get
            {
                return ResourceManager.GetString("Msg_GameOver_Message", resourceCulture);
            }
        }

        internal static string Msg_GameOver_Message_Pairs
        {
            get
            {
                return ResourceManager.GetString("Msg_GameOver_Message_Pairs", resourceCulture);
            }
        }

        internal static string Msg_GameOver_Message_Rounds
        {
            get
            {
                return ResourceManager.GetString("Msg_GameOver_Message_Rounds", resourceCulture);
            }
        }

        internal static string Msg_GameOver_Table_Order
        {
            get
            {
                return ResourceManager.GetString("Msg_GameOver_Table_Order", resourceCulture);
            }
        }

        internal static string Msg_GameOver_Table_Player
        {
            get
            {
                return ResourceManager.GetString("Msg_GameOver_Table_Player", resourceCulture);
            }
        }

        internal static string Msg_GameOver_Table_Score
        {
            get
            {
                return ResourceManager.GetString("Msg_GameOver_Table_Score", resourceCulture);
            }
        }

        internal static string Msg_GameOver_Title
        {
            get
            {
                return ResourceManager.GetString("Msg_GameOver_Title", resourceCulture);
            }
        }

        internal static string Msg_ImportSet_EnterName
        {
            get
            {
                return ResourceManager.GetString("Msg_ImportSet_EnterName", resourceCulture);
            }
        }

        internal static string Msg_ImportSet_EnterName_Exists
        {
            get
            {
                return ResourceManager.GetString("Msg_ImportSet_EnterName_Exists", resourceCulture);
            }
        }

        internal static string Msg_ImportSet_Error
        {
            get
            {
                return ResourceManager.GetString("Msg_ImportSet_Error", resourceCulture);
            }
        }

        internal static string Msg_ImportSet_Success
        {
            get
            {
                return ResourceManager.GetString("Msg_ImportSet_Success", resourceCulture);
            }
        }

        internal static string Msg_ImportSet_Title
        {
            get
            {
                return ResourceManager.GetString("Msg_ImportSet_Title", resourceCulture);
            }
        }

        internal static string Msg_NewSet_Message
        {
            get
            {
                return ResourceManager.GetString("Msg_NewSet_Message", resourceCulture);
            }
        }

        internal static string Msg_NewSet_Message_Exists
        {
            get
            {
                return ResourceManager.GetString("Msg_NewSet_Message_Exists", resourceCulture);
            }
        }

        internal static string Msg_NewSet_Title
        {
            get
            {
                return ResourceManager.GetString("Msg_NewSet_Title", resourceCulture);
            }
        }

        internal static string Msg_PlayGame_FewCards
        {
            get
            {
                return ResourceManager.GetString("Msg_PlayGame_FewCards", resourceCulture);
            }
        }

        internal static string Msg_PlayGame_Title
        {
            get
            {
                return ResourceManager.GetString("Msg_PlayGame_Title", resourceCulture);
            }
        }

        internal static string Msg_RemovePlayer_Message
        {
            get
            {
                return ResourceManager.GetString("Msg_RemovePlayer_Message", resourceCulture);
            }
        }

        internal static string Msg_RemovePlayer_Title
        {
            get
            {
                return ResourceManager.GetString("Msg_RemovePlayer_Title", resourceCulture);
            }
        }

        internal static string Msg_RenameImage_Message
        {
            get
            {
                return ResourceManager.GetString("Msg_RenameImage_Message", resourceCulture);
            }
        }

        internal static string Msg_RenameImage_Message_Error
        {
            get
            {
                return ResourceManager.GetString("Msg_RenameImage_Message_Error", resourceCulture);
            }
        }

        internal static string Msg_RenameImage_Title
        {
            get
            {
                return ResourceManager.GetString("Msg_RenameImage_Title", resourceCulture);
            }
        }

        internal static string Msg_SelectAvatar_Title
        {
            get
            {
                return ResourceManager.GetString("Msg_SelectAvatar_Title", resourceCulture);
            }
        }

        internal static string Msg_Share_Error
        {
            get
            {
                return ResourceManager.GetString("Msg_Share_Error", resourceCulture);
            }
        }

        internal static string Msg_Share_Title
        {
            get
            {
                return ResourceManager.GetString("Msg_Share_Title", resourceCulture);
            }
        }

        internal static string MsgShareSet_Title
        {
            get
            {
                return ResourceManager.GetString("MsgShareSet_Title", resourceCulture);
            }
        }

        internal static string Player_PlayerSettings_PlayerDefaultName
        {
            get
            {
                return ResourceManager.GetString("Player_PlayerSettings_PlayerDefaultName", resourceCulture);
            }
        }

        internal static string PlayerControl_Info
        {
            get
            {
                return ResourceManager.GetString("PlayerControl_Info", resourceCulture);
            }
        }

        internal static string PlayerSettingsControl_btnRemove
        {
            get
            {
                return ResourceManager.GetString("PlayerSettingsControl_btnRemove", resourceCulture);
            }
        }

        internal static string PlayerSettingsControl_sldMemory
        {
            get
            {
                return ResourceManager.GetString("PlayerSettingsControl_sldMemory", resourceCulture);
            }
        }

        internal static string PlayerSettingsControl_sldMemory_0
        {
            get
            {
                return ResourceManager.GetString("PlayerSettingsControl_sldMemory_0", resourceCulture);
            }
        }

        internal static string PlayerSettingsControl_sldMemory_100
        {
            get
            {
                return ResourceManager.GetString("PlayerSettingsControl_sldMemory_100", resourceCulture);
            }
        }

        internal static string PlayerSettingsControl_swcComputer
        {
            get
            {
                return ResourceManager.GetString("PlayerSettingsControl_swcComputer", resourceCulture);
            }
        }

        internal static string SetDetailDialog_Author
        {
            get
            {
                return ResourceManager.GetString("SetDetailDialog_Author", resourceCulture);
            }
        }

        internal static string SetDetailDialog_Counts
        {
            get
            {
                return ResourceManager.GetString("SetDetailDialog_Counts", resourceCulture);
            }
        }

        internal static string SetDetailDialog_Counts_Cards
        {
            get
            {
                return ResourceManager.GetString("SetDetailDialog_Counts_Cards", resourceCulture);
            }
        }

        internal static string SetDetailDialog_Counts_Files
        {
            get
            {
                return ResourceManager.GetString("SetDetailDialog_Counts_Files", resourceCulture);
            }
        }

        internal static string SetDetailDialog_Counts_Pairs
        {
            get
            {
                return ResourceManager.GetString("SetDetailDialog_Counts_Pairs", resourceCulture);
            }
        }

        internal static string SetDetailDialog_EditSet
        {
            get
            {
                return ResourceManager.GetString("SetDetailDialog_EditSet", resourceCulture);
            }
        }

        internal static string SetDetailDialog_License
        {
            get
            {
                return ResourceManager.GetString("SetDetailDialog_License", resourceCulture);
            }
        }

        internal static string SetDetailPage_Additem_AddNewXmlCard_FileExists
        {
            get
            {
                return ResourceManager.GetString("SetDetailPage_Additem_AddNewXmlCard_FileExists", resourceCulture);
            }
        }

        internal static string SetDetailPage_Additem_AddNewXmlCard_Header
        {
            get
            {
                return ResourceManager.GetString("SetDetailPage_Additem_AddNewXmlCard_Header", resourceCulture);
            }
        }

        internal static string SetDetailPage_Additem_AddNewXmlCard_Title
        {
            get
            {
                return ResourceManager.GetString("SetDetailPage_Additem_AddNewXmlCard_Title", resourceCulture);
            }
        }

        internal static string SetDetailPage_Additem_Cancel
        {
            get
            {
                return ResourceManager.GetString("SetDetailPage_Additem_Cancel", resourceCulture);
            }
        }

        internal static string SetDetailPage_Additem_File
        {
            get
            {
                return ResourceManager.GetString("SetDetailPage_Additem_File", resourceCulture);
            }
        }

        internal static string SetDetailPage_Additem_Image
        {
            get
            {
                return ResourceManager.GetString("SetDetailPage_Additem_Image", resourceCulture);
            }
        }

        internal static string SetDetailPage_Additem_Title
        {
            get
            {
                return ResourceManager.GetString("SetDetailPage_Additem_Title", resourceCulture);
            }
        }

        internal static string SetDetailPage_Additem_XmlCard
        {
            get
            {
                return ResourceManager.GetString("SetDetailPage_Additem_XmlCard", resourceCulture);
            }
        }

        internal static string SetDetailPage_Additem_XmlInfo
        {
            get
            {
                return ResourceManager.GetString("SetDetailPage_Additem_XmlInfo", resourceCulture);
            }
        }

        internal static string SetDetailPage_btnAddItem
        {
            get
            {
                return ResourceManager.GetString("SetDetailPage_btnAddItem", resourceCulture);
            }
        }

        internal static string SetDetailPage_btnAudioPlay
        {
            get
            {
                return ResourceManager.GetString("SetDetailPage_btnAudioPlay", resourceCulture);
            }
        }

        internal static string SetDetailPage_btnClose
        {
            get
            {
                return ResourceManager.GetString("SetDetailPage_btnClose", resourceCulture);
            }
        }

        internal static string SetDetailPage_btnDeleteFile
        {
            get
            {
                return ResourceManager.GetString("SetDetailPage_btnDeleteFile", resourceCulture);
            }
        }

        internal static string SetDetailPage_btnDeleteSet
        {
            get
            {
                return ResourceManager.GetString("SetDetailPage_btnDeleteSet", resourceCulture);
            }
        }

        internal static string SetDetailPage_btnExportSet
        {
            get
            {
                return ResourceManager.GetString("SetDetailPage_btnExportSet", resourceCulture);
            }
        }

        internal static string SetDetailPage_btnRenameFile
        {
            get
            {
                return ResourceManager.GetString("SetDetailPage_btnRenameFile", resourceCulture);
            }
        }

        internal static string SetDetailPage_btnShowImage
        {
            get
            {
                return ResourceManager.GetString("SetDetailPage_btnShowImage", resourceCulture);
            }
        }

        internal static string SetDetailPage_btnXmlEdit
        {
            get
            {
                return ResourceManager.GetString("SetDetailPage_btnXmlEdit", resourceCulture);
            }
        }

        internal static string SetDetailPage_Title
        {
            get
            {
                return ResourceManager.GetString("SetDetailPage_Title", resourceCulture);
            }
        }

        internal static string SetInfo_Author
        {
            get
            {
                return ResourceManager.GetString("SetInfo_Author", resourceCulture);
            }
        }

        internal static string SetInfo_Description
        {
            get
            {
                return ResourceManager.GetString("SetInfo_Description", resourceCulture);
            }
        }

        internal static string SetInfo_License
        {
            get
            {
                return ResourceManager.GetString("SetInfo_License", resourceCulture);
            }
        }

        internal static string SetInfo_Name
        {
            get
            {
                return ResourceManager.GetString("SetInfo_Name", resourceCulture);
            }
        }

        internal static string SetInfo_Settings
        {
            get
            {
                return ResourceManager.GetString("SetInfo_Settings", resourceCulture);
            }
        }

        internal static string SetInfo_Url
        {
            get
            {
                return ResourceManager.GetString("SetInfo_Url", resourceCulture);
            }
        }

        internal static string SetSettings_Background
        {
            get
            {
                return ResourceManager.GetString("SetSettings_Background", resourceCulture);
            }
        }

        internal static string SetSettings_Border
        {
            get
            {
                return ResourceManager.GetString("SetSettings_Border", resourceCulture);
            }
        }

        internal static string SetSettings_BorderColor
        {
            get
            {
                return ResourceManager.GetString("SetSettings_BorderColor", resourceCulture);
            }
        }

        internal static string SetSettings_Fill
        {
            get
            {
                return ResourceManager.GetString("SetSettings_Fill", resourceCulture);
            }
        }

        internal static string SetSettings_Margin
        {
            get
            {
                return ResourceManager.GetString("SetSettings_Margin", resourceCulture);
            }
        }

        internal static string SetsList_PairsOfCardsCount
        {
            get
            {
                return ResourceManager.GetString("SetsList_PairsOfCardsCount", resourceCulture);
            }
        }

        internal static string SetsListItem_CountsDetail
        {
            get
            {
                return ResourceManager.GetString("SetsListItem_CountsDetail", resourceCulture);
            }
        }

        internal static string SettingsControl_pkrLicSada
        {
            get
            {
                return ResourceManager.GetString("SettingsControl_pkrLicSada", resourceCulture);
            }
        }

        internal static string SettingsControl_pkrPocetKaret
        {
            get
            {
                return ResourceManager.GetString("SettingsControl_pkrPocetKaret", resourceCulture);
            }
        }

        internal static string SettingsControl_secKarty
        {
            get
            {
                return ResourceManager.GetString("SettingsControl_secKarty", resourceCulture);
            }
        }

        internal static string SettingsControl_secNalezeniParu
        {
            get
            {
                return ResourceManager.GetString("SettingsControl_secNalezeniParu", resourceCulture);
            }
        }

        internal static string SettingsControl_SecondsUnits
        {
            get
            {
                return ResourceManager.GetString("SettingsControl_SecondsUnits", resourceCulture);
            }
        }

        internal static string SettingsControl_secOstatni
        {
            get
            {
                return ResourceManager.GetString("SettingsControl_secOstatni", resourceCulture);
            }
        }

        internal static string SettingsControl_secOtaceniKaret
        {
            get
            {
                return ResourceManager.GetString("SettingsControl_secOtaceniKaret", resourceCulture);
            }
        }

        internal static string SettingsControl_sldCasAutomatickehoOtoceniZpetNaRub
        {
            get
            {
                return ResourceManager.GetString("SettingsControl_sldCasAutomatickehoOtoceniZpetNaRub", resourceCulture);
            }
        }

        internal static string SettingsControl_sldCasMeziTahyPocitace
        {
            get
            {
                return ResourceManager.GetString("SettingsControl_sldCasMeziTahyPocitace", resourceCulture);
            }
        }

        internal static string SettingsControl_sldCasUkazkyKaretNaZacatku
        {
            get
            {
                return ResourceManager.GetString("SettingsControl_sldCasUkazkyKaretNaZacatku", resourceCulture);
            }
        }

        internal static string SettingsControl_sldViditelnostNalezenychKaret
        {
            get
            {
                return ResourceManager.GetString("SettingsControl_sldViditelnostNalezenychKaret", resourceCulture);
            }
        }

        internal static string SettingsControl_swcAutomatickyZacitNovouHru
        {
            get
            {
                return ResourceManager.GetString("SettingsControl_swcAutomatickyZacitNovouHru", resourceCulture);
            }
        }

        internal static string SettingsControl_swcOtacetKartyZpetPoKliknuti
        {
            get
            {
                return ResourceManager.GetString("SettingsControl_swcOtacetKartyZpetPoKliknuti", resourceCulture);
            }
        }

        internal static string SettingsControl_swcPoNalezeniParuHrajeZnovu
        {
            get
            {
                return ResourceManager.GetString("SettingsControl_swcPoNalezeniParuHrajeZnovu", resourceCulture);
            }
        }

        internal static string SettingsControl_swcPrehravatInterniZvuky
        {
            get
            {
                return ResourceManager.GetString("SettingsControl_swcPrehravatInterniZvuky", resourceCulture);
            }
        }

        internal static string SettingsControl_swcUkazatKartyNaZacatku
        {
            get
            {
                return ResourceManager.GetString("SettingsControl_swcUkazatKartyNaZacatku", resourceCulture);
            }
        }

        internal static string SettingsControl_swcUkazovatMiruPametiPocitace
        {
            get
            {
                return ResourceManager.GetString("SettingsControl_swcUkazovatMiruPametiPocitace", resourceCulture);
            }
        }

        internal static string SettingsPage_btnClose
        {
            get
            {
                return ResourceManager.GetString("SettingsPage_btnClose", resourceCulture);
            }
        }

        internal static string SettingsPage_pagPlayers_btnAddPlayer
        {
            get
            {
                return ResourceManager.GetString("SettingsPage_pagPlayers_btnAddPlayer", resourceCulture);
            }
        }

        internal static string SettingsPage_pagPlayers_Title
        {
            get
            {
                return ResourceManager.GetString("SettingsPage_pagPlayers_Title", resourceCulture);
            }
        }

        internal static string SettingsPage_pagSets_btnAddNewSet
        {
            get
            {
                return ResourceManager.GetString("SettingsPage_pagSets_btnAddNewSet", resourceCulture);
            }
        }

        internal static string SettingsPage_pagSets_btnImportSet
        {
            get
            {
                return ResourceManager.GetString("SettingsPage_pagSets_btnImportSet", resourceCulture);
            }
        }

        internal static string SettingsPage_pagSets_Title
        {
            get
            {
                return ResourceManager.GetString("SettingsPage_pagSets_Title", resourceCulture);
            }
        }

        internal static string SettingsPage_pagSettings_DefaultNewSetName
        {
            get
            {
                return ResourceManager.GetString("SettingsPage_pagSettings_DefaultNewSetName", resourceCulture);
            }
        }

        internal static string SettingsPage_pagSettings_Title
        {
            get
            {
                return ResourceManager.GetString("SettingsPage_pagSettings_Title", resourceCulture);
            }
        }

        internal static string SettingsPage_Title
        {
            get
            {
                return ResourceManager.GetString("SettingsPage_Title", resourceCulture);
            }
        }
    }
    #endregion
}
