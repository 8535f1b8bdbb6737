/// <summary>
/// マップの目的地ごとに派遣した回数.
/// セーブデータには [マップ][目的地] の順に入る。
/// </summary>
public class MapHakenCount
{
	private int[,] count = new int[UserData.MapNum, UserData.MokutekichiNumMax];

	public MapHakenCount()
	{
	}

	// hakensakiId は MapData.mapId（1から）
	public void AddMapHakenCount(MapScene.MapId mapId, int hakensakiId)
	{
		// Both ids count from 1, so map 1, destination 3 lands in count[0, 2].
		int i = (int)mapId - 1;
		int j = hakensakiId - 1;
		// Stops at int.MaxValue instead of wrapping to a negative count.
		if (count[i, j] < int.MaxValue) {
			count[i, j]++;
		}
	}

	// マップの目的地すべてに派遣したか
	public bool GetIsMapTouha(MapScene.MapId mapId, MapDataList mapDataList)
	{
		int i = (int)mapId - 1;
		for (int n = 0; n < mapDataList.Data.Count; n++) {
			// Returns false at the first destination never visited; an empty list gives true.
			if (count[i, mapDataList.Data[n].mapId - 1] == 0) {
				return false;
			}
		}
		return true;
	}

	/// <summary>
	/// Takes the raw 0-based indices that the save data uses.
	/// </summary>
	public int GetMapHakenCountSaveData(int i, int j)
	{
		return count[i, j];
	}

	public void SetMapHakenCountSaveData(int i, int j, int value)
	{
		count[i, j] = value;
	}
}
