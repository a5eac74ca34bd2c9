/*
 * Shows the player's gold, wood, jewel and enhance stone totals and the profile in the currency
 * bar, and stores itself in GameSceneClass._gUiCurrency on Awake. Each Update method can first add
 * an amount to the UserData total and save it through PlayerPrefEx, then redraws its label. Wood
 * and jewel are capped by a storage limit; at or above it the label turns red and positive
 * additions are refused. IconScale gives one bar a short DOTween scale pulse.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Text;
using UnityEngine.UI;
using DG.Tweening;

namespace UIhowCurrencys
{
	public class UIShowCurrency : MonoBehaviour
	{
		private StringBuilder _mySb;

		public GameObject _goldPlusBtn;
		public GameObject _jewelPlusBtn;

		public Text _myGoldText;
		public Text _myWoodText;
		public Text _myJewelText;
		public Text _myEnhanceStoneText;

		public Transform _goldIcon;
		public Transform _woodIcon;
		public Transform _jewelIcon;
		public Transform _enhanceIcon;

		public Transform _goldBar;
		public Transform _woodBar;
		public Transform _jewelBar;
		public Transform _enhanceBar;

		public Button _profileBtn;
		public Text _nickNameText;
		public Text _enhanceLvText;

		void Awake()
		{
			_mySb = new StringBuilder();
			GameSceneClass._gUiCurrency = this;
		}

		public void IconScale(eWorkerType type)
		{
			Transform target = null;

			// Each worker type selects its own bar.
			switch (type)
			{
				case eWorkerType.GoldWorker:
					target = _goldBar;
					break;
				case eWorkerType.WoodWorker:
					target = _woodBar;
					break;
				case eWorkerType.JewelWorker:
					target = _jewelBar;
					break;
				case eWorkerType.Enhance:
					target = _enhanceBar;
					break;
				default:
					break;
			}

			// The bar grows to 1.2 over 0.1 s and shrinks back to 1 over 0.1 s, a 0.2 s pulse in
			// all.
			Sequence action = DOTween.Sequence();
			action.Append(target.DOScale(new Vector3(1.2f, 1.2f, 1.2f), 0.1f).SetEase(Ease.Linear));
			action.Append(target.DOScale(new Vector3(1f, 1f, 1f), 0.1f).SetEase(Ease.Linear));
		}

		void OnEnable()
		{
			UpdateGold(UserData._myRealGold);
			// storageNotCheck is true so the labels draw even when storage is full, and nothing is
			// added because bUpdate is false.
			UpdateJewel(UserData._myJewel, false, true);
			UpdateWood(UserData._myWood, false, true);
			UpdateEnhanceStone(UserData._myRealEnhanceStone);
			UpdateMyProfile();
		}

		public void UpdateGold(double addGold, bool bUpdate = false)
		{
			// With bUpdate false, addGold is ignored and only the label is redrawn.
			if (bUpdate)
			{
				UserData._myRealGold += addGold;
				PlayerPrefEx.setString("_myRealGold", UserData._myRealGold.ToString());
			}

			_mySb.Remove(0, _mySb.Length);
			_mySb.AppendFormat("{0}", Util.GetThousandCommaText(UserData._myRealGold));
			_myGoldText.text = _mySb.ToString();            
		}

		public void UpdateWood(int wood, bool bUpdate = false, bool storageNotCheck = false)
		{
			int storageCnt = DBLoader.extraValDts[0].StorageCnt;

			// Each upgrade recorded under building key 5 raises the cap by the storage building's
			// UpgradeVal; without that key the base cap stays.
			if (UserData._myBldgData.ContainsKey(5))
			{
				if (UserData._myBldgData[5]._upgradeCnt > 0)
					storageCnt = DBLoader.extraValDts[0].StorageCnt + (UserData._myBldgData[5]._upgradeCnt * (int)DBLoader.GetBldgData("bldg_storage").UpgradeVal);
				else
					storageCnt = DBLoader.extraValDts[0].StorageCnt;
			}

			// The check uses the total before adding. With a cap of 200, holding 200 and adding 10
			// only turns the label red, but holding 195 and adding 10 is accepted and gives 205.
			if (!storageNotCheck && wood > 0 && UserData._myWood >= storageCnt)
			{
				_myWoodText.color = Color.red;
				return;
			}

			if (bUpdate)
			{
				UserData._myWood += wood;
				PlayerPrefEx.setInt("_myWood", UserData._myWood);
			}

			// The label is red at or above the cap and white below it.
			if (UserData._myWood >= storageCnt)
				_myWoodText.color = Color.red;
			else
				_myWoodText.color = Color.white;

			_mySb.Remove(0, _mySb.Length);
			// Drawn as total/cap, for example 150/200.
			_mySb.AppendFormat("{0}/{1}", Util.GetThousandCommaText(UserData._myWood), Util.GetThousandCommaText(storageCnt));
			_myWoodText.text = _mySb.ToString();
		}

		public void UpdateJewel(int jewel, bool bUpdate = false, bool storageNotCheck = false)
		{
			int storageCnt = DBLoader.extraValDts[0].StorageCnt;

			if (UserData._myBldgData.ContainsKey(5))
			{
				if (UserData._myBldgData[5]._upgradeCnt > 0)
					storageCnt = DBLoader.extraValDts[0].StorageCnt + (UserData._myBldgData[5]._upgradeCnt * (int)DBLoader.GetBldgData("bldg_storage").UpgradeVal);
				else
					storageCnt = DBLoader.extraValDts[0].StorageCnt;
			}

			// The same cap rule as wood, applied to jewels.
			if (!storageNotCheck && jewel > 0 && UserData._myJewel >= storageCnt)
			{
				_myJewelText.color = Color.red;
				return;
			}

			if (bUpdate)
			{
				UserData._myJewel += jewel;
				PlayerPrefEx.setInt("_myJewel", UserData._myJewel);
			}

			if (UserData._myJewel >= storageCnt)
				_myJewelText.color = Color.red;
			else
				_myJewelText.color = Color.white;

			_mySb.Remove(0, _mySb.Length);
			_mySb.AppendFormat("{0}/{1}", Util.GetThousandCommaText(UserData._myJewel), Util.GetThousandCommaText(storageCnt));
			_myJewelText.text = _mySb.ToString();
		}

		public void UpdateEnhanceStone(double eStone, bool bUpdate = false)
		{
			if (bUpdate)
			{
				UserData._myRealEnhanceStone += eStone;
				// Saved and shown without the fractional part, while the in-memory total keeps it.
				PlayerPrefEx.setString("_myRealEnhanceStone", Math.Truncate(UserData._myRealEnhanceStone).ToString());
			}

			_myEnhanceStoneText.text = Util.GetNumberByKMBT(Math.Truncate(UserData._myRealEnhanceStone));
		}

		public void UpdateMyProfile()
		{
			_nickNameText.text = UserData._nickName;
			// Shows the value from UserData.GetUserAvgLv as the enhance level.
			_enhanceLvText.text = UserData.GetUserAvgLv().ToString();
		}
	}
}
