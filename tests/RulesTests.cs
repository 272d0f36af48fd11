/*
 * Checks rules that need no scene or Host: picture addresses, the order of answers, a game's
 * time-left text and the range of the random number.
 */
using System.Collections.Generic;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Rules that need no scene.
public class RulesTests
{
    [Fact]
    public void PictureAddressesWithAndWithoutSizeAndType()
    {
        Assert.Equal("/42/picture", Util2.GetPictureURL("42"));
        Assert.Equal("/42/picture?g&width=128&height=64&type=square", Util2.GetPictureURL("42", 128, 64, "square"));
        Util2 util = new Util2();
        Assert.Equal("/42/picture?g&redirect=false", util.GetFBPictureURL("42"));
        Assert.Equal("/42/picture?g&width=50&type=normal&redirect=false", util.GetFBPictureURL("42", 50, null, "normal"));
    }

    [Fact]
    public void AnswersSortByIdAlone()
    {
        // Ids 7, 3 and 5 with their descriptions out of order: sorting follows the id alone, and
        // any answer compares above null.
        List<Answer> answers = new List<Answer> { new Answer(7, "a", true), new Answer(3, "z", false), new Answer(5, "m", false) };
        answers.Sort();
        Assert.Equal(new[] { 3, 5, 7 }, answers.ConvertAll(a => a.getId()));
        Assert.Equal(1, answers[0].CompareTo(null));
    }

    [Theory]
    [InlineData(90L * 60 * 1000, "restan 46 horas")]
    [InlineData((47L * 60 + 10) * 60 * 1000 + 500, "restan 49 minutos")]
    [InlineData((47L * 60 + 56) * 60 * 1000 + 500, "menos de 5 min")]
    [InlineData(49L * 60 * 60 * 1000, "ya debio terminar")]
    public void TimeLeftOfAGame(long sinceLastUpdate, string shown)
    {
        Assert.Equal(shown, new ScenePrincipal().checkrestanTime(sinceLastUpdate));
    }

    [Fact]
    public void RandomNumberStaysBelowItsMax()
    {
        demo_game02 game = new demo_game02();
        HashSet<int> seen = new HashSet<int>();
        // 2000 draws with a max of 4 should hit each of 0 to 3 and nothing else.
        for (int i = 0; i < 2000; i++)
            seen.Add(game.getRandomNumber(4));
        Assert.Equal(new HashSet<int> { 0, 1, 2, 3 }, seen);
    }
}
