/*
 * Drives the game end to end through a Host that loads scenes, clicks controls, sends keys and
 * waits, checking the main screen, lives, coins, sign-in and sign-out, new-game matching, question
 * draws and direct server calls. Each test builds its own Host in a using block and disposes it at
 * the end. The Run, SignIn, NewQuestion and Current helpers and the Text and Row readers come from
 * Play. Assertions read Unity objects by name after the commands have run, so the order of the
 * commands decides which scene is loaded when each check runs.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Play;

// Log in, main screen, new game, questions and the server's calls, through the host.
public class HostTests
{
    [Fact]
    public void MainScreenGroupsMyTurnTheirTurnAndFinished()
    {
        using (Host host = new Host())
        {
            host.SignIn("A1 Ana");
            host.Run("click Btn_Nueva");
            host.SignIn("B1 Beto");
            // Beto's first new game joins Ana's waiting game, and the two after it each cost a
            // life too, so three games from five lives leave the "X 2" checked below.
            host.Run("click Btn_Nueva", "load Principal", "click Btn_Nueva", "load Principal", "click Btn_Nueva");
            // Marks the last opened game as the one to win before Win loads; the grid then shows
            // that game as "Termino.".
            host.Globals.gameToWin = host.Current().getId();
            host.Run("load Win", "load Principal", "click Btn_Refresh");

            Assert.Equal("Principal", Application.loadedLevelName);
            Assert.Equal("X 30", Text("Lbl_Coins"));
            Assert.Equal("X 2", Text("Btn_Life", "Text"));
            // The grid lists each section header followed by its rows, so with one game per
            // section the rows sit at children 1, 3 and 5.
            Assert.Equal(new[] { "lbl_TT(Clone)", "cosa(Clone)", "lbl_ST(Clone)", "cosa(Clone)", "lbl_PT(Clone)", "cosa(Clone)" },
                Enumerable.Range(0, 6).Select(i => GameObject.Find("GridChilo").transform.GetChild(i).gameObject.name));
            Assert.Equal("restan 47 horas", Row("GridChilo", 1, "Lbl_Restan"));
            Assert.Equal("Ana", Row("GridChilo", 3, "Lbl_Nombre"));
            Assert.Equal("Round 1", Row("GridChilo", 3, "Lbl_Round"));
            Assert.Equal("Termino.", Row("GridChilo", 5, "Lbl_Restan"));
        }
    }

    [Fact]
    public void WithNoLivesNoNewGame()
    {
        using (Host host = new Host())
        {
            // Five new games use all five lives.
            for (int i = 0; i < 5; i++)
                host.Run("click Btn_Nueva", "load Principal");
            Assert.Equal(0, host.Globals.life);
            Assert.False(GameObject.Find("Btn_Nueva").GetComponent<Button>().interactable);
            // A click on the disabled button must neither change the scene nor add a sixth game.
            host.Run("click Btn_Nueva");
            Assert.Equal("Principal", Application.loadedLevelName);
            Assert.Equal(5, host.Globals.juegos.Count);
        }
    }

    [Fact]
    public void NewGameOfflineIsALocalGameAgainstAnonimoForALife()
    {
        using (Host host = new Host())
        {
            // With no one signed in, the game is made locally with ANONIMO as player one, and it
            // costs one life.
            host.Run("click Btn_Nueva");
            Assert.Equal("Game01", Application.loadedLevelName);
            Assert.Equal(4, host.Globals.life);
            Assert.Equal("ANONIMO", host.Current().getP1().getName());
            Assert.Equal(1, host.Current().getRound());
        }
    }

    [Fact]
    public void NewGameOnlineMatchesTwoPlayersIntoOneGame()
    {
        using (Host host = new Host())
        {
            host.SignIn("A1 Ana");
            host.Run("click Btn_Nueva");
            // Ana's game has no second player yet, so Beto's new game must join this same id
            // instead of creating another.
            int game = host.Current().getId();
            Assert.Null(host.Current().getP2());
            host.SignIn("B1 Beto");
            host.Run("click Btn_Nueva");
            Assert.Equal("Game01", Application.loadedLevelName);
            Assert.Equal(game, host.Current().getId());
            Assert.Equal("Ana", host.Current().getP1().getName());
            Assert.Equal("Beto", host.Current().getP2().getName());
            // After a refresh from the server, Beto still shows only the one life spent on
            // joining.
            host.Run("load Principal", "click Btn_Refresh");
            Assert.Equal(4, host.Globals.life);
        }
    }

    [Fact]
    public void FreeCoinsWhileUnder1998()
    {
        using (Host host = new Host())
        {
            // Coins are free here, but once the balance is 1998 a click must not add any more.
            host.Run("click Btn_Monedas");
            Assert.Equal("X  70", Text("Lbl_Coins"));
            host.Globals.myMoney = 1998;
            host.Run("click Btn_Monedas");
            Assert.Equal(1998, host.Globals.myMoney);
        }
    }

    [Fact]
    public void LogOutClearsTheIdsAndResetsTheGame()
    {
        using (Host host = new Host())
        {
            host.SignIn("A1 Ana");
            host.Run("click Btn_Nueva", "load Principal", "click Btn_Salir");
            Assert.Equal("Intro", Application.loadedLevelName);
            Assert.Equal("", PlayerPrefs.GetString("playerFacebookId"));
            Assert.Equal(0, PlayerPrefs.GetInt("playerId"));
            Assert.False(host.Globals.conFacebook);
            Assert.Empty(host.Globals.juegos);
            Assert.Equal(5, host.Globals.life);
            // After sign-out, Intro moves on to Principal by itself within this wait.
            host.Run("wait 0.1");
            Assert.Equal("Principal", Application.loadedLevelName);
        }
    }

    [Fact]
    public void BackKeyQuitsTheMainScreenAndLeavesTheOthers()
    {
        using (Host host = new Host())
        {
            // Escape on another scene returns to Principal, and only on Principal does it ask to
            // quit.
            host.Run("load Game01", "key escape");
            Assert.Equal("Principal", Application.loadedLevelName);
            Assert.False(Engine.quitRequested);
            host.Run("key escape");
            Assert.True(Engine.quitRequested);
        }
    }

    [Fact]
    public void LoginCreatesThePlayerThenFindsItWithItsGames()
    {
        using (Host host = new Host())
        {
            host.SignIn("A1 Ana");
            Assert.Equal("Principal", Application.loadedLevelName);
            int id = host.Globals.playerID;
            Assert.NotEqual(0, id);
            host.Run("click Btn_Nueva");
            // Signing in again with the same login must find the same player id and load its one
            // game from the server, with the life already spent.
            host.SignIn("A1 Ana");
            Assert.Equal("Principal", Application.loadedLevelName);
            Assert.Equal(id, host.Globals.playerID);
            Assert.Single(host.Globals.juegos);
            Assert.Equal(4, host.Globals.life);
            Assert.Equal("Round 1", Row("GridChilo", 1, "Lbl_Round"));
        }
    }

    [Fact]
    public void ACategoryGivesTwoQuestionsWithShuffledAnswers()
    {
        using (Host host = new Host())
        {
            host.Run("load Game01", "click Btn_Cat4", "wait 0.3");
            Assert.Equal(4, host.Globals.laQuestionChida.getCategory());
            Assert.Equal(4, host.Globals.laQuestionChida2.getCategory());
            Assert.Single(host.Globals.laQuestionChida.getAnswers(), a => a.getIsCorrect());
            // Twenty fresh draws straight from the rest manager; more than one distinct value in
            // each column shows that neither the right answer's place nor the categories are
            // fixed.
            var asked = Enumerable.Range(0, 20).Select(i =>
            {
                Rest.getQuestion();
                Rest.getQuestion2();
                return (place: host.RightOption(), category: host.Globals.laQuestionChida.getCategory(), category2: host.Globals.laQuestionChida2.getCategory());
            }).ToList();
            Assert.True(asked.Select(a => a.place).Distinct().Count() > 1);
            Assert.True(asked.Select(a => a.category).Distinct().Count() > 1);
            Assert.True(asked.Select(a => a.category2).Distinct().Count() > 1);
        }
    }

    [Fact]
    public void ServerCallsNoSceneMakesAreReadBack()
    {
        using (Host host = new Host())
        {
            // The Rest calls below go straight to the server with no scene doing them, and
            // getGames then reads the results back into Globals.
            host.SignIn("A1 Ana");
            host.NewQuestion();
            int id = host.Globals.playerID, game = host.Current().getId();
            Rest.upgradeGameRoundUp(game);
            Rest.addGameTrophy(game, id, 3, 0, false);
            Rest.useCoins(id, 5);
            Rest.addCoins(id, 30);
            Rest.addLife(id, 2);
            Rest.buyPack1(id);
            Rest.buyPack2(id);
            Rest.LoseGame(game);
            // 3723500 ms is 3723.5 s, that is 1 h 2 min 3.5 s, and the log shows the seconds
            // whole, as 3.
            Rest.checkTime(3723500);
            Assert.Contains("[log] ultima actualizacion fue hace: 1 horas, 2 minutos y 3 segundos", Engine.log);
            Rest.getGames(id, 1);
            // The wait lets getGames finish and land on Principal before juegos is read.
            host.Run("wait 0.1");
            Assert.Equal("Principal", Application.loadedLevelName);
            Game read = host.Globals.juegos[0];
            Assert.Equal(2, read.getRound());
            Assert.True(read.getIsOver());
            Assert.Equal(new[] { 3 }, read.getTrophiesP1());
            Assert.Equal(20, host.Globals.myMoney);
            Assert.Equal(12, host.Globals.life);

            host.NewQuestion();
            host.Answer(true);
            host.Globals.gameToWin = host.Current().getId();
            // A trophy with the last flag true, on the game marked to win, sends the player to
            // Win.
            Rest.addGameTrophy(host.Current().getId(), id, 5, 1, true);
            host.Run("wait 0.1");
            Assert.Equal("Win", Application.loadedLevelName);
            host.Run("load Perfil");
            // The profile counts this win, and the earlier game closed with LoseGame as abandoned.
            Assert.Equal("1", Text("Lbl_Ganados"));
            Assert.Equal("1", Text("Lbl_Abandonados"));
        }
    }
}
