/// <summary>
/// Server answers; values come as strings, as the rank popup converts them.
/// </summary>
public class RANK_MY_INFO
{
	public string ca_uid;
	public string rank;
}

public class RANK_RANGE_INFO
{
	public string ca_uid;
	public string nickname;
	public string score;
	public string lv_enhance_avg;
}

public class RANK_TOP_RANK : RANK_RANGE_INFO
{
}

public class MESSAGE_INFO
{
	public int id;
	public string title;
	public string text;
}
