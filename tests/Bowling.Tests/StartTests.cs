using System.Globalization;
using System.IO;
using Xunit;

public class StartTests : Game
{
    [Fact]
    public void FirstStartWritesTheSaveAndTheIntroLeadsToTheLobby()
    {
        CultureInfo culture = CultureInfo.CurrentCulture;
        CultureInfo.CurrentCulture = new CultureInfo("fr-FR");
        try
        {
            LaunchToLobby();
        }
        finally
        {
            CultureInfo.CurrentCulture = culture;
        }

        Front<UILobby>();
        Assert.Equal("fr", User.info.Country);
        string save = File.ReadAllText(AppManager.Instance.GetLocalFileName());
        Assert.DoesNotContain("Gold", save);

        User.info.Gold = 1234;
        AppManager.Instance.SaveLocalData();
        Relaunch();
        Assert.Equal(1234, User.info.Gold);
    }

    [Fact]
    public void ADamagedSaveLeavesAFreshUser()
    {
        File.WriteAllText(Path.Combine(m_SaveFolder, "zzzz_" + GameDefine.dev + ".txt"), "not a save");
        Launch();
        Assert.Equal(1, User.info.Level);
        Front<UIIntro>();
    }
}
