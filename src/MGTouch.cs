/// <summary>
/// 터치 매니저 : 부팅 때 만들어 둔다
/// </summary>
public class MGTouch
{
	public static MGTouch instance = new MGTouch();

	public void generate()
	{
	}
}
