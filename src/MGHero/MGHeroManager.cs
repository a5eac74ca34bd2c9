/*
 * Tracks heroes per team in two parallel arrays: a dictionary of every hero ever created, which
 * are reused, and a list of heroes currently in battle. Skill use runs through ablePushHero and
 * pushedHero, which spend WP and add a cooldown entry. Update ticks each cooldown down every frame
 * and drops it when it expires. Heroes are placed at lobby slots computed by getLobbyPos, both on
 * first creation and when setHerosToBase revives the deck for the next wave.
 */
using System.Collections.Generic;
using UnityEngine;

namespace MGHero {
	public class MGHeroManager {
		/// <summary>
		/// Both arrays have length 2 and are indexed by (int)eTeam, so every team passed in must
		/// cast to 0 or 1.
		/// </summary>
		Dictionary<ePrefabs, CONHero>[] _heroDic;	// 만들어진 영웅
		List<CONHero>[] _heroList;					// 전투에 나간 영웅
		List<HeroCoolDown> _coolList;

		public MGHeroManager() {
			this._heroDic = new Dictionary<ePrefabs, CONHero>[2];
			this._heroList = new List<CONHero>[2];
			for (int i = 0; i < 2; i++) {
				this._heroDic[i] = new Dictionary<ePrefabs, CONHero>();
				this._heroList[i] = new List<CONHero>();
			}
			this._coolList = new List<HeroCoolDown>();
		}

		public void Update() {
			// Iterating backwards lets RemoveAt drop an expired entry without skipping the next
			// one.
			for (int i = this._coolList.Count - 1; i >= 0; i--) {
				this._coolList[i]._coolTime -= Time.deltaTime;
				if (this._coolList[i]._coolTime <= 0f)
					this._coolList.RemoveAt(i);
			}
		}

		public CONHero getHero(ePrefabs inKind, eTeam inTeam) {
			CONHero hero;
			this._heroDic[(int)inTeam].TryGetValue(inKind, out hero);
			return hero;
		}

		public void addHeroDicList(ePrefabs inKind, CONHero inHero) {
			// The team slot comes from the hero's own _myTeam, and an existing entry for the kind
			// is overwritten.
			this._heroDic[(int)inHero._myTeam][inKind] = inHero;
		}

		// 로비의 본진 앞 idx 자리에 영웅을 세운다 (있으면 다시 쓴다, 영웅 데이터가 없으면 null)
		public CONEntity createHeroInLobby(ePrefabs inKind, int idx) {
			if (!UserData._myHeroData.ContainsKey(inKind))
				return null;
			CONHero hero = this.getHero(inKind, eTeam.Team1);
			if (hero == null) {
				hero = (CONHero)GameSceneClass._gMGGame._gTeamManager.createTeamCharacter(inKind, eTeam.Team1);
				this.addHeroDicList(inKind, hero);
			}
			hero.setActive(true);

			hero.setPosition(this.getLobbyPos(idx, hero));
			// The deck number is idx + 1, because 0 means not deployed.
			UserData._myHeroData[inKind]._myDeckNum = idx + 1;
			hero.initChar(UserData._myHeroData[inKind]._myLv, UserData._myHeroData[inKind]._enhanceLv);
			return hero;
		}

		// 전투 시작 : 영웅을 출전 목록에 올린다
		public void sendPushed(ePrefabs inKind) {
			CONHero hero = this.getHero(inKind, eTeam.Team1);
			if (hero != null && !this._heroList[(int)eTeam.Team1].Contains(hero))
				this._heroList[(int)eTeam.Team1].Add(hero);
		}

		// 지금 소환할 수 있는지 : 출전 중이고 쿨타임이 아니며 WP가 되고 스킬을 쓸 수 있는 상태
		public bool ablePushHero(ePrefabs inKind, eTeam inTeam) {
			CONHero hero = this.getHero(inKind, inTeam);
			if (hero == null || !this._heroList[(int)inTeam].Contains(hero) || this.isCoolDown(inKind, inTeam))
				return false;
			return GamePlayData._wpDic[inTeam] >= hero.getSkillWp() && hero.ableToUseSkill();
		}

		// 영웅 버튼 : WP와 쿨타임이 되면 스킬 사용
		public void pushedHero(ePrefabs inKind, eTeam inTeam) {
			if (!this.ablePushHero(inKind, inTeam))
				return;

			CONHero hero = this.getHero(inKind, inTeam);
			// WP is spent before the status change and the cooldown entry, and ablePushHero has
			// already checked that enough WP is available.
			GamePlayData._wpDic[inTeam] -= hero.getSkillWp();
			hero.setStatus(eCharacterStatus.SkillReady);

			HeroCoolDown cool = new HeroCoolDown();
			cool._team = inTeam;
			cool._heroKind = inKind;
			cool._coolTime = hero.getSkillCoolTime();
			this._coolList.Add(cool);
		}

		bool isCoolDown(ePrefabs inKind, eTeam inTeam) {
			return this._coolList.Exists(c => c._heroKind == inKind && c._team == inTeam);
		}

		public void heroDead(CONHero inHero, eTeam inTeam) {
			// The hero stays in _heroDic, so setHerosToBase can find and revive it later.
			this._heroList[(int)inTeam].Remove(inHero);
		}

		// 다음 웨이브 : 덱 영웅을 살려 본진 앞으로 돌려보낸다
		public void setHerosToBase(eTeam inTeam) {
			List<ePrefabs> deck = UserData._myHeroDeckList;
			for (int i = 0; i < deck.Count; i++) {
				CONHero hero = this.getHero(deck[i], inTeam);
				if (hero == null)
					continue;

				hero.setActive(true);
				hero.clearTarget();
				hero.setPosition(this.getLobbyPos(i, hero));
				hero.initChar(UserData._myHeroData[deck[i]]._myLv, UserData._myHeroData[deck[i]]._enhanceLv);
				hero.setStatus(eCharacterStatus.Idle);

				if (!this._heroList[(int)inTeam].Contains(hero))
					this._heroList[(int)inTeam].Add(hero);
			}
		}

		public List<CONHero> getHeroList(eTeam inTeam) {
			return this._heroList[(int)inTeam];
		}

		public int getHeroCount(eTeam inTeam) {
			return this._heroList[(int)inTeam].Count;
		}

		Vector3 getLobbyPos(int idx, CONHero inHero) {
			// Slots alternate between two columns while rising by 0.7 per index: idx 0 gives
			// (g+9.5, 2.2), idx 1 gives (g+8.8, 2.9) and idx 2 gives (g+9.5, 3.6), where g is
			// _genPos1 and z is kept from the hero.
			return new Vector3(Environments._genPos1 + 9.5f - (idx % 2) * 0.7f, 2.2f + idx * 0.7f, inHero._myTransform.position.z);
		}
	}
}
