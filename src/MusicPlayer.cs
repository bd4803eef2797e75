using UnityEngine;

public class MusicPlayer : MonoBehaviour 
{
	private static MusicPlayer instance;

	/// <summary>
	/// Made on first use from the "MusicPlayer" prefab, which must carry a MusicPlayer with
	/// audioSource set, and kept across scene loads.
	/// </summary>
	public static MusicPlayer Instance
	{
		get
		{
			if(instance == null)
			{
				var obj = GameObject.Instantiate(Resources.Load<GameObject>("MusicPlayer"));
				instance = obj.GetComponent<MusicPlayer>();

				DontDestroyOnLoad(obj);
			}
			return instance;
		}
	}

	public AudioSource audioSource;

	public float minVolume = 0.3f;

	public void Enabled(bool enabled)
	{
		if(!enabled)
		{
			audioSource.Stop();
		}
		else if(!audioSource.isPlaying)
		{
			audioSource.Play();
		}
	}

	public void MaxVolume()
	{
		audioSource.volume = 1f;
	}

	public void MinVolume()
	{
		audioSource.volume = minVolume;
	}

	public void Pause()
	{
		audioSource.Pause();
	}

	public void Play()
	{
		if(Sounds.MusicEnabled && !audioSource.isPlaying)
		{
			audioSource.Play();
		}
	}
}
