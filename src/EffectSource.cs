using UnityEngine;

/// <summary>
/// MGSound.playEff가 돌려주는 효과음 채널
/// </summary>
public class EffectSource
{
	public AudioSource mySource;
}
