/// <summary>
/// 로비에서 선택한 영웅, 타워
/// </summary>
public class UICursorData
{
	public static ePrefabs _pickHeroName;
	public static int _pickTowerIdx = -1;
	public static ePrefabs _pickTowerName;
}
