/*
 * Plays looping music and one-shot effects on two AudioSources, with both volumes stored in
 * PlayerPrefs and a default of 1. Bundle audio loads through a new AssetBundleGetter on each call.
 * bgmName holds the latest requested track so that late loads are dropped, and bgmScale keeps a
 * track's own level under later volume changes.
 */
using UnityEngine;
using util;
using def;

/// <summary>
/// BGM と SE の再生. 音量は PlayerPrefs に保存する
/// </summary>
public class AudioManager : MonoSingleton<AudioManager>
{
	private const string BGM_VOLUME_KEY = "BGMVolume";
	private const string SE_VOLUME_KEY = "SEVolume";

	[SerializeField]
	private AudioSource bgmSource;
	[SerializeField]
	private AudioSource seSource;
	[SerializeField]
	private AudioClip yesClip;
	[SerializeField]
	private AudioClip noClip;
	[SerializeField]
	private AudioClip returnClip;
	[SerializeField]
	private AudioClip selectClip;

	private string bgmName = string.Empty;
	private float bgmScale = 1f;

	void Awake()
	{
		if (this != instance)
		{
			Destroy(this);
			return;
		}
		DontDestroyOnLoad(gameObject);
	}

	public void PlayBGM(AudioClip clip)
	{
		bgmName = string.Empty;
		bgmScale = 1f;
		bgmSource.clip = clip;
		bgmSource.loop = true;
		bgmSource.volume = GetBGMVolume();
		bgmSource.Play();
	}

	/// <summary>
	/// アセットバンドル audio/name の BGM を鳴らす
	/// </summary>
	public void PlayBGM(string name, float volume)
	{
		// If the same track is still playing, nothing reloads and the new volume is ignored.
		if (bgmName == name && bgmSource.isPlaying)
		{
			return;
		}
		bgmName = name;
		AssetBundleGetter getter = new GameObject("AssetBundleGetter").AddComponent<AssetBundleGetter>();
		getter.Setup(AssetBundleType.audio, name, (Object clip) => {
			// A newer PlayBGM or a StopBGM changed bgmName in the meantime. For example, if "a"
			// and then "b" are requested before "a" loads, the "a" clip is discarded here.
			if (bgmName != name)
			{
				return;
			}
			bgmScale = volume;
			bgmSource.clip = clip as AudioClip;
			bgmSource.loop = true;
			// For example, a stored volume of 0.8 times a track volume of 0.5 gives 0.4.
			bgmSource.volume = GetBGMVolume() * bgmScale;
			bgmSource.Play();
		});
	}

	public void StopBGM(float fadeTime)
	{
		bgmName = string.Empty;
		bgmSource.Stop();
	}

	public void PlaySE(string name, float delay = 0f)
	{
		AssetBundleGetter getter = new GameObject("AssetBundleGetter").AddComponent<AssetBundleGetter>();
		getter.Setup(AssetBundleType.audio, name, (Object clip) => {
			if (clip != null)
			{
				seSource.PlayOneShot(clip as AudioClip, GetSEVolume());
			}
		});
	}

	public void PlayYes()
	{
		seSource.PlayOneShot(yesClip, GetSEVolume());
	}

	public void PlayNo()
	{
		seSource.PlayOneShot(noClip, GetSEVolume());
	}

	public void PlayReturn()
	{
		seSource.PlayOneShot(returnClip, GetSEVolume());
	}

	public void PlaySelect()
	{
		seSource.PlayOneShot(selectClip, GetSEVolume());
	}

	public float GetBGMVolume()
	{
		return PlayerPrefs.GetFloat(BGM_VOLUME_KEY, 1f);
	}

	public float GetSEVolume()
	{
		return PlayerPrefs.GetFloat(SE_VOLUME_KEY, 1f);
	}

	public void ChangeBGMVolume(float volume)
	{
		PlayerPrefs.SetFloat(BGM_VOLUME_KEY, volume);
		// The track scale is kept: 0.6 with a scale of 0.5 plays at 0.3.
		bgmSource.volume = volume * bgmScale;
	}

	public void ChangeSEVolume(float volume)
	{
		// The SE volume is only stored; effects read it each time they play.
		PlayerPrefs.SetFloat(SE_VOLUME_KEY, volume);
	}
}
