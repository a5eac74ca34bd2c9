using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using MovementEffects;
using UnityEngine;

/// <summary>
/// 공용 유틸 함수
/// </summary>
public static class Util
{
	public static int GetUnixTime()
	{
		return (int)DateTimeOffset.UtcNow.ToUnixTimeSeconds();
	}

	// 1234567 -> "1,234,567"
	public static string GetThousandCommaText(double num)
	{
		return num.ToString("#,0", CultureInfo.InvariantCulture);
	}

	// 1234 -> "1.23K", 1000000 -> "1M" (버림 전에 float 의 7 자리로 맞춘다 : 100.1f 는 "100.1")
	public static string GetNumberByKMBT(double num)
	{
		string[] units = { "", "K", "M", "B", "T" };
		int idx = 0;
		while (Math.Abs(num) >= 1000d && idx < units.Length - 1)
		{
			num /= 1000d;
			idx++;
		}
		return (Math.Floor((decimal)(float)(num * 100d)) / 100m).ToString("0.##", CultureInfo.InvariantCulture) + units[idx];
	}

	// n 부터 m - 1 까지의 합 (m - n 개), 예) (4, 7) = 4 + 5 + 6
	public static int GetSumNfromM(int n, int m)
	{
		return (int)GetSumNfromM((double)n, (double)m);
	}

	public static double GetSumNfromM(double n, double m)
	{
		if (m <= n)
			return 0d;
		return (m - n) * (n + m - 1d) / 2d;
	}

	// 비율 리스트에서 비율에 따라 인덱스 선택, 예) {70, 20, 10} -> 70% 로 0
	public static int GetRandomRange(List<float> rates)
	{
		float total = 0f;
		for (int i = 0; i < rates.Count; i++)
			total += rates[i];

		float pick = UnityEngine.Random.Range(0f, total);
		for (int i = 0; i < rates.Count; i++)
		{
			if (pick < rates[i])
				return i;
			pick -= rates[i];
		}
		return rates.Count - 1;
	}

	public static int GetRandomRange(List<int> rates)
	{
		return GetRandomRange(rates.ConvertAll(x => (float)x));
	}

	// 3725 -> "1h 2m 5s"
	public static string GetReplaceTime(int sec)
	{
		if (sec < 0)
			sec = 0;
		if (sec >= 3600)
			return string.Format("{0}h {1}m {2}s", sec / 3600, sec % 3600 / 60, sec % 60);
		if (sec >= 60)
			return string.Format("{0}m {1}s", sec / 60, sec % 60);
		return string.Format("{0}s", sec);
	}

	// 3725 -> "01:02:05"
	public static string GetReplaceTime2(int sec)
	{
		if (sec < 0)
			sec = 0;
		return string.Format("{0:00}:{1:00}:{2:00}", sec / 3600, sec % 3600 / 60, sec % 60);
	}

	// 125 -> "02:05"
	public static string GetReplaceTime3(int sec)
	{
		if (sec < 0)
			sec = 0;
		return string.Format("{0:00}:{1:00}", sec / 60, sec % 60);
	}

	// bLight : 배경, 팝업용 밝은 색 / false : 리스트 글자용 진한 색
	public static Color GetRatingTextColor(eRating rating, bool bLight = true)
	{
		switch (rating)
		{
		case eRating.Rare:
			return bLight ? new Color(0.45f, 0.7f, 1f, 1f) : new Color(0.2f, 0.5f, 1f, 1f);
		case eRating.Unique:
			return bLight ? new Color(1f, 0.85f, 0.3f, 1f) : new Color(1f, 0.7f, 0f, 1f);
		default:
			return Color.white;
		}
	}

	public static Color GetRatingTextColor(int rating, bool bLight = true)
	{
		return GetRatingTextColor((eRating)rating, bLight);
	}

	public static Color GetRatingGlowColor(eRating rating)
	{
		switch (rating)
		{
		case eRating.Rare:
			return new Color(0.3f, 0.6f, 1f, 1f);
		case eRating.Unique:
			return new Color(1f, 0.75f, 0.1f, 1f);
		default:
			return new Color(1f, 1f, 1f, 0.5f);
		}
	}

	// 비어있는 가장 작은 슬롯 번호
	public static int GetItemSlotNo(List<Item> items)
	{
		int slot = 0;
		while (items.Exists(x => x._slotIdx == slot))
			slot++;
		return slot;
	}

	// 장비 기본 능력치 범위 [최소, 최대]
	public static float[] GetItemEqStatRange(Item item)
	{
		GameDataEditor.GDEEquipmentData data = DBLoader.GetEquipmentData(item._iNo);
		return new float[] { data.StatRange[0], data.StatRange[1] };
	}

	// 박스 보관함 = 기본 + 확장 횟수 * 확장당 개수
	public static int GetBoxStorageCnt()
	{
		return UserItemData._boxStorageCnt + UserItemData._boxStorageUpCnt * DBLoader.itemEtcDts[0].BoxUpCnt;
	}

	// 창고가 가득 찬 자원 : 0 없음, 1 보석, 2 나무, 3 둘 다
	public static int GetStorageMaxCheck()
	{
		int storageCnt = DBLoader.extraValDts[0].StorageCnt;
		if (UserData._myBldgData.ContainsKey(5))
			storageCnt += UserData._myBldgData[5]._upgradeCnt * (int)DBLoader.GetBldgData("bldg_storage").UpgradeVal;

		int result = 0;
		if (UserData._myJewel >= storageCnt)
			result += 1;
		if (UserData._myWood >= storageCnt)
			result += 2;
		return result;
	}

	public static string GetSystemLanguage()
	{
		return Application.systemLanguage == SystemLanguage.Korean ? "KOR" : "ENG";
	}

	// time 초 (게임 시간) 뒤에 func 실행
	public static void CallFuncAfterTime(float time, Action func)
	{
		Timing.RunCoroutine(_CallFuncAfterTime(time, func));
	}

	// owner 의 코루틴으로 실행 : owner 가 꺼지거나 파괴되면 취소 (owner 가 없으면 위와 같이 실행)
	public static void CallFuncAfterTime(float time, Action func, MonoBehaviour owner)
	{
		if (owner == null)
			CallFuncAfterTime(time, func);
		else
			owner.StartCoroutine(_WaitAndCall(time, func));
	}

	private static IEnumerator _WaitAndCall(float time, Action func)
	{
		yield return new WaitForSeconds(time);
		func();
	}

	private static IEnumerator<float> _CallFuncAfterTime(float time, Action func)
	{
		yield return Timing.WaitForSeconds(time);
		func();
	}

	// 트리거로 바뀐 애니메이션이 끝나면 func 실행
	public static void CallFuncAfterChangedAnimEnd(MonoBehaviour mono, Animator ani, Action func)
	{
		mono.StartCoroutine(_CallFuncAfterChangedAnimEnd(ani, func));
	}

	private static IEnumerator _CallFuncAfterChangedAnimEnd(Animator ani, Action func)
	{
		yield return null;
		yield return new WaitForSeconds(ani.GetCurrentAnimatorStateInfo(0).length);
		func();
	}

	public static void CallStopAllCoroutine(MonoBehaviour mono)
	{
		mono.StopAllCoroutines();
	}

	// 문의 메일 : bRateUs 는 평가 팝업(별 3개 이하)에서 온 경우
	public static void SendMailEvent(bool bRateUs)
	{
		string subject = bRateUs ? "[Grow Tower] Feedback" : "[Grow Tower] Question";
		string body = string.Format("\n\n\nVersion : {0}\nID : {1}", BundleVersion.bundleversion, UserData._CaUId);
		Application.OpenURL(string.Format("mailto:support@example.com?subject={0}&body={1}", Uri.EscapeDataString(subject), Uri.EscapeDataString(body)));
	}
}
