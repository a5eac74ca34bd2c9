/// <summary>
/// sin / cos 표 : 표를 읽는 코드가 없어 부팅 때 부르는 genData만 둔다
/// </summary>
public class Trigonometric
{
	public static void genData()
	{
	}
}
