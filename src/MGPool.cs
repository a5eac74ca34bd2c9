/*
 * Spawns CONEntity objects by prefab kind. createObj places them in world space and
 * createObjAsChild places them at a local position under a parent. Both take the first inactive
 * object of that kind from getFreeObj, or fall back to addObj, which names the new object after
 * its kind and files its CONEntity under it. An object becomes free again only by being
 * deactivated.
 */
using System.Collections.Generic;
using UnityEngine;

// 프리팹 풀 : 꺼진 오브젝트를 다시 쓰고, 없으면 Global._prefabDic 에서 새로 만든다
public class MGPool
{
	private Dictionary<ePrefabs, List<CONEntity>> _poolDic;

	public MGPool()
	{
		_poolDic = new Dictionary<ePrefabs, List<CONEntity>>();
	}

	public CONEntity createObj(ePrefabs inKind, Vector3 inPos)
	{
		CONEntity en = getFreeObj(inKind);

		if(en == null)
		{
			en = addObj(inKind, GameObject.Instantiate(Global._prefabDic[inKind], inPos, Quaternion.identity));
		}
		else
		{
			en._myTransform.position = inPos;
			en.setActive(true);
		}

		return en;
	}

	public CONEntity createObjAsChild(ePrefabs inKind, Vector3 inLocalPos, Transform inParent)
	{
		CONEntity en = getFreeObj(inKind);

		if(en == null)
		{
			en = addObj(inKind, GameObject.Instantiate(Global._prefabDic[inKind], inParent, false));
		}
		else
		{
			// worldPositionStays false keeps the object's local transform values under the new
			// parent, and the local position is then set below on both paths.
			en._myTransform.SetParent(inParent, false);
		}

		en._myTransform.localPosition = inLocalPos;
		en.setActive(true);

		return en;
	}

	private CONEntity getFreeObj(ePrefabs inKind)
	{
		List<CONEntity> list;
		if(_poolDic.TryGetValue(inKind, out list))
		{
			for(int i = 0; i < list.Count; i++)
			{
				// Destroyed objects compare equal to null through Unity's equality, so they are
				// skipped.
				if(list[i] != null && !list[i].gameObject.activeSelf)
				{
					return list[i];
				}
			}
		}

		return null;
	}

	private CONEntity addObj(ePrefabs inKind, GameObject inObj)
	{
		inObj.name = inKind.ToString();
		CONEntity en = inObj.GetComponent<CONEntity>();

		if(!_poolDic.ContainsKey(inKind))
		{
			_poolDic.Add(inKind, new List<CONEntity>());
		}
		_poolDic[inKind].Add(en);

		return en;
	}
}
