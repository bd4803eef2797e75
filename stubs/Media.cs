// Stand-in for the engine's sound, art and animation types: the engine can't be had here.
// AudioSource stands for the speaker and prints the clip that plays; art is blank placeholders.
using System.Collections.Generic;

namespace UnityEngine
{
    public class AudioClip : Object
    {
    }

    public class Sprite : Object
    {
    }

    public class Texture : Object
    {
    }

    public class Material : Object
    {
        public Texture mainTexture;
    }

    public class SkinnedMeshRenderer : Behaviour
    {
        public Material material = new Material();
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1;
        public bool isPlaying { get; private set; }

        public void Play()
        {
            isPlaying = true;
            Engine.Print($"sound: {clip.name} (volume {volume:0.##})");
        }

        public void Pause()
        {
            isPlaying = false;
            Engine.Print($"sound: {clip.name} paused");
        }

        public void Stop()
        {
            isPlaying = false;
            Engine.Print($"sound: {clip.name} stopped");
        }

        public void PlayOneShot(AudioClip oneShot) => Engine.Print("sound: " + oneShot.name);
    }

    public class Animator : Behaviour
    {
        public float speed = 1;

        // Stand-in only: the methods that a state or a bool sends, as a clip's animation events
        // do. The engine sends them to the behaviours on this object on the next frame.
        public readonly Dictionary<string, string[]> events = new Dictionary<string, string[]>();

        public void Play(string stateName, int layer, float normalizedTime) => SendEvents(stateName);

        public void SetBool(string name, bool value)
        {
            if (value)
                SendEvents(name);
        }

        public void SetFloat(string name, float value)
        {
        }

        void SendEvents(string key)
        {
            if (events.TryGetValue(key, out var methods))
                foreach (var method in methods)
                    Engine.animationEvents.Add((gameObject, method));
        }
    }
}
