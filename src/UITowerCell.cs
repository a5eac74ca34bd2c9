/*
 * SetCell marks an unowned tower as buildable and shows the lock only when the grade below it is
 * also unowned, then restarts its Spine view looping Idle; RemoveCell resets the name to "null"
 * and hides both.
 */
using UnityEngine;
using UnityEngine.UI;
using Spine.Unity;

/// <summary>
/// 타워 건설 팝업의 칸 하나. _have는 아직 짓지 않아 지을 수 있는 타워, _lock은 아랫 등급을 먼저 지어야 하는 타워.
/// </summary>
public class UITowerCell : MonoBehaviour
{
	public Button _btn;
	public SkeletonGraphic _spine;
	public GameObject _lock;
	public UIBuildTower _csBuildTower;

	public int _idx;
	public int _needGemIdx;
	public string _indexName = "null";
	public bool _have;

	public void SetCell(string indexName)
	{
		_indexName = indexName;
		TowerData td = UserData._myTowerData[(ePrefabs)System.Enum.Parse(typeof(ePrefabs), indexName)];
		_have = !td._bOwned;

		bool prevOwned = true;
		if (td._starGrade > 1)
		{
			// The name's last character is replaced by the lower grade, so a grade-3 name ending
			// in 3 looks up the same name ending in 2; grade 1 skips the check.
			string prevName = indexName.Substring(0, indexName.Length - 1) + (td._starGrade - 1);
			prevOwned = UserData._myTowerData[(ePrefabs)System.Enum.Parse(typeof(ePrefabs), prevName)]._bOwned;
		}
		_lock.SetActive(_have && !prevOwned);

		_spine.gameObject.SetActive(true);
		_spine.skeletonDataAsset = Global._SSdDic[indexName];
		_spine.startingAnimation = "Idle";
		_spine.startingLoop = true;
		_spine.Initialize(true);
	}

	public void RemoveCell()
	{
		_indexName = "null";
		_have = false;
		_lock.SetActive(false);
		_spine.gameObject.SetActive(false);
	}
}
