/*
 * Base component for spawned battle objects. Awake caches the object, its transform and its hit
 * and attack colliders, and OnEnable resets per-spawn state so the same object can be enabled
 * again. Update runs the one-time firstUpdate hook and then moves the object by _myVelocity.
 * Subclasses override the virtual hooks and hit-data getters.
 */
using UnityEngine;

public class CONEntity : MonoBehaviour
{
    public ePrefabs _myKind;
    public eTeam _myTeam;
    public eTeam _myOppoTeam;
    public eTargetLevel _myTargetLv;

    public GameObject _myGameObject;
    public Transform _myTransform;
    public Vector3 _myVelocity;
    public float _myGeneratedYPos;

    public GameObject _attackColliderObj;
    public GameObject _beHitColliderObj;
    public UCCollider2D _attackCol;
    public UCCollider2D _beHitCol;

    public BaseHitData _hitData;
    public int _myHitCurCount;
    public bool _bExceptMe;

    private bool _bFirstUpdate;

    public virtual void Awake()
    {
        _myGameObject = gameObject;
        _myTransform = transform;

        // The be-hit collider is the child marked _bBeHit; any other collider child is the attack one.
        foreach (UCCollider2D col in GetComponentsInChildren<UCCollider2D>(true))
        {
            // Colliders are searched including inactive children; if several lack _bBeHit, the
            // last one found becomes the attack collider.
            if (col._bBeHit)
            {
                _beHitCol = col;
                _beHitColliderObj = col.gameObject;
                _beHitCol.addEntityCol(this);
            }
            else
            {
                _attackCol = col;
                _attackColliderObj = col.gameObject;
                _attackCol._myEn = this;
            }
        }
    }

    public virtual void OnEnable()
    {
        // Set here rather than in Awake, so firstUpdate runs again after every re-enable.
        _bFirstUpdate = true;
        _myVelocity = Vector3.zero;
        _myHitCurCount = 0;
    }

    void OnDisable()
    {
        cleanUpOnDisable();
    }

    public virtual void Update()
    {
        if (_bFirstUpdate)
        {
            _bFirstUpdate = false;
            firstUpdate();
        }

        // With _bExceptMe set, unscaled time keeps this entity at full speed while Time.timeScale
        // is lowered.
        if (_myVelocity != Vector3.zero)
            _myTransform.position += _myVelocity * (_bExceptMe ? Time.unscaledDeltaTime : Time.deltaTime);
    }

    // Runs on the first Update after each enable, once the creator has placed the entity.
    protected virtual void firstUpdate()
    {
        _myGeneratedYPos = _myTransform.position.y;
    }

    protected virtual void cleanUpOnDisable()
    {
    }

    public void setActive(bool bActive)
    {
        _myGameObject.SetActive(bActive);
    }

    public void setPosition(Vector3 inPos)
    {
        _myTransform.position = inPos;
        // Keeps _myGeneratedYPos in step with the new placement, the same value firstUpdate
        // records.
        _myGeneratedYPos = inPos.y;
    }

    public Vector3 getCenter()
    {
        if (_beHitCol != null)
            return _beHitCol.getCenter();
        return _myTransform.position;
    }

    public int getMaxHit()
    {
        // Goes through the virtual getHitData, so a subclass's hit data is used.
        return getHitData()._hitMaxCount;
    }

    public virtual void attackSuccess()
    {
        _myHitCurCount++;
    }

    public virtual BaseHitData getHitData()
    {
        return _hitData;
    }

    public virtual sAttackPower getAttackPower()
    {
        return _hitData._attackPower;
    }

    public virtual void OnCustomCollision(UCCollider2D inOppoCol)
    {
    }

    public virtual void slowExceptMe(bool bOnOff)
    {
        _bExceptMe = bOnOff;
    }

    // A shot: the attack collider is switched on for a new swing at the world position inPos.
    protected void shootAt(Vector3 inPos)
    {
        // Turning the object off and then on makes Unity run its OnDisable and OnEnable again even
        // if it was already active; initCol then sets it up at inPos.
        _attackColliderObj.SetActive(false);
        _attackColliderObj.SetActive(true);
        _attackCol.initCol(this, inPos);
    }

    // Callers that hold towers as CONEntity (the stage's tower slots) reach the character's init.
    public void initChar(int inLv, int enhanceLv = 0)
    {
        ((CONCharacter)this).initChar(inLv, enhanceLv);
    }

    /// <summary>
    /// The cast throws InvalidCastException when this entity is not a CONCharacter.
    /// </summary>
    public void initTower(int inLv, int enhanceLv, int reinforce1Lv = 0, int reinforce2Lv = 0)
    {
        ((CONCharacter)this).initTower(inLv, enhanceLv, reinforce1Lv, reinforce2Lv);
    }
}
