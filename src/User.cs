using System;

/// <summary>
/// The saved player (JSON through Newtonsoft). Table rows are not saved: the model keeps ids and
/// resolves the rows from TableManager.
/// </summary>
[Serializable]
public class User
{
    private const long StartGold = 500;
    private const int StartBallId = 1;

    public UserInfo info = new UserInfo();
    public PluginInfo pluginInfo = new PluginInfo();
    public ItemInventory inventory = new ItemInventory();
    public History history = new History();
    public StagePlay stagePlay = new StagePlay();
    public Shop shop = new Shop();
    public EventDaily eventDaily = new EventDaily();
    public EventPin100 eventPin100 = new EventPin100();
    public EventRoulette eventRoulette = new EventRoulette();
    public Option option = new Option();
    // TutorialManager.State as int (0 = not started).
    public int tutorialState = 0;

    //-----------------------------------------------------------------------
    // A new player: starting gold, full play points, stage 1, the starter ball complete and
    // equipped, and the tables' boxes and gold products.
    public void CreateFirst()
    {
        info.Gold = StartGold;
        ItemTable ball = SingletonMonoBehaviour<TableManager>.Instance.GetItem(StartBallId);
        inventory.AddItem(ball.Id, ball.Piece);
        inventory.EquipItem(ball.Id);
        shop.SyncTables();
    }

    //-----------------------------------------------------------------------
    // After loading: boxes and gold products follow the current tables.
    public void CreateBySaveData()
    {
        shop.SyncTables();
    }
}
