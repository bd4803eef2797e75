/*
 * Drives the loaded game scene through host commands (move, wait, click) and checks how the animal
 * and the zombie behave: idle wandering, chasing, giving up, reacting to hits, hiding at range and
 * removing their corpses. Every test first opens a fresh "Loading" scene, so both creatures start
 * at the spawn points kept below. TheAnimal and TheZombie come back null once a creature's object
 * is gone, and the corpse tests rely on that.
 */
using System.Linq;
using Survival;
using UnityEngine;
using Xunit;
using static Play;

public class CreatureTests
{
    /// <summary>
    /// The animal's position when the scene opens; tests compare against it to tell whether the
    /// animal has moved.
    /// </summary>
    static readonly Vector3 animalSpawn = new Vector3(20, 0, 20);
    static readonly Vector3 zombieSpawn = new Vector3(-20, 0, 20);

    /// <summary>
    /// Gets past the banner that comes up after four seconds and stops time: Close leaves the game
    /// paused, and Resume lets later waits run.
    /// </summary>
    static void Resume() => Do("wait 4.1", "click Close", "click Resume");

    [Fact]
    public void AnimalWaitsAndWandersNearItsSpawn()
    {
        Open("Loading");
        Do("wait 1");
        Assert.Equal(animalSpawn, TheAnimal.transform.position);
        Resume();
        // Samples the distance from spawn every 3 s for 60 s; the largest must show real movement
        // (at least 0.1) and stay within walkRadius plus 1 of slack.
        var farthest = 0f;
        for (int i = 0; i < 20; i++)
        {
            Do("wait 3");
            farthest = Mathf.Max(farthest, Vector3.Distance(animalSpawn, TheAnimal.transform.position));
        }
        Assert.InRange(farthest, 0.1f, TheAnimal.walkRadius + 1);
    }

    [Fact]
    public void AnimalChasesAndBitesThenDiesDroppingMeatAndItsCorpseGoesWhenThePlayerIsFar()
    {
        Open("Loading");
        // At (20, 12) the player is 8 units from the animal's spawn, close enough to draw it out;
        // z below 15 shows it came toward the player.
        Do("move 20 12", "wait 3");
        Assert.True(TheAnimal.transform.position.z < 15);
        // At least one bite must have landed in the 3 s, and health must not have fallen below 60.
        Assert.InRange(Player.Health, 60f, 92.5f + 2f);
        TheAnimal.GetHit(100);
        Assert.Equal(0f, TheAnimal.Health);
        // Two Food objects: the scene's own one plus the meat the animal drops. The zombie test
        // below finds only one, so the zombie drops none.
        Assert.Equal(2, Engine.Find<Food>().Count());
        // The corpse stays while the player is still near it and is removed once the player is at
        // z −20.
        Do("move 20 -5");
        Assert.NotNull(TheAnimal);
        Do("move 20 -20");
        Assert.Null(TheAnimal);
    }

    [Fact]
    public void AnimalGivesUpTheChaseBeyondItsLeaveDistance()
    {
        Open("Loading");
        // Half a second in range starts the chase; after running to z −20 the player must be more
        // than 20 units ahead of the animal.
        Do("move 20 12", "wait 0.5", "move 20 -20", "wait 3");
        Assert.True(Vector3.Distance(Player.transform.position, TheAnimal.transform.position) > 20);
    }

    [Fact]
    public void HitsProvokeTheAnimalButNotTheZombie()
    {
        Open("Loading");
        // At (0, 5) the player is exactly 25 units from both spawns, so any movement comes from
        // the hits.
        Do("move 0 5");
        TheAnimal.GetHit(1);
        TheZombie.GetHit(1);
        Do("wait 1");
        Assert.NotEqual(animalSpawn, TheAnimal.transform.position);
        Assert.Equal(zombieSpawn, TheZombie.transform.position);
        // The zombie starts with 60 health and loses exactly the 1 dealt.
        Assert.Equal(59f, TheZombie.Health);
    }

    [Fact]
    public void CreatureHidesBeyondSixtyAndComesOutOnlyUnderFifty()
    {
        Open("Loading");
        var character = TheAnimal.GetComponent<ThirdPersonCharacter>();
        // These moves put the player 65, 55 and 45 units from the animal's spawn: beyond sixty it
        // hides, at 55 it stays hidden because it only reappears under fifty, and at 45 it shows
        // again.
        Do("move 20 85");
        Assert.True(character.isHidded);
        Assert.False(character.skin.enabled);
        Do("move 20 75");
        Assert.True(character.isHidded);
        Do("move 20 65");
        Assert.False(character.isHidded);
        Assert.True(character.skin.enabled);
    }

    [Fact]
    public void ZombieWaitsThenChasesAndHitsForFiveToTwentyWithARandomSkin()
    {
        Open("Loading");
        Assert.Contains(TheZombie.skin.material.mainTexture, TheZombie.skinTextures);
        Do("wait 1");
        Assert.Equal(zombieSpawn, TheZombie.transform.position);
        // Four units from the zombie's spawn; the damage taken must be between 4 (5 less a unit of
        // slack) and 20.
        Do("move -20 16", "wait 2");
        Assert.InRange(100f - Player.Health, 5f - 1f, 20f);
    }

    [Fact]
    public void ZombieNeverGivesUpTheChase()
    {
        Open("Loading");
        // A brief approach starts the chase; after the player flees to z −20 the zombie must have
        // followed more than 5 units from its spawn.
        Do("move -20 16", "wait 0.2", "move 20 -20", "wait 3");
        Assert.True(Vector3.Distance(zombieSpawn, TheZombie.transform.position) > 5);
    }

    [Fact]
    public void ZombieDiesAndItsCorpseGoesWhenThePlayerIsFar()
    {
        Open("Loading");
        TheZombie.GetHit(100);
        Assert.Equal(0f, TheZombie.Health);
        // Thirty-five units away the corpse is removed.
        Do("move -20 -15");
        Assert.Null(TheZombie);
        Assert.Single(Engine.Find<Food>());
    }
}
