/*
 * Checks two helpers. Md5Sum must give lowercase hex for two fixed inputs, one of them empty.
 * NewUser must queue one GA_User item holding only the fields that were given. When no field is
 * given, it must queue nothing and log a warning to the game output.
 */
using System.Linq;
using Xunit;

public class BuildTests
{
    [Fact]
    public void Md5SumGivesTheLowercaseHexDigest()
    {
        Assert.Equal("900150983cd24fb0d6963f7d28e17f72", MD5Wrapper.Md5Sum("abc"));
        Assert.Equal("d41d8cd98f00b204e9800998ecf8427e", MD5Wrapper.Md5Sum(""));
    }

    [Fact]
    public void NewUserQueuesExactlyTheFieldsGiven()
    {
        var game = new Game();
        // The queue is static and outlives each Game, so it is emptied first for Assert.Single to
        // count only this call.
        GA_Queue.Items.Clear();
        // Only gender, friend count and platform come back as keys, so the 0 in the second place
        // must be dropped. The friend count 12 is stored as the string "12", and Female is stored
        // as the char 'F'.
        GA.API.User.NewUser(GA_User.Gender.Female, 0, 12, null, null, "linux", null, null, null, null, null);
        var (item, category) = Assert.Single(GA_Queue.Items);
        Assert.Equal(GA_Submit.CategoryType.GA_User, category);
        Assert.Equal(new[] { "friend_count", "gender", "platform" }, item.Keys.Cast<string>().OrderBy(k => k));
        Assert.Equal('F', item["gender"]);
        Assert.Equal("12", item["friend_count"]);

        GA_Queue.Items.Clear();
        GA.API.User.NewUser(GA_User.Gender.Unknown, null, null);
        Assert.Empty(GA_Queue.Items);
        Assert.Contains("[warning] GA: No data to send", game.Output);
    }
}
