using UnityEngine;

/// <summary>
/// 0~359도 sin / cos 표
/// </summary>
public class Trigonometric
{
	public static float[] _sin = new float[360];
	public static float[] _cos = new float[360];

	public static void genData()
	{
		for (int i = 0; i < 360; i++)
		{
			_sin[i] = Mathf.Sin(i * Mathf.PI / 180f);
			_cos[i] = Mathf.Cos(i * Mathf.PI / 180f);
		}
	}
}
