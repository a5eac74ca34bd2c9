/*
 * Computes a character's stats from its basic and growth DB rows. getCharDB, also run by the
 * constructor that takes a name, loads both rows; initData then sets the level, the enhance levels
 * and the reinforce levels. Every getter recomputes its value from these on each call. Move speed
 * alone also adds the runtime delta from _myDeltaStat, which initData resets.
 */
using System.Collections.Generic;

// A character's stats: the basic row at level 1, plus the growth row's increase per level above 1,
// times (1 + the ExtraValue enhance value * enhance level) for HP and damage (GateEnhanceVal for a base,
// MinionEnhanceVal for a minion, UnitEnhanceVal for heroes, towers and the rest), times (1 + REINFORCE_RATE * level)
// for a stat named by the tower's Reinforce1/Reinforce2 (AttackMaxCount: +1 per level).
public class MyCharacterData
{
    public const float REINFORCE_RATE = 0.1f;

    public sDeltaStat _myDeltaStat;

    private GameDataEditor.GDECharacterBasicData _baseDt;
    private GameDataEditor.GDECharacterGrowthData _growthDt;
    /// <summary>
    /// Keyed by the stat name taken from Reinforce1/Reinforce2; a stat with no entry reads as level
    /// 0 through TryGetValue, so its factor is 1.
    /// </summary>
    private Dictionary<string, int> _reinforceLvDic = new Dictionary<string, int>();

    private int _myLv = 1;
    private int _hpEnhanceLv;
    private int _powerEnhanceLv;

    public MyCharacterData()
    {
    }

    public MyCharacterData(string inIndexName)
    {
        getCharDB(inIndexName);
    }

    public void getCharDB(string inIndexName)
    {
        _baseDt = DBLoader.GetCharacterBasicData(inIndexName);
        // Find yields null if no growth row has this name; every getter that calls grow reads this
        // row.
        _growthDt = DBLoader.characterGrowthDts.Find(d => d.IndexName == inIndexName);
    }

    public void initData(int inLv, int enhanceLv, int reinforce1Lv, int reinforce2Lv, ePrefabs inKind = ePrefabs.None)
    {
        _myLv = inLv;
        _hpEnhanceLv = enhanceLv;
        // One enhance level feeds both HP and power; initEnhanceHp and initEnhancePower can set
        // them apart afterwards.
        _powerEnhanceLv = enhanceLv;
        _myDeltaStat = new sDeltaStat();

        // Cleared first so that a stat from an earlier call does not keep its level.
        _reinforceLvDic.Clear();
        // If Reinforce1 and Reinforce2 name the same stat, the second level overwrites the first.
        initReinforceData(_baseDt.Reinforce1, reinforce1Lv);
        initReinforceData(_baseDt.Reinforce2, reinforce2Lv);
    }

    public void initEnhanceHp(int enhanceLv)
    {
        _hpEnhanceLv = enhanceLv;
    }

    public void initEnhancePower(int enhanceLv)
    {
        _powerEnhanceLv = enhanceLv;
    }

    public void initReinforceData(string inStat, int inLv)
    {
        if (!string.IsNullOrEmpty(inStat))
            _reinforceLvDic[inStat] = inLv;
    }

    public string getReinforceStrData(string inStat)
    {
        int lv;
        _reinforceLvDic.TryGetValue(inStat, out lv);
        if (inStat == "AttackMaxCount")
            return string.Format("+{0}", lv);
        // The percent is lv * 10 in float arithmetic, so level 2 shows about +20%. AttackMaxCount
        // shows the flat count instead, matching getAttackMaxCount, which adds the level.
        return string.Format("+{0}%", lv * REINFORCE_RATE * 100f);
    }

    private float reinforce(string inStat, float inVal)
    {
        int lv;
        _reinforceLvDic.TryGetValue(inStat, out lv);
        // Level 0 keeps the value; level 2 gives value * 1.2.
        return inVal * (1f + REINFORCE_RATE * lv);
    }

    private float enhanceVal()
    {
        // Always reads the first ExtraValue row; Type picks which of its three factors applies.
        GameDataEditor.GDEExtraValueData ev = DBLoader.extraValDts[0];
        if (_baseDt.Type == "Base")
            return ev.GateEnhanceVal;
        if (_baseDt.Type == "Minion")
            return ev.MinionEnhanceVal;
        return ev.UnitEnhanceVal;
    }

    private float grow(float inBase, float inInc)
    {
        // Level 1 gives the base value; level 5 with base 100 and increase 20 gives 100 + 20 * 4 =
        // 180.
        return inBase + inInc * (_myLv - 1);
    }

    public GameDataEditor.GDECharacterBasicData getBaseDt()
    {
        return _baseDt;
    }

    public float getHP()
    {
        // Example: 180 grown HP with enhance value 0.1 and enhance level 2 gives 180 * 1.2 = 216,
        // then HP reinforce level 1 gives 216 * 1.1 = 237.6.
        return reinforce("HP", grow(_baseDt.HP, _growthDt.HPInc) * (1f + enhanceVal() * _hpEnhanceLv));
    }

    public float getBaseAttackDamage()
    {
        // Growth only, with no enhance or reinforce factor.
        return grow(_baseDt.AttackDamage, _growthDt.AttackDamageInc);
    }

    public float getAttackDamage()
    {
        return reinforce("AttackDamage", getBaseAttackDamage() * (1f + enhanceVal() * _powerEnhanceLv));
    }

    public float getMagicDamage()
    {
        return reinforce("MagicDamage", grow(_baseDt.MagicDamage, _growthDt.MagicDamageInc) * (1f + enhanceVal() * _powerEnhanceLv));
    }

    public float getAttackPower()
    {
        return getAttackDamage();
    }

    public float getArmor()
    {
        return reinforce("Armor", grow(_baseDt.Armor, _growthDt.ArmorInc));
    }

    public float getMagicResist()
    {
        return reinforce("MagicResist", grow(_baseDt.MagicResist, _growthDt.MagicResistInc));
    }

    public float getMoveSpeed()
    {
        // Not grown, enhanced or reinforced; only the runtime delta is added.
        return _baseDt.MoveSpeed + _myDeltaStat._deltaMoveSpeed;
    }

    public float getAttackSpeed()
    {
        // Not grown by level; only reinforcement scales it.
        return reinforce("AttackSpeed", _baseDt.AttackSpeed);
    }

    public float getAttackDelay()
    {
        return _baseDt.AttackDelay;
    }

    public float getAttackAfterDelay()
    {
        return _baseDt.AttackAfterDelay;
    }

    public float getAttackDelayRandom()
    {
        return _baseDt.AttackDelayRandom;
    }

    public float getRange()
    {
        return _baseDt.Range;
    }

    public float getRangeEnd()
    {
        return _baseDt.RangeEnd;
    }

    public float getAttackRange()
    {
        return reinforce("AttackRange", _baseDt.AttackRange);
    }

    public int getAttackMaxCount()
    {
        int lv;
        _reinforceLvDic.TryGetValue("AttackMaxCount", out lv);
        return _baseDt.AttackMaxCount + lv;
    }

    public string getAttackType()
    {
        return _baseDt.AttackType;
    }

    public string getUnitType()
    {
        return _baseDt.UnitType;
    }
}
