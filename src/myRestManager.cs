/*
 * Wraps a quiz game's REST server for a Unity scene. Most public methods build a URL from urlBase
 * plus a path template, send a GET or POST with the HTTP Request class, and handle the reply in a
 * callback. Replies are parsed with SimpleJSON and written into the GlobalVariables component on
 * the GlobalManager object, and the callback then often calls a scene script or starts a scene
 * change. Login runs getFacebookExist, then either createUser or getGames, and boolean flags stop
 * each of those three from running twice. Question fetches use two category slots, and each
 * request consumes its slot and resets it to -1.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using HTTP;
using SimpleJSON;

/// <summary>
/// MonoBehaviour so that it can use Invoke for the delayed second question request and be placed on
/// a scene object. Results are stored on other scene objects found by name, not returned.
/// </summary>
public class myRestManager : MonoBehaviour
{
    /// <summary>
    /// Guards for getFacebookExist, createUser and getGames. Each is set before its request is sent
    /// and nothing in this class sets one back to false, so each of those methods sends at most one
    /// request for this component's lifetime.
    /// </summary>
    private bool checkFace;
    private bool checkCreateUser;
    private bool checkGames;
    /// <summary>
    /// Pending category for the next getQuestion and getQuestion2 requests. -1 means a category is
    /// picked at random; each request resets its slot to -1 once it has built its URL.
    /// </summary>
    private int questionCategory = -1;
    private int questionCategory2 = -1;
    /// <summary>
    /// Public, so Unity can override it from the inspector. Every path below is appended to it
    /// directly, so it must end with a slash.
    /// </summary>
    public string urlBase = "https://quizserver.example:8000/";
    private string urlFacebookUser = "player/exists/";
    private string urlFriendCheck = "player/friends";
    private string urlNewUser = "players";
    /// <summary>
    /// Templates with "@" and "$" are filled by string Replace: "@" usually takes a game or player
    /// id and "$" a second value. For example, urlWinGame with game 12 and player 7 becomes
    /// "games/win/12/7".
    /// </summary>
    private string urlAllGames = "games/@/allgames";
    private string urlNewGame = "games";
    private string urlNewFriendGame = "games/friend";
    private string urlNewGameAnswer = "question_record";
    private string urlNewTrophie = "game_trophies";
    private string urlUpdateGameRoundUp = "games/@/roundup";
    private string urlStadistic = "question_record/@/player_stats";
    private string urlRecordWins = "game_winners/record";
    private string urlWinGame = "games/win/@/$";
    private string urlLoseGame = "games/lose/@";
    private string urlAddLife = "player_lives/lifeup/@/$";
    private string urlBuyPack1 = "player_lives/buypack1/";
    private string urlBuyPack2 = "player_lives/buypack2/";
    private string urlQuestion = "questions/random/";
    private string urlAddCoins = "player_coins/@/$/add";
    private string urlUseCoins = "player_coins/@/$/use";
    private string urlEnableNotifications = "player/activate_push/@/$";

    public void getUser()
    {
    }

    /// <summary>
    /// Returns at once if it has already run. The server replies with a bare integer: 0 means no
    /// account exists for the stored Facebook id, so one is created, and any other value is the
    /// player id. That id is stored and then used to load the player's games with caller 0, which
    /// also marks the intro profile as checked.
    /// </summary>
    public void getFacebookExist()
    {
        if (checkFace)
        {
            return;
        }
        checkFace = true;
        string url = urlBase + urlFacebookUser + PlayerPrefs.GetString("playerFacebookId");
        Request req = new Request("get", url);
        req.Send((Request request) =>
        {
            Debug.Log("Existe Usuario?: " + request.response.Text);
            // int.Parse throws if the reply is not a plain integer, and the rest of the callback
            // is then skipped.
            int playerId = int.Parse(request.response.Text);
            if (playerId == 0)
            {
                createUser();
            }
            else
            {
                GameObject.Find("GlobalManager").GetComponent<GlobalVariables>().playerID = playerId;
                getGames(playerId, 0);
            }
        });
    }

    /// <summary>
    /// Posts the Facebook name, id and email from GlobalVariables and PlayerPrefs. The reply's
    /// player id, life count and coin count are copied into the globals, and then the Intro_lvl
    /// script on the main camera is told the profile is ready, the same signal getGames sends for
    /// caller 0.
    /// </summary>
    public void createUser()
    {
        if (checkCreateUser)
        {
            return;
        }
        checkCreateUser = true;
        string url = urlBase + urlNewUser;
        GlobalVariables globals = GameObject.Find("GlobalManager").GetComponent<GlobalVariables>();
        Hashtable data = new Hashtable();
        data.Add("name", globals.FB_name);
        data.Add("facebook_id", PlayerPrefs.GetString("playerFacebookId"));
        data.Add("email", globals.FB_email);
        Request req = new Request("post", url, data);
        req.Send((Request request) =>
        {
            Debug.Log("Usuario Nuevo: " + request.response.Text);
            JSONNode json = JSON.Parse(request.response.Text);
            GlobalVariables vars = GameObject.Find("GlobalManager").GetComponent<GlobalVariables>();
            vars.playerID = json["player"]["id"].AsInt;
            vars.life = json["life"]["life"].AsInt;
            vars.myMoney = json["coins"]["coins"].AsInt;
            Camera.main.GetComponent<Intro_lvl>().profileCheked = true;
        });
    }

    /// <summary>
    /// Loads every game of the player and rebuilds globals.juegos from the reply, along with life
    /// and coins. caller picks what happens afterwards: 0 flags the intro profile as checked, 1
    /// switches to the "Principal" scene, and any other value does neither. Like the login methods,
    /// it runs at most once because checkGames stays set.
    /// </summary>
    public void getGames(int playerId, int caller)
    {
        if (checkGames)
        {
            return;
        }
        checkGames = true;
        string url = urlBase + urlAllGames.Replace("@", playerId.ToString());
        Request req = new Request("get", url);
        req.Send((Request request) =>
        {
            Debug.Log("Los juegos son: " + request.response.Text);
            JSONNode json = JSON.Parse(request.response.Text);
            GlobalVariables globals = GameObject.Find("GlobalManager").GetComponent<GlobalVariables>();
            // With no games, juegos is left as it was and tieneJuego is not touched. Life and
            // coins are still updated below.
            if (json["games"].Count > 0)
            {
                globals.juegos = new List<Game>();
                globals.tieneJuego = true;
                // Current local time in milliseconds since year 1 (DateTime ticks are 100 ns). It
                // is taken once, so every game's age below is measured from the same instant.
                long nowMillis = System.DateTime.Now.Ticks / System.TimeSpan.TicksPerMillisecond;
                Debug.Log("la fecha de HOY es: " + System.DateTime.Now + " -con Ticks: " + nowMillis);
                for (int i = 0; i < json["games"].Count; i++)
                {
                    JSONNode gameNode = json["games"][i];
                    Game game = new Game();
                    game.setId(gameNode["id"].AsInt);
                    game.setIsOver(gameNode["finished"].AsBool);
                    game.setRound(gameNode["round"].AsInt);
                    game.setFirstPlayerTurn(gameNode["first_player_turn"].AsBool);

                    Player player1 = new Player();
                    player1.setId(gameNode["player1"]["id"].AsInt);
                    player1.setName(gameNode["player1"]["name"]);
                    player1.setFaceId(gameNode["player1"]["facebook_id"]);
                    player1.setOneSignalId(gameNode["player1"]["one_signal_id"]);
                    game.setP1(player1);

                    Player player2 = null;
                    // Skips player2 when the node is missing or its value reads as the text
                    // "null", which is how an open game waiting for an opponent is kept with no
                    // P2.
                    if (gameNode["player2"] != null && gameNode["player2"].Value != "null")
                    {
                        player2 = new Player();
                        player2.setId(gameNode["player2"]["id"].AsInt);
                        player2.setName(gameNode["player2"]["name"]);
                        player2.setFaceId(gameNode["player2"]["facebook_id"]);
                        player2.setOneSignalId(gameNode["player2"]["one_signal_id"]);
                        game.setP2(player2);
                    }

                    bool hasTrophies = false;
                    // Scans all trophies for each game. A trophy counts when its "id" field equals
                    // this game's id and its player_id matches P1 or P2, and its category goes
                    // into that player's trophy list. The P2 branch is only tried when a player2
                    // was built.
                    if (json["trophies"] != null && json["trophies"].Count > 0)
                    {
                        for (int t = 0; t < json["trophies"].Count; t++)
                        {
                            JSONNode trophy = json["trophies"][t];
                            if (game.getId() == trophy["id"].AsInt && game.getP1().getId() == trophy["player_id"].AsInt)
                            {
                                game.getTrophiesP1().Add(trophy["category_id"].AsInt);
                                hasTrophies = true;
                            }
                            else if (player2 != null && game.getId() == trophy["id"].AsInt && game.getP2().getId() == trophy["player_id"].AsInt)
                            {
                                game.getTrophiesP2().Add(trophy["category_id"].AsInt);
                                hasTrophies = true;
                            }
                        }
                    }

                    // Goal counts come from "goals2" when the game has any trophy and from "goals"
                    // otherwise. Only the first entry whose game_id matches is used, and goles is
                    // set only when its goals equals its sumados. A game with trophies but no
                    // goals2 list gets 0, and a game with neither trophies nor goals keeps the
                    // default from Game.
                    if (hasTrophies)
                    {
                        if (json["goals2"] != null && json["goals2"].Count > 0)
                        {
                            for (int j = 0; j < json["goals2"].Count; j++)
                            {
                                JSONNode goal = json["goals2"][j];
                                if (goal["game_id"].AsInt == game.getId())
                                {
                                    if (goal["goals"].AsInt == goal["sumados"].AsInt)
                                    {
                                        game.setGoles(goal["goals"].AsInt);
                                    }
                                    break;
                                }
                            }
                        }
                        else
                        {
                            game.setGoles(0);
                        }
                    }
                    else if (json["goals"] != null && json["goals"].Count > 0)
                    {
                        for (int j = 0; j < json["goals"].Count; j++)
                        {
                            JSONNode goal = json["goals"][j];
                            if (goal["game_id"].AsInt == game.getId())
                            {
                                if (goal["goals"].AsInt == goal["sumados"].AsInt)
                                {
                                    game.setGoles(goal["goals"].AsInt);
                                }
                                break;
                            }
                        }
                    }

                    string updatedAtText = gameNode["updated_at"];
                    // updated_at is parsed with DateTime.Parse and turned into milliseconds the
                    // same way as nowMillis. The difference is the game's age, so a game updated
                    // 90 seconds ago gets 90000.
                    System.DateTime updatedAt = System.DateTime.Parse(updatedAtText);
                    long updatedMillis = updatedAt.Ticks / System.TimeSpan.TicksPerMillisecond;
                    game.setTimeSinceLastUpdate(nowMillis - updatedMillis);
                    globals.juegos.Add(game);
                    // Overwritten on every pass, so after the loop juegoActual is the index of the
                    // last game in the reply.
                    globals.juegoActual = i;
                }
            }
            else
            {
                Debug.Log("No tiene juegos");
            }
            globals.life = json["life"]["life"].AsInt;
            globals.myMoney = json["coins"]["coins"].AsInt;
            if (caller == 0)
            {
                Camera.main.GetComponent<Intro_lvl>().profileCheked = true;
            }
            if (caller == 1)
            {
                GameObject.Find("FadeMaster").GetComponent<ChangeScene>().goFuther("Principal");
            }
        });
    }

    /// <summary>
    /// Splits a millisecond span by repeated subtraction and only logs the result. For example,
    /// 3725000 becomes 1 hour (125000 left), 2 minutes (5000 left) and 5 seconds. Any remainder
    /// under a second is dropped, and a negative input logs all zeros.
    /// </summary>
    public void checkTime(long mili)
    {
        int hours = 0;
        int minutes = 0;
        int seconds = 0;
        int hourMillis = 3600000;
        int minuteMillis = 60000;
        int secondMillis = 1000;
        for (; mili - hourMillis >= 0L; mili -= hourMillis)
        {
            hours++;
        }
        for (; mili - minuteMillis >= 0L; mili -= minuteMillis)
        {
            minutes++;
        }
        for (; mili - secondMillis >= 0L; mili -= secondMillis)
        {
            seconds++;
        }
        Debug.Log("ultima actualizacion fue hace: " + hours + " horas, " + minutes + " minutos y " + seconds + " segundos");
    }

    /// <summary>
    /// Sends the friend list string to the server and gets back the friends who have accounts. Each
    /// returned facebook_id is matched against globals.amigos, and each match gives a new Player
    /// with the server id but the name and push id held locally. The ScenePrincipal script is then
    /// asked to redraw the friends.
    /// </summary>
    public void checkFriends(string amigos)
    {
        // This sets the createUser guard, so any later createUser call returns without sending
        // anything.
        checkCreateUser = true;
        string url = urlBase + urlFriendCheck;
        Hashtable data = new Hashtable();
        data.Add("amigos", amigos);
        Request req = new Request("post", url, data);
        req.Send((Request request) =>
        {
            Debug.Log("Amigos jugando: " + request.response.Text);
            JSONNode json = JSON.Parse(request.response.Text);
            List<Player> friends = GameObject.Find("GlobalManager").GetComponent<GlobalVariables>().amigos;
            List<Player> playingFriends = new List<Player>();
            for (int i = 0; i < json["amigos"].Count; i++)
            {
                // Nested loop with no break, so a Facebook id that appears twice in globals.amigos
                // adds two players.
                for (int j = 0; j < friends.Count; j++)
                {
                    if (json["amigos"][i]["facebook_id"].Value == friends[j].getFaceId())
                    {
                        Player player = new Player();
                        player.setId(json["amigos"][i]["id"].AsInt);
                        player.setFaceId(friends[j].getFaceId());
                        player.setOneSignalId(friends[j].getOneSignalId());
                        player.setName(friends[j].getName());
                        playingFriends.Add(player);
                        Debug.Log("se asigno el jugador: " + player.getName() + " con el id: " + player.getId());
                    }
                }
            }
            List<Player> checkedFriends = GameObject.Find("GlobalManager").GetComponent<GlobalVariables>().amigosCheck;
            // amigosCheck is replaced only when it is null or its size differs from the new list.
            // A list of the same size with different friends keeps the old entries.
            if (checkedFriends == null || checkedFriends.Count != playingFriends.Count)
            {
                GameObject.Find("GlobalManager").GetComponent<GlobalVariables>().amigosCheck = playingFriends;
            }
            GameObject.Find("Main Camera").GetComponent<ScenePrincipal>().fillFriends();
        });
    }

    /// <summary>
    /// Creates a game with both player ids already set. The callback assumes the reply has a
    /// player2 object, and it gives the local Facebook avatar to player1, so the caller is expected
    /// to be player1.
    /// </summary>
    public void createFriendGame(int player1, int player2)
    {
        string url = urlBase + urlNewFriendGame;
        Hashtable data = new Hashtable();
        data.Add("finished", false);
        data.Add("first_player_turn", true);
        data.Add("player1_id", player1);
        data.Add("player2_id", player2);
        Request req = new Request("post", url, data);
        req.Send((Request request) =>
        {
            Debug.Log("El juego nuevo con amigo es : " + request.response.Text);
            JSONNode json = JSON.Parse(request.response.Text);
            GlobalVariables globals = GameObject.Find("GlobalManager").GetComponent<GlobalVariables>();
            Game game = new Game();
            game.setId(json["game"]["id"].AsInt);
            game.setIsOver(json["game"]["finished"].AsBool);
            game.setRound(json["game"]["round"].AsInt);
            game.setFirstPlayerTurn(json["game"]["first_player_turn"].AsBool);

            Player first = new Player();
            first.setId(json["game"]["player1"]["id"].AsInt);
            first.setName(json["game"]["player1"]["name"]);
            first.setFaceId(json["game"]["player1"]["facebook_id"]);
            first.setOneSignalId(json["game"]["player1"]["one_signal_id"]);
            first.setAvatar(globals.FB_avatar);
            game.setP1(first);

            Player second = new Player();
            second.setId(json["game"]["player2"]["id"].AsInt);
            second.setName(json["game"]["player2"]["name"]);
            second.setFaceId(json["game"]["player2"]["facebook_id"]);
            second.setOneSignalId(json["game"]["player2"]["one_signal_id"]);
            game.setP2(second);

            // Taken before the Add, so it is the index of the new game. This relies on
            // globals.juegos already being a list.
            globals.juegoActual = globals.juegos.Count;
            globals.juegos.Add(game);
            GameObject.Find("FadeMaster").GetComponent<ChangeScene>().goFuther();
        });
    }

    /// <summary>
    /// Asks the server for a game with only the local player as player1. The server may return a
    /// game that already has a player2, so the reply's players are read instead of assumed.
    /// </summary>
    public void createGame()
    {
        string url = urlBase + urlNewGame;
        Hashtable data = new Hashtable();
        data.Add("finished", false);
        data.Add("first_player_turn", true);
        data.Add("player1_id", GameObject.Find("GlobalManager").GetComponent<GlobalVariables>().playerID);
        Request req = new Request("post", url, data);
        req.Send((Request request) =>
        {
            Debug.Log("El juego nuevo es : " + request.response.Text);
            JSONNode json = JSON.Parse(request.response.Text);
            GlobalVariables globals = GameObject.Find("GlobalManager").GetComponent<GlobalVariables>();
            Game game = new Game();
            game.setId(json["game"]["id"].AsInt);
            game.setIsOver(json["game"]["finished"].AsBool);
            game.setRound(json["game"]["round"].AsInt);
            game.setFirstPlayerTurn(json["game"]["first_player_turn"].AsBool);
            // A new game has no updated_at here, so it gets a fixed age of one second in place of
            // the value getGames computes.
            game.setTimeSinceLastUpdate(1000L);

            Player first = new Player();
            first.setId(json["game"]["player1"]["id"].AsInt);
            first.setName(json["game"]["player1"]["name"]);
            first.setFaceId(json["game"]["player1"]["facebook_id"]);
            first.setOneSignalId(json["game"]["player1"]["one_signal_id"]);
            game.setP1(first);

            Player second = null;
            Debug.Log("el player2 trae: '" + (string)json["game"]["player2"] + "' y '" + json["game"]["player2"].Value + "'");
            if (json["game"]["player2"] != null && json["game"]["player2"].Value != "null")
            {
                second = new Player();
                second.setId(json["game"]["player2"]["id"].AsInt);
                second.setName(json["game"]["player2"]["name"]);
                second.setFaceId(json["game"]["player2"]["facebook_id"]);
                second.setOneSignalId(json["game"]["player2"]["one_signal_id"]);
                game.setP2(second);
            }

            // The local avatar goes to whichever side holds the local player id. The else branch
            // uses P2, which is set only when the reply had a player2.
            if (first.getId() == globals.playerID)
            {
                game.getP1().setAvatar(globals.FB_avatar);
            }
            else
            {
                game.getP2().setAvatar(globals.FB_avatar);
            }
            globals.juegoActual = globals.juegos.Count;
            globals.juegos.Add(game);
            GameObject.Find("FadeMaster").GetComponent<ChangeScene>().goFuther();
        });
    }

    /// <summary>
    /// Asks the server to advance the game's round, then lets the demo_game02 script on the main
    /// camera continue through activateGO.
    /// </summary>
    public void upgradeGameRoundUp(int gameId)
    {
        string url = urlBase + urlUpdateGameRoundUp.Replace("@", gameId.ToString());
        Request req = new Request("get", url);
        req.Send((Request request) =>
        {
            Debug.Log("El juego se actualizo a: " + request.response.Text);
            GameObject.Find("Main Camera").GetComponent<demo_game02>().activateGO();
        });
    }

    /// <summary>
    /// Reports a win for the given player. Unlike LoseGame, the callback only logs and does not
    /// call activateGO.
    /// </summary>
    public void WinGame(int gameId, int playerId)
    {
        string url = urlBase + urlWinGame.Replace("@", gameId.ToString()).Replace("$", playerId.ToString());
        Request req = new Request("get", url);
        req.Send((Request request) =>
        {
            Debug.Log("El juego se actualizo a: " + request.response.Text);
        });
    }

    public void LoseGame(int gameId)
    {
        string url = urlBase + urlLoseGame.Replace("@", gameId.ToString());
        Request req = new Request("get", url);
        req.Send((Request request) =>
        {
            Debug.Log("El juego se actualizo a: " + request.response.Text);
            GameObject.Find("Main Camera").GetComponent<demo_game02>().activateGO();
        });
    }

    /// <summary>
    /// Records one answer: was_correct is sent as an integer flag, with the round number.
    /// activateGO runs on the game scene once the server replies. lose_Game is not sent.
    /// </summary>
    public void createGameAnswer(int questionId, int gameId, int wasCorrect, int player_id, int round, bool lose_Game)
    {
        string url = urlBase + urlNewGameAnswer;
        Hashtable data = new Hashtable();
        data.Add("question_id", questionId);
        data.Add("game_id", gameId);
        data.Add("was_correct", wasCorrect);
        data.Add("player_id", player_id);
        data.Add("round", round);
        Request req = new Request("post", url, data);
        req.Send((Request request) =>
        {
            Debug.Log("Se registro una respuesta para el juego :" + request.response.Text);
            GameObject.Find("Main Camera").GetComponent<demo_game02>().activateGO();
        });
    }

    /// <summary>
    /// Records a trophy with status fixed at 1. wasSteal is sent as given and only chooses the log
    /// line; win decides whether the "Win" scene is loaded once the server replies.
    /// </summary>
    public void addGameTrophy(int game_id, int player_id, int category_id, int wasSteal, bool win)
    {
        string url = urlBase + urlNewTrophie;
        Hashtable data = new Hashtable();
        data.Add("game_id", game_id);
        data.Add("player_id", player_id);
        data.Add("category_id", category_id);
        data.Add("was_steal", wasSteal);
        data.Add("status", 1);
        if (wasSteal == 1)
        {
            Debug.Log("el juego fue: robado");
        }
        else
        {
            Debug.Log("el juego fue: normal");
        }
        Request req = new Request("post", url, data);
        req.Send((Request request) =>
        {
            Debug.Log("Se registro un trofeo el juego :" + request.response.Text);
            if (win)
            {
                GameObject.Find("FadeMaster").GetComponent<ChangeScene>().goFuther("Win");
            }
        });
    }

    /// <summary>
    /// gamesRecord is rebuilt with three entries in a fixed order: index 0 wins, 1 loses, 2
    /// forfeits. Per-category answer stats are appended to globals.record without clearing it, so
    /// calling this again adds a second set. The profile screen is refreshed only when at least one
    /// answer stat came back.
    /// </summary>
    public void getStadistics(int playerId)
    {
        string url = urlBase + urlStadistic.Replace("@", playerId.ToString());
        Request req = new Request("get", url);
        req.Send((Request request) =>
        {
            Debug.Log("Las respuestas son: " + request.response.Text);
            JSONNode json = JSON.Parse(request.response.Text);
            GlobalVariables globals = GameObject.Find("GlobalManager").GetComponent<GlobalVariables>();
            globals.gamesRecord = new List<int>();
            globals.gamesRecord.Add(json["wins"].AsInt);
            globals.gamesRecord.Add(json["loses"].AsInt);
            globals.gamesRecord.Add(json["forfeits"].AsInt);
            if (json["answers"].Count > 0)
            {
                for (int i = 0; i < json["answers"].Count; i++)
                {
                    Stats stats = new Stats();
                    stats.setCategory(json["answers"][i]["category_id"].AsInt);
                    stats.setTotal(json["answers"][i]["total"].AsInt);
                    stats.setCorrect(json["answers"][i]["correct"].AsInt);
                    globals.record.Add(stats);
                }
                GameObject.Find("Main Camera").GetComponent<PerfilScene>().updateInfo();
            }
        });
    }

    /// <summary>
    /// Builds the leaderboard in the order the server sends it, with rank equal to position plus
    /// one, so the first entry is rank 1. An empty reply leaves recordWins and the profile screen
    /// untouched.
    /// </summary>
    public void getRecordJG()
    {
        string url = urlBase + urlRecordWins;
        Request req = new Request("get", url);
        req.Send((Request request) =>
        {
            Debug.Log("Los ganadores son: " + request.response.Text);
            JSONNode json = JSON.Parse(request.response.Text);
            if (json["winners"].Count > 0)
            {
                List<PlayerLeaderboard> winners = new List<PlayerLeaderboard>();
                for (int i = 0; i < json["winners"].Count; i++)
                {
                    PlayerLeaderboard entry = new PlayerLeaderboard();
                    entry.setId(json["winners"][i]["id"].AsInt);
                    entry.setName(json["winners"][i]["name"]);
                    entry.setJG(json["winners"][i]["gameWins"].AsInt);
                    entry.setRank(i + 1);
                    winners.Add(entry);
                }
                GameObject.Find("GlobalManager").GetComponent<GlobalVariables>().recordWins = winners;
                GameObject.Find("Main Camera").GetComponent<PerfilScene>().createRecord();
            }
        });
    }

    /// <summary>
    /// Requests two questions in the same category. The first request is sent now and consumes
    /// questionCategory. The second slot is set only after that, and getQuestion2 is invoked by
    /// name 0.2 seconds later, when it reads questionCategory2.
    /// </summary>
    public void getQuestion(int category)
    {
        questionCategory = category;
        getQuestion();
        questionCategory2 = category;
        Invoke("getQuestion2", 0.2f);
    }

    /// <summary>
    /// Clears laQuestionChida first so callers can tell a fresh question has not arrived yet, then
    /// fills it when the reply comes. A negative category is replaced with a random one, and the
    /// slot is reset to -1 after the URL is built, so the next call is random unless a category is
    /// set again.
    /// </summary>
    public void getQuestion()
    {
        GameObject.Find("GlobalManager").GetComponent<GlobalVariables>().laQuestionChida = null;
        string url = urlBase + urlQuestion;
        if (questionCategory < 0)
        {
            // Range(1, 599) gives 1 to 598. Integer division by 100 then plus one maps that to
            // categories 1 to 6, for example 250 gives 2 + 1 = 3. Categories 1 and 6 get 99 values
            // each, the others 100.
            questionCategory = UnityEngine.Random.Range(1, 599);
            questionCategory = questionCategory / 100 + 1;
        }
        url += questionCategory;
        Debug.Log("valorRandom es: " + questionCategory);
        questionCategory = -1;
        Request req = new Request("get", url);
        req.Send((Request request) =>
        {
            Debug.Log("Pregunta: " + request.response.Text);
            JSONNode json = JSON.Parse(request.response.Text);
            Question question = new Question();
            question.setId(json["id"].AsInt);
            question.setDescription(json["text"]);
            question.setDescriptionEng(json["text_en"]);
            question.setCategory(json["category_id"].AsInt);
            List<Answer> answers = new List<Answer>();
            // Reads exactly four answers, the count RandomOrderAnswers shuffles.
            for (int i = 0; i < 4; i++)
            {
                Answer answer = new Answer();
                answer.setId(json["answers"][i]["id"].AsInt);
                answer.setDescription(json["answers"][i]["text"]);
                answer.setIsCorrect(json["answers"][i]["is_correct"].AsBool);
                answers.Add(answer);
            }
            question.setAnswers(RandomOrderAnswers(answers));
            // Checked again because the callback runs later, and GlobalManager may be gone by
            // then.
            if (GameObject.Find("GlobalManager") != null)
            {
                GameObject.Find("GlobalManager").GetComponent<GlobalVariables>().laQuestionChida = question;
            }
        });
    }

    /// <summary>
    /// Sets the second slot and requests at once, without the delay getQuestion(int) uses.
    /// </summary>
    public void getQuestion2(int category)
    {
        questionCategory2 = category;
        getQuestion2();
    }

    /// <summary>
    /// Same flow as getQuestion but writes laQuestionChida2 and uses questionCategory2. It does not
    /// read text_en.
    /// </summary>
    public void getQuestion2()
    {
        GameObject.Find("GlobalManager").GetComponent<GlobalVariables>().laQuestionChida2 = null;
        string url = urlBase + urlQuestion;
        if (questionCategory2 < 0)
        {
            questionCategory2 = UnityEngine.Random.Range(1, 599);
            questionCategory2 = questionCategory2 / 100 + 1;
        }
        url += questionCategory2;
        Debug.Log("valorRandom es: " + questionCategory2);
        questionCategory2 = -1;
        Request req = new Request("get", url);
        req.Send((Request request) =>
        {
            Debug.Log("Pregunta: " + request.response.Text);
            JSONNode json = JSON.Parse(request.response.Text);
            Question question = new Question();
            question.setId(json["id"].AsInt);
            question.setDescription(json["text"]);
            question.setCategory(json["category_id"].AsInt);
            List<Answer> answers = new List<Answer>();
            for (int i = 0; i < 4; i++)
            {
                Answer answer = new Answer();
                answer.setId(json["answers"][i]["id"].AsInt);
                answer.setDescription(json["answers"][i]["text"]);
                answer.setIsCorrect(json["answers"][i]["is_correct"].AsBool);
                answers.Add(answer);
            }
            question.setAnswers(RandomOrderAnswers(answers));
            if (GameObject.Find("GlobalManager") != null)
            {
                GameObject.Find("GlobalManager").GetComponent<GlobalVariables>().laQuestionChida2 = question;
            }
        });
    }

    /// <summary>
    /// Returns a new list holding original's entries in the order RandomOrder gives. original must
    /// have at least four entries, since indices 0 to 3 are read.
    /// </summary>
    private List<Answer> RandomOrderAnswers(List<Answer> original)
    {
        List<Answer> shuffled = new List<Answer>();
        List<int> order = RandomOrder();
        foreach (int index in order)
        {
            shuffled.Add(original[index]);
        }
        return shuffled;
    }

    /// <summary>
    /// Builds a random permutation of 0 to 3. Range(1, 399) gives 1 to 398, and dividing by 100
    /// maps that to 0 to 3, for example 257 gives 2. Indices already taken are rejected and drawn
    /// again until four distinct ones are collected.
    /// </summary>
    private List<int> RandomOrder()
    {
        List<int> order = new List<int>();
        while (order.Count < 4)
        {
            int index = UnityEngine.Random.Range(1, 399);
            index /= 100;
            if (!order.Contains(index))
            {
                order.Add(index);
            }
        }
        return order;
    }

    /// <summary>
    /// The three coin and life calls fill "@" with the player id and "$" with the amount, send a
    /// GET, and only log the reply. Local globals.myMoney and globals.life are not changed here.
    /// </summary>
    public void useCoins(int playerId, int amount)
    {
        string url = urlBase + urlUseCoins.Replace("@", playerId.ToString()).Replace("$", amount.ToString());
        Request req = new Request("get", url);
        req.Send((Request request) =>
        {
            Debug.Log("El jugador ahora tiene: " + request.response.Text);
        });
    }

    public void addCoins(int playerId, int amount)
    {
        string url = urlBase + urlAddCoins.Replace("@", playerId.ToString()).Replace("$", amount.ToString());
        Request req = new Request("get", url);
        req.Send((Request request) =>
        {
            Debug.Log("El jugador ahora tiene: " + request.response.Text);
        });
    }

    public void addLife(int playerId, int amount)
    {
        string url = urlBase + urlAddLife.Replace("@", playerId.ToString()).Replace("$", amount.ToString());
        Request req = new Request("get", url);
        req.Send((Request request) =>
        {
            Debug.Log("El jugador ahora tiene: " + request.response.Text);
        });
    }

    /// <summary>
    /// The player id is appended directly after the trailing slash of the pack path, with no
    /// placeholder.
    /// </summary>
    public void buyPack1(int playerId)
    {
        string url = urlBase + urlBuyPack1 + playerId;
        Request req = new Request("get", url);
        req.Send((Request request) =>
        {
            Debug.Log("El jugador compro el paquete1: " + request.response.Text);
        });
    }

    public void buyPack2(int playerId)
    {
        string url = urlBase + urlBuyPack2 + playerId;
        Request req = new Request("get", url);
        req.Send((Request request) =>
        {
            Debug.Log("El jugador compro el paquete2: " + request.response.Text);
        });
    }

    /// <summary>
    /// Stores the push notification id on the server. The id is put into the URL path as given,
    /// with no escaping.
    /// </summary>
    public void enableNotifications(int playerId, string oneSignalID)
    {
        string url = urlBase + urlEnableNotifications.Replace("@", playerId.ToString()).Replace("$", oneSignalID);
        Request req = new Request("get", url);
        req.Send((Request request) =>
        {
            Debug.Log("El jugador registro su Id de push notifications" + request.response.Text);
        });
    }
}
