using System.Collections.Generic;
using System.Text.Json;
using UnityEngine;

/// <summary>
/// Ship and bullet tables, read from Resources Data/ShipTable and Data/BulletTable (JSON arrays of
/// ShipData and BulletData rows, in shop order).
/// </summary>
public class ConfigData
{
    private static List<ShipData> shipList;
    private static List<BulletData> bulletList;

    public static void InitData()
    {
        shipList = LoadTable<ShipData>("Data/ShipTable");
        bulletList = LoadTable<BulletData>("Data/BulletTable");
    }

    private static List<T> LoadTable<T>(string path)
    {
        TextAsset table = Resources.Load<TextAsset>(path);
        return JsonSerializer.Deserialize<List<T>>(table.text, new JsonSerializerOptions { IncludeFields = true });
    }

    public static List<ShipData> GetShipDataList()
    {
        // A scene started without the loading scene still finds the tables.
        if (shipList == null)
        {
            InitData();
        }
        return shipList;
    }

    public static List<BulletData> GetBulletDataList()
    {
        if (bulletList == null)
        {
            InitData();
        }
        return bulletList;
    }

    /// <summary>
    /// Null when no ship has that ID.
    /// </summary>
    public static ShipData GetShipDataById(string id)
    {
        return GetShipDataList().Find(s => s.ID == id);
    }

    public static BulletData GetBulletDataById(string id)
    {
        return GetBulletDataList().Find(b => b.ID == id);
    }
}
