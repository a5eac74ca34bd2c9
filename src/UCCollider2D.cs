using UnityEngine;
using System.Collections.Generic;

// The game's own 2D hit area: a rectangle of _size around the object's position plus _center,
// mirrored with the entity's facing. MGUCCollider2D tests the active ones every frame.
public class UCCollider2D : MonoBehaviour
{
    public eCollisionTag _myColTag;
    public CONEntity _myEn;
    public bool _bBeHit;
    public Vector2 _center;
    public Vector2 _size = Vector2.one;

    private List<UCCollider2D> _hitList = new List<UCCollider2D>();
    private bool _bAtPos;
    private Vector3 _atPos;

    void OnEnable()
    {
        MGUCCollider2D.addCol(this);
    }

    void OnDisable()
    {
        MGUCCollider2D.removeCol(this);
    }

    // Starts a new swing: the team half of the tag follows the entity, and each be-hit collider may
    // be met once again.
    public void initCol(CONEntity inEn)
    {
        _myEn = inEn;
        _hitList.Clear();
        _bAtPos = false;

        bool bHeal = _myColTag == eCollisionTag.HealTeam1 || _myColTag == eCollisionTag.HealTeam2;
        if (inEn._myTeam == eTeam.Team1)
            _myColTag = bHeal ? eCollisionTag.HealTeam1 : eCollisionTag.AttackTeam1;
        else
            _myColTag = bHeal ? eCollisionTag.HealTeam2 : eCollisionTag.AttackTeam2;
    }

    public void initCol(CONEntity inEn, Vector3 inPos)
    {
        initCol(inEn);
        _bAtPos = true;
        _atPos = inPos;
    }

    public void addEntityCol(CONEntity inEn)
    {
        _myEn = inEn;
    }

    public eTeam getTargetTeam()
    {
        if (_myColTag == eCollisionTag.AttackTeam2 || _myColTag == eCollisionTag.HealTeam1)
            return eTeam.Team1;
        return eTeam.Team2;
    }

    public Vector3 getCenter()
    {
        if (_bAtPos)
            return _atPos;

        Vector3 pos = transform.position;
        float dir = _myEn != null ? _myEn._myTransform.localScale.x : 1f;
        return new Vector3(pos.x + _center.x * dir, pos.y + _center.y, pos.z);
    }

    public bool isOverlap(UCCollider2D inCol)
    {
        Vector3 a = getCenter();
        Vector3 b = inCol.getCenter();
        return Mathf.Abs(a.x - b.x) * 2f <= _size.x + inCol._size.x && Mathf.Abs(a.y - b.y) * 2f <= _size.y + inCol._size.y;
    }

    // True only the first time this swing meets inCol.
    public bool firstMeet(UCCollider2D inCol)
    {
        if (_hitList.Contains(inCol))
            return false;
        _hitList.Add(inCol);
        return true;
    }
}
