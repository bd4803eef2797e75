using System.Linq;
using Survival;
using UnityEngine;
using UnityEngine.Advertisements;
using Xunit;

// The engine's state is static, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Lays out a scene through the host, with sound, music and ads as at first, and runs its first frame.
static class Play
{
    public static void Open(string scene)
    {
        Sounds.SoundEnabled = Sounds.MusicEnabled = true;
        Advertisement.result = ShowResult.Finished;
        Scenes.Register();
        Engine.Open(scene);
        Engine.Frame(Scenes.frame);
    }

    public static void Do(params string[] commands)
    {
        foreach (var command in commands)
            Assert.True(Scenes.Run(command));
    }

    public static int Printed(string line) => Engine.log.Count(l => l == line);

    public static PlayerController Player => PlayerController.Instance;
    public static Game TheGame => Game.Instance;
    public static Animal TheAnimal => Engine.Find<Animal>().SingleOrDefault();
    public static Zombie TheZombie => Engine.Find<Zombie>().SingleOrDefault();
}
