/// <summary>
/// 일꾼 오두막 이름과 일꾼 타입 변환
/// </summary>
public class GlobalEnum
{
	public static eWorkerType ReplaceWorkerType(string name)
	{
		// Any name other than the _02 and _03 huts, including a misspelled one, maps to
		// GoldWorker.
		switch (name)
		{
		case "bldg_workerhut_02":
			return eWorkerType.WoodWorker;
		case "bldg_workerhut_03":
			return eWorkerType.JewelWorker;
		default:
			return eWorkerType.GoldWorker;
		}
	}

	public static string ReplaceWorkerString(eWorkerType type)
	{
		// For the three hut names this inverts ReplaceWorkerType; any other worker type maps to
		// the _01 hut.
		switch (type)
		{
		case eWorkerType.WoodWorker:
			return "bldg_workerhut_02";
		case eWorkerType.JewelWorker:
			return "bldg_workerhut_03";
		default:
			return "bldg_workerhut_01";
		}
	}
}
