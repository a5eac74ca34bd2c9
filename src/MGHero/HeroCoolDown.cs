/*
 * Holds a cooldown time for one hero kind on one team. The constructor and init() reset it to None
 * values and zero time.
 */
using UnityEngine;

namespace MGHero {
	public class HeroCoolDown {
		public eTeam _team;
		public ePrefabs _heroKind;
		public float _coolTime;

		public HeroCoolDown() {
			this.init();
		}

		public void init() {
			this._team = eTeam.None;
			this._heroKind = ePrefabs.None;
			this._coolTime = 0f;
		}
	}
}
