/*
 * Checks the question screen and the rest of the main screen through the Host: opening listed
 * games, the friends panel and friend list, the life timer, reloads, offline and online scoring,
 * turns and rounds, item prices and effects, and switching languages. Most tests start a question
 * with NewQuestion and pick right or wrong with Answer, then press btn_continue, which leads to
 * another category pick or back to Game01, Principal or Lose. Coins start at 20 on a fresh game,
 * so the money checks are differences from that amount.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Play;

// The question screen and the rest of the main screen, through the host.
public class MatchTests
{
    [Fact]
    public void AListedGameOrGameInfoOpensItUnlessItIsOver()
    {
        using (Host host = new Host())
        {
            // Two offline games share one section: header, game 0, game 1. Child 2 is therefore
            // the second game, and it opens with juegoActual 1.
            host.Run("click Btn_Nueva", "load Principal", "click Btn_Nueva", "load Principal", "click GridChilo 2");
            Assert.Equal("Game01", Application.loadedLevelName);
            Assert.Equal(1, host.Globals.juegoActual);
            // Btn_Juego opens the first listed game, index 0, but once that game is over the click
            // leaves the player on Principal.
            host.Run("load Principal", "click Btn_Juego");
            Assert.Equal("Game01", Application.loadedLevelName);
            Assert.Equal(0, host.Globals.juegoActual);
            host.Globals.juegos[0].setIsOver(true);
            host.Run("load Principal", "click Btn_Juego");
            Assert.Equal("Principal", Application.loadedLevelName);
        }
    }

    [Fact]
    public void FriendsPanelShowsOnlineWithLivesAndHides()
    {
        using (Host host = new Host())
        {
            // The panel sits off screen at x -1000 and shows at 0; it opens only when the player
            // is signed in and has lives left.
            host.Run("click Btn_Amigos");
            Assert.Equal(-1000, Place("Img_AmigoPrin").x);
            host.SignIn("A1 Ana");
            host.Run("click Btn_Amigos");
            Assert.Equal(0, Place("Img_AmigoPrin").x);
            host.Run("click Btn_Cerrar");
            Assert.Equal(-1000, Place("Img_AmigoPrin").x);
            host.Globals.life = 0;
            host.Run("click Btn_Amigos");
            Assert.Equal(-1000, Place("Img_AmigoPrin").x);
        }
    }

    [Fact]
    public void FriendsWhoPlayAreListedAfterTheCachedVisitsAndStartAGame()
    {
        using (Host host = new Host())
        {
            host.SignIn("A1 Ana");
            // Beto's login lists Ana and Zoe as friends, and only Ana has played, so only she may
            // appear.
            host.SignIn("B1 Beto A1:Ana Z9:Zoe");
            // The friends grid stays empty through these visits and fills on the next load.
            for (int visit = 2; visit <= 5; visit++)
                host.Run("load Principal");
            Assert.Equal(0, GameObject.Find("GridChilo2").transform.childCount);
            host.Run("load Principal");
            Assert.Equal(1, GameObject.Find("GridChilo2").transform.childCount);
            Assert.Equal("Ana", Row("GridChilo2", 0, "Lbl_Nombre"));
            // Picking a listed friend starts a game with the signed-in player as player one and
            // the friend as player two.
            host.Run("click GridChilo2 0");
            Assert.Equal("Game01", Application.loadedLevelName);
            Assert.Equal("Beto", host.Current().getP1().getName());
            Assert.Equal("Ana", host.Current().getP2().getName());
        }
    }

    [Fact]
    public void ALifeAnHourAfterTheLastElseTheWaitTime()
    {
        using (Host host = new Host())
        {
            host.SignIn("A1 Ana");
            host.Run("click Btn_Nueva");
            // lastDate is in milliseconds (see Now). Set 630 s ago, it leaves 60 − 10.5 = 49.5 min
            // until the next life, so the timer reads 00:49:30 or so.
            PlayerPrefs.SetString("lastDate", Now(TimeSpan.FromSeconds(630)));
            host.Run("load Principal");
            Assert.StartsWith("00:49:", Text("Img_NextLife", "Text"));
            // While a life is pending, the button slides the next-life panel in to x 0, and by 3.5
            // s later it has slid back to 1100.
            host.Run("click Btn_Life");
            Assert.Equal(0, Place("Img_NextLife").x);
            host.Run("wait 3.5");
            Assert.Equal(1100, Place("Img_NextLife").x);
            Assert.Equal(4, host.Globals.life);
            // Two hours after lastDate a life is due, so the add-life popup shows and the button
            // claims it, taking lives from 4 to 5.
            PlayerPrefs.SetString("lastDate", Now(TimeSpan.FromHours(2)));
            host.Run("wait 1");
            Assert.Equal("PopUp", Trigger("Img_AddLife"));
            host.Run("click Btn_Life");
            Assert.Equal("X 5", Text("Btn_Life", "Text"));

            // The same due life must also pop up on a fresh load of Principal, and claiming it
            // plays PopDown.
            host.Run("click Btn_Nueva");
            PlayerPrefs.SetString("lastDate", Now(TimeSpan.FromHours(2)));
            host.Run("load Principal");
            Assert.Equal("PopUp", Trigger("Img_AddLife"));
            host.Run("click Btn_Life");
            Assert.Equal("X 5", Text("Btn_Life", "Text"));
            Assert.Equal("PopDown", Trigger("Img_AddLife"));
            // The claimed life must still hold after a read back from the server.
            host.Run("click Btn_Refresh");
            Assert.Equal(5, host.Globals.life);
        }
    }

    [Fact]
    public void RefreshAndAPushReloadTheGamesFromTheServer()
    {
        using (Host host = new Host())
        {
            host.SignIn("A1 Ana");
            // Coins added on the server show only after a reload; a refresh with no games leaves
            // juegos empty.
            Rest.addCoins(host.Globals.playerID, 7);
            host.Run("click Btn_Refresh");
            Assert.Empty(host.Globals.juegos);
            host.Run("click Btn_Nueva", "load Principal", "click Btn_Refresh");
            // 20 + 7 from the server, less nothing for the online game, gives 27; the 3 added next
            // should make it 30 after the push.
            Assert.Equal("X 27", Text("Lbl_Coins"));
            Rest.addCoins(host.Globals.playerID, 3);
            // A push saying "Tu turno" sets needReload, and loading Principal reloads the games
            // and clears the flag.
            host.Run("push Tu turno", "load Principal", "wait 0.1");
            Assert.False(host.Globals.needReload);
            Assert.Equal("X 30", Text("Lbl_Coins"));
        }
    }

    [Fact]
    public void QuestionScreenShowsTheQuestionAndTheTimerRunsOutAsAWrongAnswer()
    {
        using (Host host = new Host())
        {
            // Category 2 is shown as Geografia, a fresh game has 20 coins, and item 2 costs 7.
            host.NewQuestion(2);
            Question question = host.Globals.laQuestionChida;
            Assert.Equal("Game02", Application.loadedLevelName);
            Assert.Equal(question.getDescription(), Text("txt_question"));
            Assert.Equal("3- " + question.getAnswers()[2].getDescription(), Text("btn_op3", "Text"));
            Assert.Equal("Geografia", Text("Lbl_Title"));
            Assert.Equal("7", Text("btn_item2", "Lbl_Price"));
            Assert.Equal("X  20", Text("Lbl_Coins"));
            Assert.Contains(Engine.log, line => line.StartsWith("[sound] gol"));
            // The timer starts at 25, so 2 s in it reads 23. The next 24 s run it out, which
            // counts as a wrong answer and moves the round to 2.
            host.Run("wait 2");
            Assert.Equal("23", Text("Lbl_Time"));
            host.Run("wait 24");
            Assert.Equal("incorrect", GameObject.Find("answerCosa(Clone)").GetComponent<SpriteRenderer>().sprite.name);
            Assert.Equal(2, host.Current().getRound());
        }
    }

    [Fact]
    public void OfflineRightAnswersScoreGoalsUpToFourAndGoOn()
    {
        using (Host host = new Host())
        {
            host.NewQuestion();
            // Three goals plus a right answer reach four, the cap. A further right answer keeps it
            // at four, and continue then returns to Game01.
            host.Current().setGoles(3);
            host.Answer(true);
            Assert.Equal(4, host.Current().getGoles());
            Assert.Equal("Enter", Trigger("btn_continue"));
            host.Run("click btn_continue", "click Btn_Cat1", "wait 1");
            host.Answer(true);
            Assert.Equal(4, host.Current().getGoles());
            host.Run("click btn_continue");
            Assert.Equal("Game01", Application.loadedLevelName);
        }
    }

    [Fact]
    public void OfflineAWrongAnswerResetsGoalsGivesTheRivalTrophiesAndMayLose()
    {
        using (Host host = new Host())
        {
            host.NewQuestion();
            host.Current().setGoles(2);
            // The rival already holds trophies 1 to 5. The seeded Random makes the trophy handed
            // over here repeatable, and the sixth ends the game.
            host.Current().getTrophiesP2().AddRange(new[] { 1, 2, 3, 4, 5 });
            Engine.random = new System.Random(0);
            host.Answer(false);
            Assert.Equal(0, host.Current().getGoles());
            Assert.Equal(2, host.Current().getRound());
            Assert.Equal(new HashSet<int> { 1, 2, 3, 4, 5, 6 }, new HashSet<int>(host.Current().getTrophiesP2()));
            Assert.True(host.Current().getIsOver());
            Assert.Contains("[log] [ad] interstitial shown and closed", Engine.log);
            // With the game over, continue goes to Lose. On a fresh game the same wrong answer
            // returns to Principal instead.
            host.Run("click btn_continue");
            Assert.Equal("Lose", Application.loadedLevelName);

            host.Run("load Principal");
            host.NewQuestion();
            host.Answer(false);
            host.Run("click btn_continue");
            Assert.Equal("Principal", Application.loadedLevelName);
        }
    }

    [Fact]
    public void OnlineAWrongAnswerPassesTheTurnAndTheRoundGoesUpAfterPlayerTwo()
    {
        using (Host host = new Host())
        {
            host.SignIn("A1 Ana");
            host.NewQuestion();
            // Online, a wrong answer hands the turn to player two instead of ending anything.
            host.Answer(false);
            Assert.False(host.Current().getFirstPlayerTurn());
            host.Run("click btn_continue");
            Assert.Equal("Principal", Application.loadedLevelName);

            host.SignIn("B1 Beto");
            host.NewQuestion();
            Assert.False(host.Current().getFirstPlayerTurn());
            // Beto, as player two, scores and then misses. Only his miss closes the round, raising
            // it to 2, giving the turn back to player one and resetting the goals.
            host.Answer(true);
            host.Run("click btn_continue", "click Btn_Cat1", "wait 1");
            host.Answer(false);
            Assert.Equal(2, host.Current().getRound());
            host.Run("click btn_continue", "click Btn_Refresh");
            Game game = host.Globals.juegos[0];
            Assert.True(game.getFirstPlayerTurn());
            Assert.Equal(2, game.getRound());
            Assert.Equal(0, game.getGoles());
        }
    }

    [Fact]
    public void ItemPricesFollowTheGoals()
    {
        using (Host host = new Host())
        {
            host.NewQuestion();
            // These are the prices of items 1 to 4 with no goals; after three goals they rise to
            // 3, 10, 6 and 3.
            Assert.Equal(new[] { "2", "7", "4", "2" }, Prices());
            for (int i = 0; i < 3; i++)
            {
                host.Answer(true);
                host.Run("click btn_continue", "click Btn_Cat1", "wait 1");
            }
            Assert.Equal(new[] { "3", "10", "6", "3" }, Prices());
        }
    }

    /// <summary>
    /// Reads the price label of each of the four item buttons, in order.
    /// </summary>
    static string[] Prices()
    {
        return Array.ConvertAll(new[] { 1, 2, 3, 4 }, i => Text("btn_item" + i, "Lbl_Price"));
    }

    [Fact]
    public void OneItemAQuestionAndOnlyWithMoreCoinsThanItsPrice()
    {
        using (Host host = new Host())
        {
            host.NewQuestion();
            // With 2 coins, item 1 at price 2 is refused, because the coins must exceed the price.
            host.Globals.myMoney = 2;
            host.Run("click btn_item1");
            Assert.Equal(2, host.Globals.myMoney);
            host.Globals.myMoney = 20;
            int counter = Camera.main.GetComponent<demo_game02>().counter;
            // Item 1 costs 2 (20 → 18) and adds 30 to the screen's counter. Item 3 in the same
            // question is refused, so money stays at 18.
            host.Run("click btn_item1", "click btn_item3");
            Assert.Equal(18, host.Globals.myMoney);
            Assert.Equal("X  18", Text("Lbl_Coins"));
            Assert.Equal(counter + 30, Camera.main.GetComponent<demo_game02>().counter);
        }
    }

    [Fact]
    public void ExplosionMarksTwoWrongAnswers()
    {
        using (Host host = new Host())
        {
            host.NewQuestion();
            // Explosion costs 7 (20 → 13). It gives two wrong options the Bad trigger, and the
            // right option gets no trigger.
            host.Run("click btn_item2");
            Assert.Equal(13, host.Globals.myMoney);
            int right = host.RightOption(), bad = 0;
            for (int i = 1; i <= 4; i++)
                if (Trigger("btn_op" + i) == "Bad")
                    bad++;
            Assert.Equal(2, bad);
            Assert.Null(Trigger("btn_op" + (right + 1)));
        }
    }

    [Fact]
    public void SecondChanceForgivesOneWrongAnswer()
    {
        using (Host host = new Host())
        {
            host.NewQuestion();
            // Bought before answering, the second chance absorbs the wrong answer: no result mark
            // appears, and the next right answer still scores.
            host.Run("click btn_item3");
            host.Answer(false);
            Assert.Null(GameObject.Find("answerCosa(Clone)"));
            host.Answer(true);
            Assert.Equal(1, host.Current().getGoles());
            Assert.Equal("correct", GameObject.Find("answerCosa(Clone)").GetComponent<SpriteRenderer>().sprite.name);
            host.Run("click btn_continue", "click Btn_Cat1", "wait 1");
            // Bought after a wrong answer it comes too late: the following right answer scores
            // nothing, and only the first purchase is charged, 20 − 4 = 16.
            host.Answer(false);
            host.Run("click btn_item3");
            host.Answer(true);
            Assert.Equal(0, host.Current().getGoles());
            Assert.Equal(16, host.Globals.myMoney);
        }
    }

    [Fact]
    public void AnotherQuestionComesOnlineChargedOnTheServer()
    {
        using (Host host = new Host())
        {
            host.SignIn("A1 Ana");
            host.NewQuestion(6);
            Question second = host.Globals.laQuestionChida2;
            // Item 4 swaps in the second question drawn along with the first. Online its price is
            // charged on the server, so the money shows 20 − 2 = 18 only after getGames reads it
            // back.
            host.Run("click btn_item4");
            Assert.Same(second, host.Globals.laQuestionChida);
            Assert.Equal(second.getDescription(), Text("txt_question"));
            Rest.getGames(host.Globals.playerID, 1);
            Assert.Equal(18, host.Globals.myMoney);
        }
    }

    [Fact]
    public void QuestionLanguageSwitches()
    {
        using (Host host = new Host())
        {
            host.NewQuestion(5);
            // The English button switches the text and the frame sprite, and the Spanish button
            // switches the text back.
            host.Run("click Btn_Eng");
            Assert.Equal(host.Globals.laQuestionChida.getDescriptionEng(), Text("txt_question"));
            Assert.Equal("lbl_Eng", GameObject.Find("Img_Cuadro2").GetComponent<Image>().sprite.name);
            host.Run("click Btn_Esp");
            Assert.Equal(host.Globals.laQuestionChida.getDescription(), Text("txt_question"));
        }
    }
}
