using UnityEngine;

/// <summary>
/// 사운드 매니저 : 배경음 채널 하나, 효과음은 돌려 쓰는 채널 8개와 반복음마다 새 채널.
/// 클립은 Resources/Sound/ 에서 이름으로 읽는다.
/// </summary>
public class MGSound : MonoBehaviour
{
	public static MGSound _instance;

	public static MGSound instance
	{
		get
		{
			if (_instance == null)
			{
				new GameObject("MGSound").AddComponent<MGSound>();
			}
			return _instance;
		}
	}

	private const int _EFF_CHANNEL = 8;
	private AudioSource _bgmSource;
	private EffectSource[] _effSources;
	private int _effIdx;

	void Awake()
	{
		_instance = this;
		DontDestroyOnLoad(gameObject);

		_bgmSource = gameObject.AddComponent<AudioSource>();
		_bgmSource.loop = true;
		_effSources = new EffectSource[_EFF_CHANNEL];
		for (int i = 0; i < _EFF_CHANNEL; i++)
		{
			_effSources[i] = newSource();
		}
	}

	// UIShowOption이 저장한 설정, 저장된 값이 없으면 켜짐
	public void init()
	{
		Environments._bgmOn = PlayerPrefs.GetInt("BgmOn", 1);
		Environments._effOn = PlayerPrefs.GetInt("EffOn", 1);
	}

	public void playBgm(string name)
	{
		if (Environments._bgmOn == 0)
		{
			return;
		}
		_bgmSource.clip = Resources.Load<AudioClip>("Sound/" + name);
		_bgmSource.Play();
	}

	public void stopBgm()
	{
		_bgmSource.Stop();
	}

	/// <summary>
	/// 효과음이 꺼져 있으면 null. 반복음은 자기 채널을 받고, 호출한 쪽이 그 채널의 볼륨을 조절한다.
	/// </summary>
	public EffectSource playEff(string name, float volume = 1f, bool loop = false)
	{
		if (Environments._effOn == 0)
		{
			return null;
		}

		EffectSource eff;
		if (loop)
		{
			eff = newSource();
		}
		else
		{
			eff = _effSources[_effIdx];
			_effIdx = (_effIdx + 1) % _EFF_CHANNEL;
		}
		eff.mySource.clip = Resources.Load<AudioClip>("Sound/" + name);
		eff.mySource.volume = volume;
		eff.mySource.loop = loop;
		eff.mySource.Play();
		return eff;
	}

	private EffectSource newSource()
	{
		EffectSource eff = new EffectSource();
		eff.mySource = gameObject.AddComponent<AudioSource>();
		return eff;
	}
}
