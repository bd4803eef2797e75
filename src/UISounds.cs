/*
 * Plays UI sound clips by key through one instance that is kept across scene loads. The static
 * entry points do nothing while Sounds.SoundEnabled is false. Otherwise, on first use, they create
 * the "UISounds" prefab, whose Awake registers it and loads six clips. PlaySound layers clips with
 * PlayOneShot, while the click replaces the source's clip and restarts it.
 */
using UnityEngine;

using System.Collections.Generic;

public class UISounds : MonoBehaviour 
{
	private static UISounds Instance;

	public AudioSource audioSource;

	private Dictionary<string, AudioClip> dictionary;

	private static void LoadInstance()
	{
		var obj = GameObject.Instantiate(Resources.Load<GameObject>("UISounds"));
		Instance = obj.GetComponent<UISounds>();

		DontDestroyOnLoad(obj);
	}

	private void Init()
	{
		dictionary = new Dictionary<string, AudioClip>();

		dictionary.Add("click", Resources.Load<AudioClip>("Sounds/click"));
		dictionary.Add("attack", Resources.Load<AudioClip>("Sounds/attack"));
		dictionary.Add("food", Resources.Load<AudioClip>("Sounds/food"));
		dictionary.Add("death", Resources.Load<AudioClip>("Sounds/death"));
		dictionary.Add("bag", Resources.Load<AudioClip>("Sounds/bag"));
		dictionary.Add("jump", Resources.Load<AudioClip>("Sounds/jump"));
	}

	public void Play(string clipName)
	{
		// A name missing from the six keys loaded in Init throws KeyNotFoundException.
		audioSource.PlayOneShot(dictionary[clipName]);
	}

	private void PlayWithAudioSource(string clipName)
	{
		Instance.audioSource.clip = dictionary[clipName];
		audioSource.Play();
	}

	public static void PlayClick()
	{	
		if (Sounds.SoundEnabled)
		{
			if(Instance == null)
			{
				LoadInstance();
			}
			
			Instance.PlayWithAudioSource("click");
		}
	}

	public static void PlaySound(string clipName)
	{
		if (Sounds.SoundEnabled)
		{
			if(Instance == null)
			{
				LoadInstance();
			}
			Instance.Play(clipName);
		}
	}

	public static void PlaySoundWithAudioSource(string clipName)
	{
		if (Sounds.SoundEnabled)
		{
			if(Instance == null)
			{
				LoadInstance();
			}

			Instance.PlayWithAudioSource(clipName);
		}
	}

	private void Awake()
	{
		// Only the first instance loads the clips and persists; a later copy keeps a null
		// dictionary.
		if(Instance == null)
		{
			Instance = this;
			Init();
			DontDestroyOnLoad(gameObject);
		}
	}
}
