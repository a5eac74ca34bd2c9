// 게임 통계 메시지
public struct sGSD
{
	public eMsg _msg;
	public float _msgTime;
	public CONEntity _senderEn;
	public ePrefabs _senderObj;
	public eTeam _senderTeam;
}
