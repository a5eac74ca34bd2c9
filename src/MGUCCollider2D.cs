using UnityEngine;
using System.Collections.Generic;

// Collision manager: each frame every active attack or heal collider is tested against the active
// be-hit colliders of the team it targets, and the entity hit gets OnCustomCollision once per swing.
public class MGUCCollider2D : MonoBehaviour
{
    private static List<UCCollider2D> _attackColList = new List<UCCollider2D>();
    private static List<UCCollider2D> _beHitColList = new List<UCCollider2D>();

    void Awake()
    {
        GameSceneClass._gColManager = this;
    }

    public static void addCol(UCCollider2D inCol)
    {
        if (inCol._bBeHit)
            _beHitColList.Add(inCol);
        else
            _attackColList.Add(inCol);
    }

    public static void removeCol(UCCollider2D inCol)
    {
        _attackColList.Remove(inCol);
        _beHitColList.Remove(inCol);
    }

    void Update()
    {
        UCCollider2D[] attackCols = _attackColList.ToArray();
        UCCollider2D[] beHitCols = _beHitColList.ToArray();

        foreach (UCCollider2D atkCol in attackCols)
        {
            if (atkCol._myEn == null)
                continue;

            eTeam targetTeam = atkCol.getTargetTeam();
            foreach (UCCollider2D hitCol in beHitCols)
            {
                // A hit may switch colliders off (death, end of swing), so both are checked each time.
                if (!atkCol.gameObject.activeInHierarchy)
                    break;
                if (!hitCol.gameObject.activeInHierarchy || hitCol._myEn == null || hitCol._myEn._myTeam != targetTeam)
                    continue;

                if (atkCol.isOverlap(hitCol) && atkCol.firstMeet(hitCol))
                    hitCol._myEn.OnCustomCollision(atkCol);
            }
        }
    }
}
