// Stand-in for the game's REST server, which is not part of this code: every request myRestManager
// makes, answered in memory on 127.0.0.1 and a free port, empty at each start. Its questions come
// from questions.json beside this file (two for each category 1-6).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Threading;

public class GameServer : IDisposable
{
    class PlayerRow
    {
        public int id, life = 5, coins = 20;
        public string name, facebook_id, email, one_signal_id;
    }

    class GameRow
    {
        public int id, round = 1, winner;
        public bool finished, first_player_turn = true;
        public PlayerRow player1, player2;
        public DateTime updated = DateTime.Now;
    }

    // An answer (category > 0) or a trophy, in the order they came.
    class Mark
    {
        public int seq, game_id, player_id, round, category;
        public bool correct;
    }

    readonly List<PlayerRow> players = new List<PlayerRow>();
    readonly List<GameRow> games = new List<GameRow>();
    readonly List<Mark> answers = new List<Mark>();
    readonly List<Mark> trophies = new List<Mark>();
    readonly JsonArray questions;
    readonly System.Random random = new System.Random();
    readonly HttpListener listener = new HttpListener();
    int seq;

    /// <summary>The address to put in myRestManager.urlBase, ending in '/'.</summary>
    public string Url { get; private set; }

    public GameServer()
    {
        using (Stream data = typeof(GameServer).Assembly.GetManifestResourceStream("questions.json"))
            questions = JsonNode.Parse(data).AsArray();
        TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        int port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        Url = "http://127.0.0.1:" + port + "/";
        listener.Prefixes.Add(Url);
        listener.Start();
        new Thread(Serve) { IsBackground = true }.Start();
    }

    public void Dispose()
    {
        listener.Close();
    }

    void Serve()
    {
        while (true)
        {
            HttpListenerContext context;
            try
            {
                context = listener.GetContext();
            }
            catch (Exception)
            {
                return;
            }
            string body = new StreamReader(context.Request.InputStream).ReadToEnd();
            string[] path = context.Request.Url.AbsolutePath.Substring(1).Split('/');
            string answer;
            lock (this)
            {
                try
                {
                    answer = Route(context.Request.HttpMethod, path, body.Length > 0 ? JsonNode.Parse(body) : null);
                }
                catch (KeyNotFoundException)
                {
                    answer = null;
                }
            }
            context.Response.StatusCode = answer == null ? 404 : 200;
            byte[] bytes = Encoding.UTF8.GetBytes(answer ?? "{\"error\":\"not found\"}");
            context.Response.ContentType = "application/json";
            context.Response.OutputStream.Write(bytes, 0, bytes.Length);
            context.Response.Close();
        }
    }

    static bool Is(string[] path, params string[] pattern)
    {
        if (path.Length != pattern.Length)
            return false;
        for (int i = 0; i < path.Length; i++)
            if (pattern[i] != null && pattern[i] != path[i])
                return false;
        return true;
    }

    PlayerRow Player(string id)
    {
        return players.FirstOrDefault(p => p.id.ToString() == id) ?? throw new KeyNotFoundException();
    }

    GameRow Game(string id)
    {
        return games.FirstOrDefault(g => g.id.ToString() == id) ?? throw new KeyNotFoundException();
    }

    static int Int(JsonNode body, string key)
    {
        JsonNode value = body[key];
        if (value == null)
            return 0;
        JsonElement element = value.GetValue<JsonElement>();
        if (element.ValueKind == JsonValueKind.True)
            return 1;
        if (element.ValueKind == JsonValueKind.Number)
            return element.GetInt32();
        int number;
        int.TryParse(value.ToString(), out number);
        return number;
    }

    static JsonObject ToJson(PlayerRow p)
    {
        return new JsonObject { ["id"] = p.id, ["name"] = p.name, ["facebook_id"] = p.facebook_id, ["email"] = p.email, ["one_signal_id"] = p.one_signal_id };
    }

    static string GameJson(GameRow g)
    {
        return new JsonObject
        {
            ["game"] = new JsonObject
            {
                ["id"] = g.id, ["finished"] = g.finished, ["round"] = g.round, ["first_player_turn"] = g.first_player_turn,
                ["player1"] = ToJson(g.player1), ["player2"] = g.player2 == null ? null : ToJson(g.player2),
                ["updated_at"] = g.updated.ToString("yyyy-MM-dd HH:mm:ss")
            }
        }.ToJsonString();
    }

    GameRow NewGame(PlayerRow player1, PlayerRow player2)
    {
        GameRow game = new GameRow { id = games.Count + 1, player1 = player1, player2 = player2 };
        games.Add(game);
        return game;
    }

    // This player's answers in the game's current round, after the mark given.
    JsonObject Goals(GameRow game, PlayerRow player, int after)
    {
        List<Mark> round = answers.FindAll(a => a.game_id == game.id && a.player_id == player.id && a.round == game.round && a.seq > after);
        return new JsonObject { ["game_id"] = game.id, ["goals"] = round.Count(a => a.correct), ["sumados"] = round.Count };
    }

    string Route(string method, string[] path, JsonNode body)
    {
        if (method == "POST")
            return Post(path, body);
        if (Is(path, "player", "exists", null))
        {
            PlayerRow found = players.FirstOrDefault(p => p.facebook_id == path[2]);
            return found == null ? "0" : found.id.ToString();
        }
        if (Is(path, "games", null, "allgames"))
        {
            PlayerRow player = Player(path[1]);
            List<GameRow> mine = games.FindAll(g => g.player1 == player || g.player2 == player);
            JsonArray list = new JsonArray(), won = new JsonArray(), goals = new JsonArray(), goals2 = new JsonArray();
            foreach (GameRow game in mine)
            {
                list.Add(JsonNode.Parse(GameJson(game))["game"].DeepClone());
                foreach (Mark t in trophies.FindAll(t => t.game_id == game.id))
                    won.Add(new JsonObject { ["id"] = game.id, ["player_id"] = t.player_id, ["category_id"] = t.category });
                goals.Add(Goals(game, player, 0));
                Mark last = trophies.LastOrDefault(t => t.game_id == game.id && t.player_id == player.id);
                goals2.Add(Goals(game, player, last == null ? 0 : last.seq));
            }
            return new JsonObject
            {
                ["games"] = list, ["trophies"] = won, ["goals"] = goals, ["goals2"] = goals2,
                ["life"] = new JsonObject { ["life"] = player.life }, ["coins"] = new JsonObject { ["coins"] = player.coins }
            }.ToJsonString();
        }
        if (Is(path, "games", null, "roundup"))
        {
            GameRow game = Game(path[1]);
            game.round++;
            game.updated = DateTime.Now;
            return GameJson(game);
        }
        if (Is(path, "games", "win", null, null))
        {
            GameRow game = Game(path[2]);
            PlayerRow player = Player(path[3]);
            game.finished = true;
            game.winner = player.id;
            game.updated = DateTime.Now;
            player.coins += 10;
            return GameJson(game);
        }
        if (Is(path, "games", "lose", null))
        {
            GameRow game = Game(path[2]);
            game.finished = true;
            game.winner = 0;
            game.updated = DateTime.Now;
            return GameJson(game);
        }
        if (Is(path, "question_record", null, "player_stats"))
        {
            PlayerRow player = Player(path[1]);
            List<GameRow> over = games.FindAll(g => g.finished && (g.player1 == player || g.player2 == player));
            JsonArray byCategory = new JsonArray();
            foreach (IGrouping<int, Mark> category in answers.Where(a => a.player_id == player.id).GroupBy(a => a.category).OrderBy(c => c.Key))
                byCategory.Add(new JsonObject { ["category_id"] = category.Key, ["total"] = category.Count(), ["correct"] = category.Count(a => a.correct) });
            return new JsonObject
            {
                ["wins"] = over.Count(g => g.winner == player.id),
                ["loses"] = over.Count(g => g.winner != 0 && g.winner != player.id),
                ["forfeits"] = over.Count(g => g.winner == 0),
                ["answers"] = byCategory
            }.ToJsonString();
        }
        if (Is(path, "game_winners", "record"))
        {
            JsonArray winners = new JsonArray();
            foreach (PlayerRow p in players.Where(p => games.Any(g => g.winner == p.id)).OrderByDescending(p => games.Count(g => g.winner == p.id)))
                winners.Add(new JsonObject { ["id"] = p.id, ["name"] = p.name, ["gameWins"] = games.Count(g => g.winner == p.id) });
            return new JsonObject { ["winners"] = winners }.ToJsonString();
        }
        if (Is(path, "questions", "random", null))
        {
            List<JsonNode> ofCategory = questions.Where(q => q["category_id"].ToString() == path[2]).ToList();
            if (ofCategory.Count == 0)
                return null;
            return ofCategory[random.Next(ofCategory.Count)].ToJsonString();
        }
        if (Is(path, "player_coins", null, null, "add") || Is(path, "player_coins", null, null, "use"))
        {
            PlayerRow player = Player(path[1]);
            player.coins += (path[3] == "add" ? 1 : -1) * int.Parse(path[2]);
            return player.coins.ToString();
        }
        if (Is(path, "player_lives", "lifeup", null, null))
        {
            PlayerRow player = Player(path[2]);
            player.life += int.Parse(path[3]);
            return player.life.ToString();
        }
        if (Is(path, "player_lives", "buypack1", null) || Is(path, "player_lives", "buypack2", null))
        {
            PlayerRow player = Player(path[2]);
            bool one = path[1] == "buypack1";
            player.life += one ? 1 : 5;
            player.coins -= one ? 5 : 20;
            return player.life.ToString();
        }
        if (Is(path, "player", "activate_push", null, null))
        {
            PlayerRow player = Player(path[2]);
            player.one_signal_id = path[3];
            return ToJson(player).ToJsonString();
        }
        return null;
    }

    string Post(string[] path, JsonNode body)
    {
        if (Is(path, "players"))
        {
            PlayerRow player = new PlayerRow
            {
                id = players.Count + 1, name = (string)body["name"], facebook_id = (string)body["facebook_id"], email = (string)body["email"]
            };
            players.Add(player);
            return new JsonObject
            {
                ["player"] = ToJson(player), ["life"] = new JsonObject { ["life"] = player.life }, ["coins"] = new JsonObject { ["coins"] = player.coins }
            }.ToJsonString();
        }
        if (Is(path, "player", "friends"))
        {
            string[] ids = ((string)body["amigos"]).Split(',');
            JsonArray found = new JsonArray();
            foreach (PlayerRow p in players.Where(p => ids.Contains(p.facebook_id)))
                found.Add(new JsonObject { ["id"] = p.id, ["facebook_id"] = p.facebook_id, ["name"] = p.name });
            return new JsonObject { ["amigos"] = found }.ToJsonString();
        }
        if (Is(path, "games"))
        {
            PlayerRow player = Player(Int(body, "player1_id").ToString());
            GameRow game = games.FirstOrDefault(g => !g.finished && g.player2 == null && g.player1 != player);
            if (game == null)
                game = NewGame(player, null);
            else
                game.player2 = player;
            game.updated = DateTime.Now;
            player.life--;
            return GameJson(game);
        }
        if (Is(path, "games", "friend"))
        {
            PlayerRow player = Player(Int(body, "player1_id").ToString());
            GameRow game = NewGame(player, Player(Int(body, "player2_id").ToString()));
            player.life--;
            return GameJson(game);
        }
        if (Is(path, "question_record"))
        {
            GameRow game = Game(Int(body, "game_id").ToString());
            JsonNode question = questions.FirstOrDefault(q => (int)q["id"] == Int(body, "question_id")) ?? throw new KeyNotFoundException();
            Mark answer = new Mark
            {
                seq = ++seq, game_id = game.id, player_id = Player(Int(body, "player_id").ToString()).id,
                round = Int(body, "round"), category = (int)question["category_id"], correct = Int(body, "was_correct") == 1
            };
            answers.Add(answer);
            if (!answer.correct)
            {
                game.first_player_turn = !game.first_player_turn;
                if (game.first_player_turn)
                    game.round++;
            }
            game.updated = DateTime.Now;
            return new JsonObject { ["question_record"] = body.DeepClone() }.ToJsonString();
        }
        if (Is(path, "game_trophies"))
        {
            GameRow game = Game(Int(body, "game_id").ToString());
            trophies.Add(new Mark { seq = ++seq, game_id = game.id, player_id = Player(Int(body, "player_id").ToString()).id, category = Int(body, "category_id") });
            game.updated = DateTime.Now;
            return new JsonObject { ["game_trophy"] = body.DeepClone() }.ToJsonString();
        }
        return null;
    }
}
