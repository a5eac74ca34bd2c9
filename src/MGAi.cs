/*
 * Automatically casts Team1 hero skills one at a time. Each round, selectSkillHero picks the hero
 * whose kind has been pushed least often, with ties broken at random. AutoSkill then waits until
 * that hero can cast, pushes it through the hero manager and raises its kind's count in
 * _heroSkillCnt. act() restarts AutoSkill after each round for as long as the user's auto-skill
 * flag is 1. stopAutoSkill stops the stored coroutine.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class MGAi : MonoBehaviour {
	List<CONHero> _heroList;
	List<CONHero> _selectedHeroList;
	CONHero _selectedHero;
	/// <summary>
	/// Pushes per hero kind. A kind missing from the map counts as zero, and nothing here clears
	/// it, so counts build up across rounds.
	/// </summary>
	Dictionary<ePrefabs, int> _heroSkillCnt;
	/// <summary>
	/// Handle to the running AutoSkill coroutine, kept so stopAutoSkill can stop that exact
	/// instance.
	/// </summary>
	IEnumerator _autoSkill;

	void Awake() {
		GameSceneClass._gMGAi = this;
		this._heroList = null;
		this._selectedHeroList = new List<CONHero>();
		this._heroSkillCnt = new Dictionary<ePrefabs, int>();
		this.stopAutoSkill();

		print ("======================= MGAi");
	}

	void act() {
		// The flag is checked once per round, so turning it off ends the chain once the current
		// round finishes.
		if (UserData._autoSkillOnOff == 1)
			StartCoroutine(this._autoSkill = AutoSkill());
		else
			this.stopAutoSkill();
	}

	public void playAutoSkill() {
		// Stopping first keeps two AutoSkill chains from running at the same time.
		this.stopAutoSkill();
		this.act();
	}

	public void stopAutoSkill() {
		if (this._autoSkill != null)
			StopCoroutine(this._autoSkill);
	}

	/// <summary>
	/// Runs one cast: picks a hero, waits each frame until it can cast or dies, then calls act() to
	/// start the next round (a frame later when no hero is out).
	/// </summary>
	IEnumerator AutoSkill() {
		this._selectedHeroList.Clear();
		this._selectedHero = null;
		bool bskillDone = false;

		// With no Team1 heroes, _selectedHero stays null, the wait loop is skipped, and the round
		// ends after an extra frame.
		if (GameSceneClass._gMGGame._gHeroManager.getHeroCount(eTeam.Team1) > 0) {
			this.selectSkillHero();
		}

		while (this._selectedHero != null && !bskillDone) {
			if (this._selectedHero.getStatus() == eCharacterStatus.DelayAfter || this._selectedHero.getStatus() == eCharacterStatus.Move) {
				// A cast needs the team's WP to cover this hero's skill cost and the hero itself
				// to report it can use the skill.
				if (GamePlayData._wpDic[eTeam.Team1] >= this._selectedHero.getSkillWp() && this._selectedHero.ableToUseSkill()) {
					GameSceneClass._gMGGame._gHeroManager.pushedHero(this._selectedHero._myKind, eTeam.Team1);

					int iSkillCnt;
					// The first push of a kind stores 1, and each later push adds one (1 becomes
					// 2, and so on).
					if (!this._heroSkillCnt.TryGetValue(this._selectedHero._myKind, out iSkillCnt)) {
						this._heroSkillCnt.Add(this._selectedHero._myKind, 1);
					}
					else {
						this._heroSkillCnt[this._selectedHero._myKind] += 1;
					}

					bskillDone = true;
				}
			}

			// A dead hero ends the wait without a cast, so the round does not hang on it.
			if (this._selectedHero.getStatus() == eCharacterStatus.Death) {
				bskillDone = true;
			}

			yield return null;
		}

		// Without this frame, an empty team would rerun act() in the same frame forever.
		if (this._selectedHero == null)
			yield return null;
		this.act();
	}

	/// <summary>
	/// Works in two passes: find the lowest count, then collect every hero at that count. For
	/// counts A=2, B=0, C=0, the minimum is 0, the candidates are B and C, and one of them is
	/// picked at random.
	/// </summary>
	void selectSkillHero() {
		this._selectedHero = null;

		this._heroList = GameSceneClass._gMGGame._gHeroManager.getHeroList(eTeam.Team1);
		int iSkillCnt;
		// -1 means "no minimum yet", because real counts are never negative.
		int iMinVal = -1;
		for (int i = 0; i < this._heroList.Count; i++) {
			if (!this._heroSkillCnt.TryGetValue(this._heroList[i]._myKind, out iSkillCnt)) {
				iSkillCnt = 0;
			}

			if (iMinVal == -1) {
				iMinVal = iSkillCnt;
			}
			else if (iSkillCnt < iMinVal) {
				iMinVal = iSkillCnt;
			}
		}

		for (int i = 0; i < this._heroList.Count; i++) {
			if (!this._heroSkillCnt.TryGetValue(this._heroList[i]._myKind, out iSkillCnt)) {
				iSkillCnt = 0;
			}

			if (iMinVal == iSkillCnt) {
				this._selectedHeroList.Add(this._heroList[i]);
			}
		}

		if (this._selectedHeroList.Count > 0) {
		    // The int overload of Random.Range excludes the upper bound, so the index always stays
		    // inside the list.
		    int iRandNum = Random.Range(0, this._selectedHeroList.Count);
			this._selectedHero = this._selectedHeroList[iRandNum];
		}
	}
}
