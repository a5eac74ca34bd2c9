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

	// 공지와 우편함 글 : 제목, 본문, 빈 줄
	public static string ToText(System.Collections.Generic.List<MESSAGE_INFO> list)
	{
		var sb = new System.Text.StringBuilder();
		foreach (MESSAGE_INFO m in list)
		{
			sb.AppendLine(m.title).AppendLine(m.text).AppendLine();
		}
		return sb.ToString().TrimEnd();
	}
}
