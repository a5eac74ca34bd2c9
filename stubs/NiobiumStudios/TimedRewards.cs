// Replacement for NiobiumStudios' TimedRewards store asset: the next reward of a list may be claimed once a wait has passed.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace NiobiumStudios
{
	[Serializable]
	public class Reward
	{
		public string unit;
		public int reward;
	}

	public class TimedRewards : MonoBehaviour
	{
		public static TimedRewards instance;
		public static event Action<int> onClaimPrize;

		public List<Reward> rewards = new List<Reward>();
		public float waitSeconds = 3600;

		void Awake() { instance = this; }

		public Reward GetReward(int index) { return rewards[index]; }

		public bool CanClaim()
		{
			long last = long.Parse(PlayerPrefs.GetString("TimedRewardsLastClaim", "0"));
			return rewards.Count > 0 && (DateTime.UtcNow - new DateTime(last, DateTimeKind.Utc)).TotalSeconds >= waitSeconds;
		}

		public void ClaimPrize()
		{
			if (!CanClaim()) return;
			int index = PlayerPrefs.GetInt("TimedRewardsNext", 0) % rewards.Count;
			PlayerPrefs.SetInt("TimedRewardsNext", index + 1);
			PlayerPrefs.SetString("TimedRewardsLastClaim", DateTime.UtcNow.Ticks.ToString());
			onClaimPrize?.Invoke(index);
		}
	}
}
