/*
 * Reads each static data table once from a JSON text asset into a list and serves lookups from
 * those lists. Init must run before any getter, since every list stays null until then. Each
 * lookup scans its list for the first row with a matching key, so a duplicated key resolves to the
 * row that comes first, which for multi tables is the first in sorted order. The list getters hand
 * out the stored list itself, so a caller that edits it changes what every later lookup sees.
 */
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using UnityEngine;

/// <summary>
/// Loads the static data tables (Resources "Table/<RowClass>", JSON arrays of rows) and looks rows up.
/// Getters return null when no row matches.
/// </summary>
public class TableManager : SingletonMonoBehaviour<TableManager>
{
    private List<MultiTable> m_Multies = null;
    private List<StageTable> m_Stages = null;
    private List<SinglePin100Table> m_Pin100s = null;
    private List<LevelTable> m_Levels = null;
    private List<ItemTable> m_Items = null;
    private List<BoxTable> m_Boxes = null;
    private List<GoldProductTable> m_GoldProducts = null;
    private List<PackageTable> m_Packages = null;
    private List<EventDailyTable.Day> m_EventDaily = null;
    private List<RouletteTable> m_Roulettes = null;
    private List<CommonTable> m_Commons = null;

    //-----------------------------------------------------------------------
    public override void Init()
    {
        // Lowest tier first: callers keep the last table the player qualifies for.
        m_Multies = Load<MultiTable>("MultiTable").OrderBy(x => x.limitLv).ThenBy(x => x.fee).ToList();
        // Unlike the multi tables, these lists keep the row order of their JSON files.
        m_Stages = Load<StageTable>("StageTable");
        m_Pin100s = Load<SinglePin100Table>("SinglePin100Table");
        m_Levels = Load<LevelTable>("LevelTable");
        m_Items = Load<ItemTable>("ItemTable");
        m_Boxes = Load<BoxTable>("BoxTable");
        m_GoldProducts = Load<GoldProductTable>("GoldProductTable");
        m_Packages = Load<PackageTable>("PackageTable");
        // The event table's rows are deserialized as its nested Day type, so the list holds one
        // entry per day.
        m_EventDaily = Load<EventDailyTable.Day>("EventDailyTable");
        m_Roulettes = Load<RouletteTable>("RouletteTable");
        m_Commons = Load<CommonTable>("CommonTable");
    }

    //-----------------------------------------------------------------------
    private List<T> Load<T>(string name)
    {
        // The asset path is the folder prefix plus the table name, so the table name must match
        // the asset file name.
        TextAsset asset = Resources.Load<TextAsset>("Table/" + name);
        // The whole file is read as one JSON array and deserialized straight into a list of row
        // objects.
        return JsonConvert.DeserializeObject<List<T>>(asset.text);
    }

    //-----------------------------------------------------------------------
    public List<MultiTable> GetMulties()
    {
        // Returned in limitLv-then-fee order. For example, rows (limitLv 5, fee 100), (1, 500) and
        // (1, 200) come back as (1, 200), (1, 500), (5, 100).
        return m_Multies;
    }

    //-----------------------------------------------------------------------
    public MultiTable GetMulti(int id)
    {
        return m_Multies.Find(x => x.id == id);
    }

    //-----------------------------------------------------------------------
    public MultiTable GetMultiFirst()
    {
        // This is the first row after sorting, i.e. the lowest level requirement and, among those,
        // the lowest fee; in the example above, (1, 200). It is null only when the table has no
        // rows.
        return m_Multies.FirstOrDefault();
    }

    //-----------------------------------------------------------------------
    public SinglePin100Table GetPin100(int id)
    {
        return m_Pin100s.Find(x => x.id == id);
    }

    //-----------------------------------------------------------------------
    public StageTable GetStage(int id)
    {
        return m_Stages.Find(x => x.id == id);
    }

    //-----------------------------------------------------------------------
    public int GetMaxStage()
    {
        // This is the highest id, not the row count, so gaps in the ids do not change it. LINQ Max
        // throws when the sequence is empty, so the stage table needs at least one row.
        return m_Stages.Max(x => x.id);
    }

    //-----------------------------------------------------------------------
    public LevelTable GetLevel(int level)
    {
        // Matched on the row's Level value, not on its position in the list.
        return m_Levels.Find(x => x.Level == level);
    }

    //-----------------------------------------------------------------------
    public ItemTable GetItem(int id)
    {
        return m_Items.Find(x => x.Id == id);
    }

    //-----------------------------------------------------------------------
    public List<ItemTable> GetItems()
    {
        return m_Items;
    }

    //-----------------------------------------------------------------------
    public BoxTable GetBox(int id)
    {
        return m_Boxes.Find(x => x.id == id);
    }

    //-----------------------------------------------------------------------
    public List<BoxTable> GetBoxes()
    {
        return m_Boxes;
    }

    //-----------------------------------------------------------------------
    public GoldProductTable GetGoldProduct(int id)
    {
        return m_GoldProducts.Find(x => x.id == id);
    }

    //-----------------------------------------------------------------------
    public List<GoldProductTable> GetGoldProducts()
    {
        return m_GoldProducts;
    }

    //-----------------------------------------------------------------------
    public PackageTable GetPackage(int id)
    {
        return m_Packages.Find(x => x.id == id);
    }

    //-----------------------------------------------------------------------
    public List<PackageTable> GetPackages()
    {
        return m_Packages;
    }

    //-----------------------------------------------------------------------
    public List<EventDailyTable.Day> GetEventDaily()
    {
        return m_EventDaily;
    }

    //-----------------------------------------------------------------------
    public RouletteTable GetRoulette(int number)
    {
        // Matched on pickNum rather than on an id.
        return m_Roulettes.Find(x => x.pickNum == number);
    }

    //-----------------------------------------------------------------------
    public float GetCommon(CommonId id)
    {
        // Reads the value field straight from the row that matches the id.
        return m_Commons.Find(x => x.id == id).value;
    }
}
