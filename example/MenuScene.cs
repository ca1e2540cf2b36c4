// The scene "Menu_2" (build index 1): the main menu with the store, highscore, dialogs, game
// service, house ad and the social plugin's handler.
//
// Buttons (names for the host's `click NAME`):
//   menu: ButtonPlay, ButtonStore, ButtonHighscore, ButtonMore, ButtonSound, ButtonHouseAd;
//         after Play: ButtonArcade, Button30Seconds, ButtonMovingBasket, ButtonCloseModes
//   store: ButtonTabStore, ButtonTabObjectives, ButtonTabPoints, ButtonCloseStore, ButtonRestore,
//          ButtonAddCoins, ButtonBuy_Ball_0..10, ButtonBuy_Mode_0..3, ButtonBuy_Wallpaper_0..3,
//          ButtonBuy_Theme_0..3, ButtonBuy_Basket_0..1, ButtonRemoveAds, ButtonBuy_Points_1..5,
//          ButtonWatchVideo, ButtonRateUs, ButtonLikeUs
//   highscore: ButtonHighscoreLeaderboard, ButtonHighscoreShare, ButtonHighscoreAddPoints,
//              ButtonHighscoreStore, ButtonHighscoreClose
//   offer wall: ButtonOfferPoints, ButtonOfferLike, ButtonOfferClose; dialog: ButtonDialogOk
//   house ad: ButtonHouseAdPlay, ButtonHouseAdClose
using RalvoTo.Games.HouseAd;
using Telrolin.ArcadeMachine;
using Telrolin.ArcadeMachine.UI;
using Telrolin.Plugins.GameServices;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Video;

namespace Example
{
    public static class MenuScene
    {
        public static void Build()
        {
            GameObject camera = SceneKit.MakeCamera(new Vector3(0, 1, -10));
            AudioSource music = SceneKit.Add<AudioSource>(camera);
            music.clip = SceneKit.Clip("menu_music");
            music.loop = true;
            music.volume = 0.7f;

            SceneKit.Add<AppData>(SceneKit.Make("AppData"));

            SceneKit.MakeAudioController();

            GameServiceController gameService = SceneKit.Add<GameServiceController>(SceneKit.Make("GameServiceController"));
            gameService.GoogleLeaderboardId = GPGSIds.leaderboard_basketball_machine;

            UIController ui = UiBuilder.Build(false);
            MenuController menu = (MenuController)ui.Panels[0];

            BuildHouseAd(ui, menu);

            UnitySocialCallbackHandler social = SceneKit.Add<UnitySocialCallbackHandler>(SceneKit.Make("UnitySocialCallbackHandler"));
            social.StatChallangeCall.AddListener(ui.ButtonStartGame);
            social.StatChallangeOneLevelCall.AddListener(() => ui.ButtonStartGameOneChallange(false));
            social.StatChallangeMovingBasketCall.AddListener(() => ui.ButtonStartGameMovingBasket(false));
        }

        /// <summary>
        /// The house ad's wall (shown when its video starts), the menu's HeyPlay button, and the
        /// music turned off while the offer shows.
        /// </summary>
        static void BuildHouseAd(UIController ui, MenuController menu)
        {
            GameObject g = SceneKit.Make("HouseAdController");
            HouseAdController houseAd = SceneKit.Add<HouseAdController>(g);
            houseAd.Video = SceneKit.Add<VideoPlayer>(g);

            GameObject wall = SceneKit.Ui("HouseAdWall", ui.transform, false);
            houseAd.OfferWall = wall;
            houseAd.VideoView = SceneKit.Add<Image>(SceneKit.Ui("HouseAdVideo", wall.transform));
            houseAd.VideoView.enabled = false;
            houseAd.LabelTitle = SceneKit.MakeText("HouseAdTitle", wall.transform);
            // HouseAdController joins these two to its own handlers in Start.
            houseAd.PlayButton = SceneKit.MakeButton("ButtonHouseAdPlay", wall.transform);
            houseAd.CloseButton = SceneKit.MakeButton("ButtonHouseAdClose", wall.transform);

            houseAd.OnOpen.AddListener(menu.TurnOffMusic);
            houseAd.OnClose.AddListener(menu.TurnOnMusic);
            houseAd.OnConnectionProblem.AddListener(() => ui.ShowDialog("Eh, there is a problem with your internet connection"));

            SceneKit.MakeButton("ButtonHouseAd", menu.MenuButton1.transform, houseAd.ShowFromButton);
        }
    }
}
