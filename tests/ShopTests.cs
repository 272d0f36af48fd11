/*
 * Tests that drive shop, store, ads, push, invites, profile and win screen through a Host, which
 * runs scripted steps such as "click", "load" and "wait" and signs in from a profile string. Each
 * test creates its own Host and disposes it at the end. Assertions read the Host's Globals, label
 * texts and positions through the static Play helpers, and PlayerPrefs. Many tests end with "load
 * Principal" and "click Btn_Refresh" and then check Globals again, so the values must survive a
 * reload and not only sit in memory.
 */
using System;
using System.Linq;
using Soomla.Store;
using UnityEngine;
using Xunit;
using static Play;

// Shop, store, ads, push, invites, profile and win screen, through the host.
public class ShopTests
{
    /// <summary>
    /// Two friends in the profile raise 20 coins to 22. A second invite and a refresh both leave
    /// 22, so the payout is saved once and not repeated on the same day.
    /// </summary>
    [Fact]
    public void InvitesPayACoinAFriendOnceADay()
    {
        using (Host host = new Host())
        {
            host.SignIn("A1 Ana F2:Eva F3:Leo");
            host.Run("click Btn_Invitar");
            Assert.Equal("X  22", Text("Lbl_Coins"));
            Assert.NotEqual("", PlayerPrefs.GetString("lastInvite"));
            host.Run("click Btn_Invitar");
            Assert.Equal(22, host.Globals.myMoney);
            host.Run("click Btn_Refresh");
            Assert.Equal(22, host.Globals.myMoney);
        }
    }

    /// <summary>
    /// With no friends the invite leaves 20. Twelve friends would pay 12, but the total reaches
    /// only 30, so the payout stops at ten.
    /// </summary>
    [Fact]
    public void InvitesPayTenCoinsAtMostAndNothingWhenCancelled()
    {
        using (Host host = new Host())
        {
            host.SignIn("A1 Ana");
            host.Run("click Btn_Invitar");
            Assert.Equal(20, host.Globals.myMoney);
            host.SignIn("A1 Ana " + string.Join(" ", Enumerable.Range(1, 12).Select(i => "F" + i + ":Amigo")));
            // Moves the saved invite time by 25 hours, so the once-a-day rule does not block the
            // second payout.
            PlayerPrefs.SetString("lastInvite", Now(TimeSpan.FromHours(25)));
            host.Run("click Btn_Invitar");
            Assert.Equal(30, host.Globals.myMoney);
        }
    }

    /// <summary>
    /// The wait gives registration time to fill OneSignalId before a game is created. The refresh
    /// then shows that the first game's first player carries the same id.
    /// </summary>
    [Fact]
    public void PushRegistrationReachesTheServer()
    {
        using (Host host = new Host())
        {
            host.SignIn("A1 Ana");
            host.Run("wait 0.6", "click Btn_Nueva", "load Principal", "click Btn_Refresh");
            Assert.True(host.Globals.OneSignalId.Length > 5);
            Assert.Equal(host.Globals.OneSignalId, host.Globals.juegos[0].getP1().getOneSignalId());
        }
    }

    /// <summary>
    /// Beto wins first, so he takes the second leaderboard row. Ana's category-3 game has one right
    /// and one wrong answer ("1 de 2"). Her two wins come through the default category ("Historia:
    /// 2 de 2"). The wrong answer does not count as a lost game (0 lost).
    /// </summary>
    [Fact]
    public void ProfileShowsStatsAndLeaderboard()
    {
        using (Host host = new Host())
        {
            host.SignIn("B1 Beto");
            WinAGame(host);
            host.SignIn("A1 Ana");
            host.NewQuestion(3);
            host.Answer(true);
            host.Run("click btn_continue", "click Btn_Cat3", "wait 1");
            host.Answer(false);
            WinAGame(host);
            WinAGame(host);
            host.Run("load Principal", "click Btn_Perfil");
            Assert.Equal("Perfil", Application.loadedLevelName);
            Assert.Equal("2", Text("Lbl_Ganados"));
            Assert.Equal("0", Text("Lbl_Perdidos"));
            Assert.Equal("Ciencia: 1 de 2", Text("Lbl_Cat3"));
            Assert.Equal("Historia: 2 de 2", Text("Lbl_Cat1"));
            Assert.Equal(new[] { "1", "Ana", "2" }, new[] { "Lbl_Rank", "Lbl_Nombre", "Lbl_JG" }.Select(l => Row("GridRecord", 0, l)));
            Assert.Equal("Beto", Row("GridRecord", 1, "Lbl_Nombre"));
        }
    }

    // A right answer, then the winning trophy, as the trophy scene (not in this code) would give.
    static void WinAGame(Host host)
    {
        // Sets gameToWin and records the trophy directly. The short wait lets the request finish
        // before the next step.
        host.Run("load Principal");
        host.NewQuestion();
        host.Answer(true);
        host.Globals.gameToWin = host.Current().getId();
        Rest.addGameTrophy(host.Current().getId(), host.Globals.playerID, 1, 0, true);
        host.Run("wait 0.1");
    }

    /// <summary>
    /// The popup counts as open at x 0 and closed at x 1100. Declining changes nothing. Confirming
    /// item 2 turns 5 lives and 20 coins into 6 and 15.
    /// </summary>
    [Fact]
    public void ShopSellsLivesAfterConfirmation()
    {
        using (Host host = new Host())
        {
            host.SignIn("A1 Ana");
            host.Run("load Shop", "click Btn_Item2");
            Assert.Equal(0, Place("PopUp").x);
            Assert.Equal("item3", GameObject.Find("Img_item").GetComponent<UnityEngine.UI.Image>().sprite.name);
            host.Run("click Btn_No");
            Assert.Equal(1100, Place("PopUp").x);
            Assert.Equal(5, host.Globals.life);
            host.Run("click Btn_Item2", "click Btn_Si");
            Assert.Equal("X 6", Text("Header", "Txt_Life"));
            Assert.Equal("X      15", Text("Header", "Txt_Coins"));
            host.Run("load Principal", "click Btn_Refresh");
            Assert.Equal(6, host.Globals.life);
            Assert.Equal(15, host.Globals.myMoney);
        }
    }

    /// <summary>
    /// With 19 coins the popup asks for 1 more, so item 3 costs 20. Item 3 is refused at 97 lives,
    /// yet item 2 still adds one life for 5 coins (98 lives, 14 coins).
    /// </summary>
    [Fact]
    public void ShopRefusesLivesPastNinetyNineOrWithoutTheCoins()
    {
        using (Host host = new Host())
        {
            host.Globals.myMoney = 19;
            host.Run("load Shop", "click Btn_Item3");
            Assert.Equal(0, Place("PopUp2").x);
            Assert.Equal("No tienes las monedas necesarias. Necesitas 1 monedas mas.", Text("PopUp2", "Lbl_PopHeader"));
            host.Globals.life = 97;
            host.Run("click Btn_No", "click Btn_Item3");
            Assert.Equal("Tienes demasiadas vidas.", Text("PopUp2", "Lbl_PopHeader"));
            host.Run("click Btn_No", "click Btn_Item2", "click Btn_Si");
            Assert.Equal(98, host.Globals.life);
            Assert.Equal(14, host.Globals.myMoney);
        }
    }

    /// <summary>
    /// Without sign-in, item 0 shows the Facebook message. After sign-in, item 0 pays nothing until
    /// the market reports payment. Item 1 then adds 500 coins, and the header and a refresh both
    /// show 520.
    /// </summary>
    [Fact]
    public void StoreCoinsNeedFacebookAndArePaidOnlyWhenTheMarketPays()
    {
        using (Host host = new Host())
        {
            host.Run("load Shop");
            Assert.Equal("3", Text("Lbl_Items"));
            host.Run("click Btn_Item0");
            Assert.Equal("Se requiere iniciar con Facebook para utilizar esta opcion.", Text("PopUp2", "Lbl_PopHeader"));
            host.SignIn("A1 Ana");
            host.Run("load Shop", "click Btn_Item0", "wait 0.2");
            Assert.Equal(20, host.Globals.myMoney);
            Market.AnswerPaid(true);
            host.Run("click Btn_Item1", "wait 0.2");
            Assert.Equal(520, host.Globals.myMoney);
            Assert.Equal("X    520", Text("Header", "Txt_Coins"));
            host.Run("load Principal", "click Btn_Refresh");
            Assert.Equal(520, host.Globals.myMoney);
        }
    }

    /// <summary>
    /// Offline, loading Win gives 6 lives and 30 coins. Signed in with gameToWin set, the life
    /// count is 4 and the first game is over after a refresh.
    /// </summary>
    [Fact]
    public void WinScreenRecordsTheWinOnlineAndGivesALifeOffline()
    {
        using (Host host = new Host())
        {
            host.Run("load Win");
            Assert.Equal(6, host.Globals.life);
            Assert.Equal(30, host.Globals.myMoney);
            host.SignIn("A1 Ana");
            host.Run("click Btn_Nueva");
            host.Globals.gameToWin = host.Current().getId();
            host.Run("load Win");
            Assert.Equal(4, host.Globals.life);
            Assert.Equal(30, host.Globals.myMoney);
            host.Run("load Principal", "click Btn_Refresh");
            Assert.Equal(30, host.Globals.myMoney);
            Assert.True(host.Globals.juegos[0].getIsOver());
        }
    }

    /// <summary>
    /// The banner object stays the same and is only shown while a question is on screen. A wrong
    /// answer swaps in a new interstitial that is already loaded.
    /// </summary>
    [Fact]
    public void BannerOnlyOnTheQuestionScreenAndInterstitialReplacedAfterClosing()
    {
        using (Host host = new Host())
        {
            var banner = host.Globals.bannerView;
            Assert.False(banner.visible);
            host.NewQuestion();
            Assert.True(banner.visible);
            var interstitial = host.Globals.interstitial;
            host.Answer(false);
            Assert.NotSame(interstitial, host.Globals.interstitial);
            Assert.True(host.Globals.interstitial.IsLoaded());
            host.Run("click btn_continue");
            Assert.Same(banner, host.Globals.bannerView);
            Assert.False(banner.visible);
        }
    }

    /// <summary>
    /// typeOfAdvertising starts at -1 and holds 0 after the video button.
    /// </summary>
    [Fact]
    public void RewardedVideoKeepsItsResultCode()
    {
        using (Host host = new Host())
        {
            Assert.Equal(-1, host.Globals.typeOfAdvertising);
            host.Run("click Btn_Video");
            Assert.Equal(0, host.Globals.typeOfAdvertising);
        }
    }
}
