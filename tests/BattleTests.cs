/*
 * Drives the battle scene frame by frame and checks its rules from the outside. Open writes saved
 * progress into PlayerPrefEx, builds the UI roots and managers, runs one frame, then caches the
 * game and stage managers that every test reads, so each test calls Open first; a second Open in
 * one test comes after Restart. StartWave, Frames and Scene come from TestWorld. Most assertions
 * follow a frame loop with a cap, which waits for a state change without hanging. KillWave, Spawn
 * and Hit let a test cause kills and blows directly instead of waiting for the battle to produce
 * them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using EnumGame;
using UIRootGames;
using UIRootTopBars;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class BattleTests : TestWorld
{
	UIRootTopBar _top;
	UIRootGame _game;
	MGGame _mg;
	MGStage _st;

	// Saved progress (wave, decks, bowman level, barracks built), the boot object, then the main scene:
	// lobby, top bar with currencies, battle UI (off) and the battle managers, and one frame (MGGame.Start).
	void Open(int wave, int bowLv, bool barracks, ePrefabs[] heroes, params ePrefabs[] towers)
	{
		DBLoader.Load();
		// Current and best wave are both set to the requested wave, so a clear that advances the
		// wave also raises the saved best (checked after the clear).
		PlayerPrefEx.setClass("_myWaveData", new WaveData { idx = wave, _myBestWaveIdx = wave, monLevel = 1, groupMaxCount = 3, groupPtrnType = 1, monSpwanType = 1 });
		PlayerPrefEx.setList("_myHeroDeckList", new List<ePrefabs>(heroes));
		// The tower deck always has six slots: three towers given gives three None entries
		// appended. More than six towers would make Enumerable.Repeat throw for a negative count.
		PlayerPrefEx.setList("_myTowerDeckList", towers.Concat(Enumerable.Repeat(ePrefabs.None, 6 - towers.Length)).ToList());
		PlayerPrefEx.setClass("_BowManData", new MinionData { lv = bowLv });
		// Only written when barracks is true, so a test that wants other upgrades (the mana tree
		// test) sets _upgradeData itself before calling Open and passes false.
		if (barracks) PlayerPrefEx.setDic("_upgradeData", new Dictionary<string, int> { { "bldg_barrack_01", 1 }, { "bldg_barrack_02", 1 }, { "bldg_barrack_03", 1 } });
		new GameObject("GameAwake").AddComponent<UIGameAwake>();

		UIRoot root = Scene<UIRoot>(null, r => r.gameObject.AddComponent<CanvasScaler>());
		// The init lambda registers the lobby in GameSceneClass._gLobbyUiRoot and gives it two
		// face images before InitHerosUiData is called on the returned lobby.
		Scene<UIRootLobby>(root.transform, l => { l.heroFaceImgObjs = new[] { Scene<Image>(l.transform), Scene<Image>(l.transform) }; GameSceneClass._gLobbyUiRoot = l; }, false).InitHerosUiData();
		_top = Scene<UIRootTopBar>(root.transform, t => t._buffBarObj = Scene<UIEtcBuffBar>(t.transform));
		Scene<UIhowCurrencys.UIShowCurrency>(_top.transform);
		_game = Scene<UIRootGame>(root.transform, g =>
		{
			UIEtcAutoSkillButton b = Scene<UIEtcAutoSkillButton>(g.transform, a => a.gameObject.AddComponent<Image>());
			// Wiring the button to ToggleAutoSkill lets the tests press it through onClick.Invoke,
			// the same path a tap takes.
			b.gameObject.AddComponent<Button>().onClick.AddListener(b.ToggleAutoSkill);
			g._autoSkillBtn = b.GetComponent<Button>();
		}, false);
		Managers();
		Frames(1);
		// The managers are read only after the frame has run, so _mg and _st are not valid before
		// Open returns.
		_mg = GameSceneClass._gMGGame;
		_st = _mg._gStageManager;
	}

	/// <summary>
	/// Pooled objects stay in the scene when inactive, so counting only active ones gives the live
	/// entities; a monster put back in the pool drops out of these arrays.
	/// </summary>
	static T[] All<T>() where T : CONEntity { return UnityEngine.Object.FindObjectsOfType<T>().Where(e => e.gameObject.activeInHierarchy).ToArray(); }

	/// <summary>
	/// Maps empty slots to None so slot arrays with gaps can be compared to a plain list of kinds.
	/// </summary>
	static ePrefabs Kind(CONEntity e) { return e == null ? ePrefabs.None : e._myKind; }

	/// <summary>
	/// One hit per swing, so a single call deals exactly one blow of the given power.
	/// </summary>
	static BaseHitData Hit(float power, eHitType type = eHitType.Normal) { return new BaseHitData { _attackPower = new sAttackPower(power), _hitType = type, _hitMaxCount = 1 }; }

	CONCharacter Spawn(ePrefabs kind, eTeam team, Vector3 pos)
	{
		// The cast throws if the team manager returns an entity that is not a character.
		CONCharacter c = (CONCharacter)_mg._gTeamManager.createTeamCharacter(kind, team);
		c.setPosition(pos);
		return c;
	}

	// Kills every wave monster that is up (its first update done) until the kills end the stage.
	void KillWave()
	{
		// The 1200-frame cap ends the loop even if the stage never finishes, so callers check the
		// result themselves. A monster is skipped while its status is still None (not yet updated)
		// or while it is already dying, so each one takes one killing blow.
		for (int i = 0; i < 1200 && Global._bDuringStage; i++)
		{
			foreach (CONMonster m in All<CONMonster>())
				if (m._myTeam == eTeam.Team2 && m._myCurHP > 0 && m.getStatus() != eCharacterStatus.None && m.getStatus() != eCharacterStatus.Death && m.getStatus() != eCharacterStatus.DeathAway)
					m.getDamage(new sAttackPower(1e6f));
			Frames(1);
		}
	}

	// Jobs

	[Fact]
	public void StageIsSetUpForTheSavedDeckAndAWaveIsFoughtThroughTheFrameLoop()
	{
		// Bowman level 3 fills three bowman slots, as the next assertions check; the None in the
		// middle of the tower list stays an empty slot.
		Open(1, 3, true, new[] { ePrefabs.Paladin, ePrefabs.Hunter }, ePrefabs.RedTower1, ePrefabs.None, ePrefabs.BlueTower1);
		CONBoss gate = (CONBoss)_st._baseEn[0];
		Assert.True(gate.gameObject.activeSelf && !_st._baseEn[1].gameObject.activeSelf);
		Assert.Equal(3000f, GamePlayData._baseMaxHp);
		Assert.Equal(ePrefabs.BaseDeco, _st._baseDeco._myKind);
		Assert.Equal(new[] { ePrefabs.MinionHumanBow, ePrefabs.MinionHumanBow, ePrefabs.MinionHumanBow, ePrefabs.None }, _st._bowmanEn.Take(4).Select(Kind));
		Assert.Equal(new[] { ePrefabs.RedTower1, ePrefabs.None, ePrefabs.BlueTower1, ePrefabs.None }, _st._equipTowerEn.Take(4).Select(Kind));
		Assert.Equal(new Vector3(3.28f, 7.35f, 11f), _st._equipTowerEn[2]._myTransform.position);
		Assert.Same(_mg._gHeroManager.getHero(ePrefabs.Hunter, eTeam.Team1), _st._equipHeroEn[1]);
		Assert.Equal(ePrefabs.Paladin, _st._equipHeroEn[0]._myKind);
		// The three barracks upgrades from Open give exactly one footman, one bombman and one
		// catapult.
		Assert.Equal(new[] { 1, 1, 1 }, new[] { _st._footManEn, _st._bombmanEn, _st._catapultEn }.Select(a => a.Count(e => e != null)));
		// Before the wave starts only the player's side exists.
		Assert.All(All<CONCharacter>(), c => Assert.Equal(eTeam.Team1, c._myTeam));

		StartWave(_top, _game);
		Frames(2);
		Assert.True(Global._bDuringStage);
		Assert.Equal(eCharacterStatus.Move, _st._equipHeroEn[0].GetComponent<CONHero>().getStatus());
		Assert.Equal(4, All<CONMonster>().Length);
		Assert.All(All<CONMonster>(), m => Assert.Equal(eTeam.Team2, m._myTeam));

		// Each frame is 1/30 s, so the cap of 6000 frames allows 200 s of play; the loop ends as
		// soon as the wave index moves past 1.
		for (int i = 0; i < 6000 && UserData._myWaveData.idx == 1; i++) Frames(1, 1f / 30f);
		Assert.Equal(12, MGGameStatistics._instance.checkKillMonster());
		Assert.Equal(2, UserData._myWaveData.idx);
		Assert.Equal(2, PlayerPrefEx.getClass<WaveData>("_myWaveData")._myBestWaveIdx);
		Assert.True(gate._myCurHP > 0);
		Assert.Empty(All<CONMonster>());
	}

	[Fact]
	public void HitsLowerHpThroughTheCollisionPath()
	{
		Open(1, 1, false, new ePrefabs[0]);
		CONBoss gate = (CONBoss)_st._baseEn[0];
		CONCharacter gob = Spawn(ePrefabs.MonGoblin, eTeam.Team2, gate._myTransform.position + new Vector3(0.5f, 0, 0));
		// Waits until both blows have landed: the goblin has lost HP and the gate has too, capped
		// at 300 frames.
		for (int i = 0; i < 300 && (gob._myCurHP == 100f || GamePlayData._baseCurHp == 3000f); i++) Frames(1);

		// The bowman's shot (12) on the goblin's armour 5; the goblin's swing (10) on the gate's armour 20.
		Assert.Equal(100f - 12f * 100f / 105f, gob._myCurHP, 3);
		// Worked: 10 × 100 / 120 ≈ 8.333, so the base HP becomes about 2991.667; the gate's own HP
		// mirrors the shared base HP.
		Assert.Equal(3000f - 10f * 100f / 120f, GamePlayData._baseCurHp, 2);
		Assert.Equal(GamePlayData._baseCurHp, gate._myCurHP);
		// The goblin hit only the gate, so the bowman keeps its full 120 HP.
		Assert.Equal(120f, _st._bowmanEn[0].GetComponent<CONCharacter>()._myCurHP);

		// The bowmen search again every fourth frame while the goblin is at the gate; every watcher they start ends with it.
		var routines = (System.Collections.IList)typeof(MovementEffects.Timing).GetField("_routines", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
		Func<int> watchers = () => routines.Cast<object>().Count(r => r.GetType().GetField("body").GetValue(r).GetType().Name.Contains("checkTargetChar"));
		Frames(60);
		Assert.True(watchers() > 3);
		gob.getDamage(new sAttackPower(1e6f));
		// The goblin leaves the scene only after its death plays out, hence the wait for it to go
		// inactive; the extra frame lets the watchers run once more and end.
		for (int i = 0; i < 300 && gob.gameObject.activeSelf; i++) Frames(1);
		Frames(1);
		Assert.Equal(0, watchers());
	}

	[Fact]
	public void DefeatedTeamIsFoundByCheckWinTeamAndTheClearRewardIsPaid()
	{
		// Wave 5 with one hero; the currency snapshot is taken before the wave so the assertions
		// measure only this wave's reward.
		Open(5, 1, false, new[] { ePrefabs.Paladin });
		double gold = UserData._myRealGold;
		int jewel = UserData._myJewel, wood = UserData._myWood, exp = UserData._talExp;
		StartWave(_top, _game);
		KillWave();

		Assert.Equal(21, MGGameStatistics._instance.checkKillMonster());
		Assert.Equal("5 WAVE CLEAR", _game._winText.text);
		// Worked: 100 + 4 × 30 = 220 gold, the same sum the saved gold is checked against after
		// the result frames.
		Assert.Equal(gold + 100 + 4 * 30, UserData._myRealGold);
		Assert.Equal(new[] { jewel + 50, wood + 50 }, new[] { UserData._myJewel, UserData._myWood });
		// The experience gain varies within 10 to 20, so it is checked by range and then matched
		// against the recorded reward.
		Assert.InRange(UserData._talExp - exp, 10, 20);
		Assert.Equal(UserData._talExp - exp, UserData._rewardExp);
		// Right after the clear the wave index has not moved yet; it advances and is saved only
		// once the 130 result frames have run.
		Assert.Equal(5, UserData._myWaveData.idx);

		Frames(130);
		Assert.Equal(6, UserData._myWaveData.idx);
		Assert.Equal(6, PlayerPrefEx.getClass<WaveData>("_myWaveData")._myBestWaveIdx);
		Assert.Equal(1, UserData._myAutoBalData.winCount);
		Assert.Equal(gold + 220, double.Parse(PlayerPrefEx.getString("_myRealGold")));
	}

	[Fact]
	public void AutoSkillCastsWhenWpCoversTheCost()
	{
		Open(15, 1, false, new[] { ePrefabs.Paladin });
		CONHero hero = _mg._gHeroManager.getHero(ePrefabs.Paladin, eTeam.Team1);
		StartWave(_top, _game);
		// Turned on and off again, the loop stops: WP that covers the cost casts nothing.
		_game._autoSkillBtn.onClick.Invoke();
		_game._autoSkillBtn.onClick.Invoke();
		Frames(60);
		GamePlayData._wpDic[eTeam.Team1] = 4f;
		// With auto skill off, WP of 4 left for a frame starts no cast.
		Frames(1);
		Assert.Equal(eCharacterStatus.Move, hero.getStatus());
		GamePlayData._wpDic[eTeam.Team1] = 0f;
		_game._autoSkillBtn.onClick.Invoke();
		// The switch is stored in PlayerPrefEx at once, so it survives a restart.
		Assert.Equal(1, PlayerPrefEx.getInt("_autoSkillOnOff"));
		Frames(60);
		Assert.Equal(eCharacterStatus.Move, hero.getStatus());

		GamePlayData._wpDic[eTeam.Team1] = 2.9f;
		Frames(1);
		// 2.9 WP is below the cost, so nothing is cast.
		Assert.Equal(eCharacterStatus.Move, hero.getStatus());
		GamePlayData._wpDic[eTeam.Team1] = 4f;
		Frames(1);
		Assert.Equal(eCharacterStatus.SkillReady, hero.getStatus());
		// Worked: 4 WP minus the remaining 1 gives a cost of 3, which is also why 2.9 was not
		// enough.
		Assert.Equal(1f, GamePlayData._wpDic[eTeam.Team1], 3);
		// The hero goes from SkillReady to Skill on its own; the loop waits for that, up to 300
		// frames.
		for (int i = 0; i < 300 && hero.getStatus() != eCharacterStatus.Skill; i++) Frames(1);
		Assert.Equal(eCharacterStatus.Skill, hero.getStatus());

		// Auto skill kept on with no hero in the deck: the battle runs on.
		Restart();
		Open(15, 1, false, new ePrefabs[0]);
		StartWave(_top, _game);
		Frames(2);
		Assert.True(Global._bDuringStage);
	}

	[Fact]
	public void AutoManaChargesWpByTheManaTreeAndItemSpeedOnlyInAWaveThatHasIt()
	{
		// One auto-mana charge and one of each speed charge, Mana Speed upgraded 4 times (5 % each), auto battle on so the next wave starts by itself.
		PlayerPrefEx.setInt("_autoManaCnt", 1);
		PlayerPrefEx.setInt("_speed2Cnt", 1);
		PlayerPrefEx.setInt("_speed3Cnt", 1);
		PlayerPrefEx.setInt("_autoBattleOnOff", 1);
		PlayerPrefEx.setDic("_upgradeData", new Dictionary<string, int> { { "bldg_manatree_01", 4 } });
		Open(15, 1, false, new ePrefabs[0]);
		// Set after Open and before StartWave, so the wave started next runs with this item speed.
		UserItemData._itemBaseData._itemManaSpeed = 0.1f;
		StartWave(_top, _game);
		// Starting the wave spends the single auto-mana charge; at normal speed neither speed
		// charge is used.
		Assert.Equal(0, UserData._autoManaCnt);
		Assert.Equal((1, 1), (UserData._speed2Cnt, UserData._speed3Cnt));
		GamePlayData._wpDic[eTeam.Team1] = 0f;
		Frames(60);
		Assert.Equal(1.3f, GamePlayData._wpDic[eTeam.Team1], 2);

		// The next wave starts with no auto-mana charge left: WP comes from kills only. Played at 3x, it spends the 3x charge alone.
		UserData._currentSpeedRateIdx = 4;
		KillWave();
		// With auto battle on, the next wave starts by itself; the loop waits for it, up to 600
		// frames.
		for (int i = 0; i < 600 && !Global._bDuringStage; i++) Frames(1);
		Assert.Equal(16, UserData._myWaveData.idx);
		Assert.Equal((1, 0), (UserData._speed2Cnt, UserData._speed3Cnt));
		GamePlayData._wpDic[eTeam.Team1] = 0f;
		Frames(60);
		// No charge left and no kills in these frames, so WP stays at exactly 0.
		Assert.Equal(0f, GamePlayData._wpDic[eTeam.Team1]);

		// The permanent auto mana charges every wave.
		UserData.BuyAutoMana();
		Frames(60);
		Assert.Equal(1.3f, GamePlayData._wpDic[eTeam.Team1], 2);
	}

	[Fact]
	public void HeroButtonShowsOnWhileItsHeroCanBeSummonedAndOffAfterTheCast()
	{
		Open(1, 1, false, new[] { ePrefabs.Paladin });
		StartWave(_top, _game);
		Frames(1);
		Transform btn = _game._heroSlotObj.transform.GetChild(0);
		Image face = btn.Find("Frame/Hero").GetComponent<Image>();
		// At the start WP is below the Paladin's cost, so the button shows the off sprite.
		Assert.Same(Global._sprDic["PaladinOff"], face.sprite);

		GamePlayData._wpDic[eTeam.Team1] = 3f;
		Frames(1);
		Assert.Same(Global._sprDic["Paladin"], face.sprite);
		btn.GetComponent<Button>().onClick.Invoke();
		GamePlayData._wpDic[eTeam.Team1] = 5f;
		Frames(1);
		// After the press the sprite is off again even though 5 WP would cover the cost, because
		// the hero is now casting.
		Assert.Same(Global._sprDic["PaladinOff"], face.sprite);
	}

	[Fact]
	public void RangedHeroWithNoTargetCastsItsSkillInFrontOfItself()
	{
		PlayerPrefEx.setInt("_autoBattleOnOff", 1);
		Open(15, 1, false, new[] { ePrefabs.FrostMage });
		CONHero hero = _mg._gHeroManager.getHero(ePrefabs.FrostMage, eTeam.Team1);
		// Two units ahead along the hero's facing (the sign of localScale.x) and one unit up; this
		// is where a skill lands when the hero has no target.
		Func<Vector3> front = () => hero._myTransform.position + new Vector3(2f * hero._myTransform.localScale.x, 1f, 0f);
		StartWave(_top, _game);
		// Waits until the attack collider is centred somewhere else, which shows the hero aimed at
		// a real target in this wave.
		for (int i = 0; i < 3000 && hero._attackCol.getCenter() == front(); i++) Frames(1);
		Assert.NotEqual(front(), hero._attackCol.getCenter());

		// The next wave sends the hero back with no target; its button casts the skill at once.
		KillWave();
		// Waits for the next wave to start (auto battle is on), which sends the hero back with no
		// target.
		for (int i = 0; i < 600 && !Global._bDuringStage; i++) Frames(1);
		GamePlayData._wpDic[eTeam.Team1] = 5f;
		_game._heroSlotObj.transform.GetChild(0).GetComponent<Button>().onClick.Invoke();
		for (int i = 0; i < 300 && hero.getStatus() != eCharacterStatus.Skill; i++) Frames(1);
		// Two frames after the cast begins, the collider has been placed.
		Frames(2);
		Assert.Equal(front(), hero._attackCol.getCenter());
	}

	[Fact]
	public void EnhanceLevelsScaleHeroesAndMinionsByTheExtraValueFields()
	{
		DBLoader.extraValDts[0].UnitEnhanceVal = 0.2f;
		DBLoader.extraValDts[0].MinionEnhanceVal = 0.3f;
		PlayerPrefEx.setClass("_FootManData", new MinionData { lv = 1, enhanceLv = 3 });
		Open(1, 1, true, new[] { ePrefabs.Paladin });
		UserData._myHeroData[ePrefabs.Paladin]._enhanceLv = 2;
		StartWave(_top, _game);
		// Worked: enhance level 2 × 0.2 = 0.4, so HP is the base HP × 1.4.
		Assert.Equal(DBLoader.GetCharacterBasicData("Paladin").HP * 1.4f, _st._equipHeroEn[0].GetComponent<CONCharacter>()._myCurHP, 3);
		// Worked: enhance level 3 × 0.3 = 0.9, so the footman's HP is the base HP × 1.9.
		Assert.Equal(DBLoader.GetCharacterBasicData("MinionHumanSword").HP * 1.9f, _st._footManEn[0].GetComponent<CONCharacter>()._myCurHP, 3);
	}

	// Rules the jobs rest on

	[Fact]
	public void SetStatusKeepsLockedStatusesUntilTheirWayOut()
	{
		Open(1, 1, false, new ePrefabs[0]);
		CONCharacter c = Spawn(ePrefabs.MonGoblin, eTeam.Team2, Vector3.zero);
		var S = new Func<string, eCharacterStatus>(n => (eCharacterStatus)Enum.Parse(typeof(eCharacterStatus), n));
		// Each rule reads current, requested, expected: "Death Move Death" means a dead character
		// ignores Move, while "Death Idle Idle" means Idle is let through.
		foreach (string rule in new[] { "Death Move Death", "Death Idle Idle", "SkillReady Attack SkillReady", "SkillReady Skill Skill", "SkillReady Catch Catch",
			"Skill Damage Skill", "Skill SkillOut SkillOut", "Skill Catch Catch", "Catch Idle Catch", "Catch CatchOut CatchOut", "Stun Move Stun", "Stun Attack Attack",
			"Damage Move Damage", "Damage DamageOut DamageOut", "Damage Idle Idle", "Move Death Death" })
		{
			string[] r = rule.Split(' ');
			// The current status is written to the field directly so setStatus's own rules do not
			// block the starting state.
			c._myStatus = S(r[0]);
			c.setStatus(S(r[1]));
			Assert.True(S(r[2]) == c.getStatus(), rule);
		}
	}

	[Fact]
	public void DamageUsesTheArmourFormulaAndDeathDependsOnTheKind()
	{
		Open(1, 1, false, new[] { ePrefabs.Paladin });
		CONCharacter gob = Spawn(ePrefabs.MonGoblin, eTeam.Team2, new Vector3(8, 3, 0));
		Frames(1);
		// getDamage returns false while the target survives and true on the killing blow, as the
		// later calls check.
		Assert.False(gob.getDamage(new sAttackPower(21f, 10.5f)));
		Assert.Equal(70f, gob._myCurHP, 3);
		Environments._attackFloat = 50f;
		gob.getDamage(new sAttackPower(11f));
		Assert.Equal(60f, gob._myCurHP, 3);
		Environments._attackFloat = 100f;

		// A monster flies off (DeathAway, rate = HP share before the blow), lands as Death, counts as a kill and goes back to the pool.
		Assert.True(gob.getDamage(new sAttackPower(1000f)));
		Assert.Equal(eCharacterStatus.DeathAway, gob.getStatus());
		// Worked: 60 HP of 100 before the blow gives a rate of 0.6.
		Assert.Equal(0.6f, gob._deathAwayRate, 3);
		Assert.False(gob._beHitColliderObj.activeSelf);
		Frames(10);
		// Spawned at y = 3, the monster is higher after ten frames, so it is flying off rather
		// than falling where it stood.
		Assert.True(gob._myTransform.position.y > 3f);
		for (int i = 0; i < 300 && gob.gameObject.activeSelf; i++) Frames(1);
		Assert.False(gob.gameObject.activeSelf);
		Assert.Equal(1, MGGameStatistics._instance.checkKillMonster());

		// A hero in a skill ignores all but a catch; a hero dies in place (Death) and leaves the hero list.
		CONHero hero = _mg._gHeroManager.getHero(ePrefabs.Paladin, eTeam.Team1);
		// The hero is sent onto the field first, so it is in the hero list and can be hit.
		_mg._gHeroManager.sendPushed(ePrefabs.Paladin);
		hero._myStatus = eCharacterStatus.SkillReady;
		float hp = hero._myCurHP;
		hero.beHit(null, Hit(100f));
		Assert.Equal(hp, hero._myCurHP);
		hero.beHit(null, Hit(100f, eHitType.Catch));
		Assert.True(hero._myCurHP < hp);
		hero._myStatus = eCharacterStatus.Move;
		hero.getDamage(new sAttackPower(1e5f));
		Assert.Equal(eCharacterStatus.Death, hero.getStatus());
		// The hero leaves the list only once its object goes inactive, not at the moment of death.
		Assert.Equal(1, _mg._gHeroManager.getHeroCount(eTeam.Team1));
		for (int i = 0; i < 300 && hero.gameObject.activeSelf; i++) Frames(1);
		Assert.Equal(0, _mg._gHeroManager.getHeroCount(eTeam.Team1));
		// The hero's death does not add to the kill count; it stays at the goblin's single kill.
		Assert.Equal(1, MGGameStatistics._instance.checkKillMonster());

		// A base keeps its status and only loses its hit collider.
		CONCharacter gate = (CONCharacter)_st._baseEn[0];
		eCharacterStatus before = gate.getStatus();
		Assert.True(gate.getDamage(new sAttackPower(1e6f)));
		Assert.Equal(before, gate.getStatus());
		Assert.False(gate._beHitColliderObj.activeSelf);
	}

	[Fact]
	public void BaseFallIsALossPaidByTheShareOfKillsWithoutGems()
	{
		Open(1, 1, false, new ePrefabs[0]);
		double gold = UserData._myRealGold;
		int jewel = UserData._myJewel;
		StartWave(_top, _game);
		Frames(2);
		CONMonster[] mons = All<CONMonster>();
		// Three of the four monsters are killed, and the loop waits until all three count, so the
		// loss payout is based on three kills.
		for (int i = 0; i < 3; i++) mons[i].getDamage(new sAttackPower(1e6f));
		for (int i = 0; i < 300 && MGGameStatistics._instance.checkKillMonster() < 3; i++) Frames(1);

		CONBoss gate = (CONBoss)_st._baseEn[0];
		Assert.True(gate.beHit(null, Hit(1e6f)));
		Assert.Equal("YOU LOSE", _game._winText.text);
		Assert.False(Global._bDuringStage);
		Assert.Equal(gold + 25, UserData._myRealGold);
		Assert.Equal(jewel, UserData._myJewel);
		// A second fatal blow pays nothing more: the loss is paid once.
		gate.beHit(null, Hit(1e6f));
		Assert.Equal(gold + 25, UserData._myRealGold);

		// The result screen, the hidden top bar and the loss count appear only after the 130
		// result frames; the wave index stays where it was.
		Frames(130);
		Assert.True(_game._resultObj.activeSelf);
		Assert.False(_top.gameObject.activeSelf);
		Assert.Equal(1, UserData._myWaveData.idx);
		Assert.Equal(new[] { 1, 0 }, new[] { UserData._myAutoBalData.lossCount, UserData._myAutoBalData.winCount });
	}

	[Fact]
	public void CollidersHitEachEnemyOncePerSwingUpToTheMaxHitCount()
	{
		Open(1, 1, false, new[] { ePrefabs.Paladin });
		CONHero hero = _mg._gHeroManager.getHero(ePrefabs.Paladin, eTeam.Team1);
		Vector3 p = new Vector3(20, 3, 0);
		// Two goblins and an ally stacked on one point, so one swing reaches all three.
		CONCharacter[] gobs = { Spawn(ePrefabs.MonGoblin, eTeam.Team2, p), Spawn(ePrefabs.MonGoblin, eTeam.Team2, p) };
		CONCharacter ally = Spawn(ePrefabs.MinionHumanSword, eTeam.Team1, p);
		Frames(1);
		Func<float> lost = () => 200f - gobs[0]._myCurHP - gobs[1]._myCurHP;
		// Worked: 35 × 100 / 105 ≈ 33.333, one blow on one goblin.
		float one = 35f * 100f / 105f;

		hero._attackColliderObj.SetActive(true);
		hero._attackCol.initCol(hero, gobs[0].getCenter());
		Frames(2);
		Assert.Equal(one, lost(), 3);
		// Resetting the hit count alone, within the same swing, deals no further damage.
		hero._myHitCurCount = 0;
		Frames(1);
		Assert.Equal(one, lost(), 3);
		// A new swing with the count reset adds one more blow, for 66.667 lost in total.
		hero._attackCol.initCol(hero, gobs[0].getCenter());
		hero._myHitCurCount = 0;
		Frames(2);
		Assert.Equal(2 * one, lost(), 3);
		// The ally in the same spot is never hit by its own side.
		Assert.Equal(200f, ally._myCurHP);
		// A swing aimed ten units away reaches nobody, so the total does not change.
		hero._attackCol.initCol(hero, p + new Vector3(10, 0, 0));
		hero._myHitCurCount = 0;
		Frames(1);
		Assert.Equal(2 * one, lost(), 3);
	}

	[Fact]
	public void CurrentWaveIndexIsClampedToTheLastWave()
	{
		Open(3, 1, false, new ePrefabs[0]);
		Assert.Equal(3, _st.getCurWaveDt().Index);
		Assert.Equal(16, _mg._gWaveManager.monMaxNumInWave);
		// An index past the last wave is clamped to 30 and written back into the saved wave data.
		UserData._myWaveData.idx = 99;
		Assert.Equal(30, _st.getCurWaveDt().Index);
		Assert.Equal(30, UserData._myWaveData.idx);
		Assert.Equal(30, _st._waveMax);
	}

	[Fact]
	public void HeroPushNeedsASentHeroWpAndNoCooldown()
	{
		Open(1, 1, false, new[] { ePrefabs.Paladin });
		MGHero.MGHeroManager hm = _mg._gHeroManager;
		CONHero hero = hm.getHero(ePrefabs.Paladin, eTeam.Team1);
		GamePlayData._wpDic[eTeam.Team1] = 5f;
		// The hero was never sent, so the push spends no WP.
		hm.pushedHero(ePrefabs.Paladin, eTeam.Team1);
		Assert.Equal(5f, GamePlayData._wpDic[eTeam.Team1]);

		hm.sendPushed(ePrefabs.Paladin);
		// After the send the status is forced to Idle; two frames later the hero is moving again.
		hero.setStatus(eCharacterStatus.Idle);
		Frames(2);
		GamePlayData._wpDic[eTeam.Team1] = 2f;
		hm.pushedHero(ePrefabs.Paladin, eTeam.Team1);
		Assert.Equal(eCharacterStatus.Move, hero.getStatus());
		GamePlayData._wpDic[eTeam.Team1] = 5f;
		hm.pushedHero(ePrefabs.Paladin, eTeam.Team1);
		Assert.Equal(eCharacterStatus.SkillReady, hero.getStatus());
		// Worked: 5 − 2 = 3 WP spent, the cast cost.
		Assert.Equal(2f, GamePlayData._wpDic[eTeam.Team1]);

		float t0 = Time.time;
		for (int i = 0; i < 300 && !hero.ableToUseSkill(); i++) Frames(1);
		// ableToUseSkill turns true after about two seconds.
		Assert.InRange(Time.time - t0, 1.9f, 2.5f);
		GamePlayData._wpDic[eTeam.Team1] = 5f;
		hm.pushedHero(ePrefabs.Paladin, eTeam.Team1);
		// Even so, a push before ten seconds from the first cast spends nothing; after 10.1 s the
		// next push spends 3 again.
		Assert.Equal(5f, GamePlayData._wpDic[eTeam.Team1]);
		while (Time.time - t0 < 10.1f) Frames(1);
		hm.pushedHero(ePrefabs.Paladin, eTeam.Team1);
		Assert.Equal(2f, GamePlayData._wpDic[eTeam.Team1]);
	}

	[Fact]
	public void PoolReusesAnInactiveObjectAsNew()
	{
		Open(1, 1, false, new ePrefabs[0]);
		MGPool pool = GameSceneClass._gMGPool;
		CONCharacter a = (CONCharacter)pool.createObj(ePrefabs.MonGoblin, Vector3.zero);
		CONEntity b = pool.createObj(ePrefabs.MonGoblin, Vector3.one);
		Assert.NotSame(a, b);
		Frames(1);
		// Damaged to 50 HP before being returned, so the reuse can be seen to reset HP.
		a.getDamage(new sAttackPower(50f));
		a.setActive(false);
		CONCharacter c = (CONCharacter)pool.createObj(ePrefabs.MonGoblin, new Vector3(4, 2, 0));
		Assert.Same(a, c);
		Assert.True(c.gameObject.activeSelf);
		Assert.Equal(new Vector3(4, 2, 0), c._myTransform.position);
		Assert.Equal(100f, c._myCurHP);
		// a is active again, so the pool hands out another object.
		Assert.NotSame(a, pool.createObj(ePrefabs.MonGoblin, Vector3.zero));

		CONEntity g = pool.createObjAsChild(ePrefabs.HPGauge, new Vector3(0, 2, 0), a._myTransform);
		g.setActive(false);
		// A reused child object is moved under the new parent and placed at the new local
		// position.
		Assert.Same(g, pool.createObjAsChild(ePrefabs.HPGauge, new Vector3(0, 3, 0), b._myTransform));
		Assert.Same(b._myTransform, g._myTransform.parent);
		Assert.Equal(new Vector3(0, 3, 0), g._myTransform.localPosition);
	}
}
