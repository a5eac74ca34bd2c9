/// <summary>
/// 인앱 결제 매니저 : 부팅 때 만들어 둔다 (PlayerPrefEx.init 뒤)
/// </summary>
public class MGPurchaser
{
	public static MGPurchaser instance = new MGPurchaser();

	public void generate()
	{
	}
}
