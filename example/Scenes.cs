// The host's part of the engine: it ships the prefabs as resources, lays out the scenes in code
// (scenes are not written as engine files), carries out typed commands and tells what a player
// would see. The tests lay out the same scenes through it.
using System;
using System.Globalization;
using System.Linq;
using Survival;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.Events;
using UnityEngine.UI;

public static class Scenes
{
    /// <summary>
    /// Seconds per host frame. It equals Time.fixedDeltaTime, so each Engine.Frame at normal time
    /// scale runs one fixed step. At time scale 0 it runs none.
    /// </summary>
    public const float frame = 0.02f;
    /// <summary>
    /// The same number goes on every creature body and into the player's zombieLayer, so both sides
    /// agree on it.
    /// </summary>
    public const int creatureLayer = 8;

    /// <summary>
    /// Resources.Add takes each prefab out of the scene list. Components added to a prefab after
    /// that are not woken by AddComponent; they wake in each copy that Instantiate makes. Running
    /// this again overwrites the resources and scenes by name.
    /// </summary>
    public static void Register()
    {
        var sounds = Prefab("UISounds");
        sounds.AddComponent<UISounds>().audioSource = sounds.AddComponent<AudioSource>();

        var music = Prefab("MusicPlayer");
        var source = music.AddComponent<AudioSource>();
        // Nothing was added under this path, so this is a blank clip named music.
        source.clip = Resources.Load<AudioClip>("Music/music");
        music.AddComponent<MusicPlayer>().audioSource = source;

        var meat = Prefab("Meat");
        meat.tag = "Food";
        meat.AddComponent<Food>();
        Sphere(meat, 1f).isTrigger = true;

        Engine.AddScene("MainMenu", BuildMainMenu);
        // The Loading scene builds the whole game at once, with no separate loading step.
        Engine.AddScene("Loading", BuildGame);
    }

    public static void BuildMainMenu()
    {
        // MainMenu wakes inside AddComponent, before the four button fields below are set. Status
        // reads sound and music as on or off from whether the On buttons are active.
        var menu = Make("MainMenu").AddComponent<MainMenu>();
        AddButton("Play", null, menu.OnPlayButton);
        menu.soundButtonOn = AddButton("SoundOn", null, menu.OnSoundOnButton).gameObject;
        menu.soundButtonOff = AddButton("SoundOff", null, menu.OnSoundOffButton).gameObject;
        menu.musicButtonOn = AddButton("MusicOn", null, menu.OnMusicOnButton).gameObject;
        menu.musicButtonOff = AddButton("MusicOff", null, menu.OnMusicOffButton).gameObject;
    }

    /// <summary>
    /// Every root made here is removed by the next scene load unless it is marked as kept.
    /// </summary>
    public static void BuildGame()
    {
        // Game wakes inside AddComponent, before any field below is set. All of them are in place
        // by its Start, which waits for the first frame.
        var game = Make("Game").AddComponent<Game>();
        game.gameGUI = Make("GamePanel");
        game.pauseGUI = Make("PausePanel");
        game.loseGUI = Make("LosePanel");
        game.actionGUI = Make("ActionPanel");
        AddButton("Pause", game.gameGUI, game.Pause);
        AddButton("Resume", game.pauseGUI, game.Play);
        // Both panels get buttons with the same names. Click takes the first active match, so the
        // click goes to whichever panel is shown.
        foreach (var panel in new[] { game.pauseGUI, game.loseGUI })
        {
            AddButton("Restart", panel, game.Restart);
            AddButton("Menu", panel, game.LoadMenu);
        }

        game.healthBar = Make("HealthBar", game.gameGUI).AddComponent<Image>();
        game.healthBarTweener = game.healthBar.gameObject.AddComponent<UITween>();
        game.healthBarHighlight = Make("HealthHighlight", game.healthBar.gameObject);
        game.satietyBar = Make("SatietyBar", game.gameGUI).AddComponent<Image>();
        game.satietyBarTweener = game.satietyBar.gameObject.AddComponent<UITween>();
        game.satietyBarHighlight = Make("SatietyHighlight", game.satietyBar.gameObject);
        game.redRect = Make("RedFlash").AddComponent<Image>();
        // This starts inactive. Until something shows it, Status reports the weapon as none.
        game.attackButtonSprite = Make("AttackIcon", game.gameGUI, false).AddComponent<Image>();
        game.joystick = Make("Joystick", game.gameGUI).AddComponent<EasyJoystick>();
        game.attackButton = AddButton("Attack", game.gameGUI);
        game.jumpButton = AddButton("Jump", game.gameGUI);
        game.healthButton = AddButton("Health", game.gameGUI);
        game.satietyButton = AddButton("Satiety", game.gameGUI);
        game.daggerButton = AddButton("Dagger", game.gameGUI);
        game.hammerButton = AddButton("Hammer", game.gameGUI);
        game.axeButton = AddButton("Axe", game.gameGUI);
        game.spearButton = AddButton("Spear", game.gameGUI);

        // The banner starts hidden. Its Store and Close buttons can't be clicked until it is
        // shown, because Find skips anything under an inactive parent.
        game.ebanner = Make("Banner", null, false);
        var banner = game.ebanner.AddComponent<Ebanner>();
        AddButton("Store", game.ebanner, banner.GoToMarket);
        AddButton("Close", game.ebanner, banner.CloseBuner);

        var player = Make("Player").AddComponent<PlayerController>();
        player.maxHealth = 100;
        player.zombieLayer = creatureLayer;
        Sphere(player.gameObject, 0.5f);
        // The animator sits on the model, whose listener forwards the attack clip's HitTarget.
        var model = Make("Model", player.gameObject);
        player.anim = model.AddComponent<Animator>();
        player.anim.events["ShovelAttack"] = new[] { "HitTarget" };
        model.AddComponent<PlayerAnimatorListener>();
        // Only the attack sphere's place and radius are used, for the sphere cast.
        player.sphereForCast = Sphere(Make("AttackSphere", player.gameObject), 0.3f);
        player.sphereForCast.enabled = false;
        // The arguments after owned are damage, distance, delay and animation speed. For example,
        // the hammer hits for 25 at a reach of 1.5 with a 1.2 delay. Only the dagger starts owned.
        player.dagger = NewWeapon("dagger", model, true, 10, 1.5f, 0.5f, 1.5f);
        player.hammer = NewWeapon("hammer", model, false, 25, 1.5f, 1.2f, 0.8f);
        player.axe = NewWeapon("axe", model, false, 20, 1.8f, 0.9f, 1f);
        player.spear = NewWeapon("spear", model, false, 15, 3f, 0.8f, 1.2f);

        var animal = Creature<Animal>("Animal", new Vector3(20, 0, 20), 3f);
        animal.maxHealth = 50;
        animal.damage = 10;
        animal.aggressionDistance = 10;
        animal.leaveDistance = 20;
        animal.walkRadius = 5;
        animal.destroyCorpseDistance = 30;
        // Make puts the meat point at the animal's own position, and the point follows the animal
        // as its child.
        animal.meatPoints = new[] { Make("MeatPoint", animal.gameObject).transform };
        // This is the prefab from Register, kept out of the scene, so each meat must be
        // instantiated from it.
        animal.meatPrefab = Resources.Load<GameObject>("Meat");

        var zombie = Creature<Zombie>("Zombie", new Vector3(-20, 0, 20), 2f);
        zombie.maxHealth = 60;
        zombie.aggressionDistance = 8;
        zombie.leaveDistance = 20;
        zombie.destroyCorpseDistance = 30;
        // This is the renderer that Creature added and gave to ThirdPersonCharacter, so hiding the
        // body hides this skin too.
        zombie.skin = zombie.GetComponent<SkinnedMeshRenderer>();
        zombie.skinTextures = new[] { new Texture { name = "zombie-green" }, new Texture { name = "zombie-grey" } };

        // Only the food pickup gets a component. The weapon pickups carry just their tag and a
        // trigger sphere.
        Pickup("Food", new Vector3(5, 0, 0)).AddComponent<Food>();
        Pickup("Hammer", new Vector3(0, 0, 5));
        Pickup("Axe", new Vector3(-5, 0, 0));
        Pickup("Spear", new Vector3(0, 0, -5));

        Make("Level").AddComponent<level>();
    }

    static GameObject Prefab(string name)
    {
        var prefab = new GameObject(name);
        Resources.Add(name, prefab);
        return prefab;
    }

    /// <summary>
    /// The parent is set before localPosition, so a new object sits at its parent's origin, or at
    /// the world origin with no parent. An inactive object is skipped by Engine.Find, so its
    /// behaviours don't run and its buttons can't be clicked.
    /// </summary>
    static GameObject Make(string name, GameObject parent = null, bool active = true)
    {
        var obj = new GameObject(name);
        obj.transform.parent = parent?.transform;
        obj.transform.localPosition = Vector3.zero;
        obj.SetActive(active);
        return obj;
    }

    static SphereCollider Sphere(GameObject obj, float radius)
    {
        var sphere = obj.AddComponent<SphereCollider>();
        sphere.radius = radius;
        return sphere;
    }

    /// <summary>
    /// With no onClick, the button gets no listener here and a click on it does nothing until one
    /// is added.
    /// </summary>
    static Button AddButton(string name, GameObject parent, UnityAction onClick = null)
    {
        var button = Make(name, parent).AddComponent<Button>();
        if (onClick != null)
            button.onClick.AddListener(onClick);
        return button;
    }

    static Weapon NewWeapon(string name, GameObject model, bool owned, float damage, float distance, float delay, float animationSpeed)
    {
        return new Weapon
        {
            isEnabled = owned, model = Make(name, model, false), damage = damage, distance = distance,
            delay = delay, animationSpeed = animationSpeed, sprite = new Sprite { name = name }
        };
    }

    /// <summary>
    /// T is added last, and AddComponent wakes it at once, so its Awake already sees the agent,
    /// animator, body and collider. Fields the caller sets afterwards, such as maxHealth, are not
    /// set yet at Awake. They are set before its Start on the next frame.
    /// </summary>
    static T Creature<T>(string name, Vector3 place, float speed) where T : MonoBehaviour, new()
    {
        var body = Make(name);
        body.layer = creatureLayer;
        body.transform.position = place;
        var agent = body.AddComponent<NavMeshAgent>();
        agent.speed = speed;
        agent.stoppingDistance = 1;
        // Playing the Hitting state queues HitTarget and then EndHitting, which are sent to this
        // body's behaviours on the following frame.
        body.AddComponent<Animator>().events["Hitting"] = new[] { "HitTarget", "EndHitting" };
        body.AddComponent<ThirdPersonCharacter>().skin = body.AddComponent<SkinnedMeshRenderer>();
        Sphere(body, 0.5f);
        return body.AddComponent<T>();
    }

    /// <summary>
    /// The tag doubles as the object's name, so Status and lookups see the same word.
    /// </summary>
    static GameObject Pickup(string tag, Vector3 place)
    {
        var pickup = Make(tag);
        pickup.tag = tag;
        pickup.transform.position = place;
        Sphere(pickup, 1f).isTrigger = true;
        return pickup;
    }

    // Carries out one typed command and runs its frames; false for a command it does not know.
    public static bool Run(string command)
    {
        // Extra spaces are dropped. An empty line gives no first word, so it falls to default and
        // returns false.
        var words = command.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        switch (words.FirstOrDefault())
        {
            case "click" when words.Length == 2:
                Click(words[1]);
                break;
            case "key" when words.Length == 2 && Enum.TryParse(words[1], true, out KeyCode key):
                Input.Press(key);
                break;
            case "wait" when words.Length == 2:
                // A word that is not a number makes float.Parse throw, and Run does not catch it.
                Wait(float.Parse(words[1], CultureInfo.InvariantCulture));
                // Wait runs its own frames. If a scene loads during them, the new scene's first
                // frame comes with the next command.
                return true;
            case "move" when words.Length == 3:
                Move(float.Parse(words[1], CultureInfo.InvariantCulture), float.Parse(words[2], CultureInfo.InvariantCulture));
                break;
            case "ad" when words.Length == 2 && Enum.TryParse(words[1], true, out ShowResult result):
                Advertisement.result = result;
                break;
            default:
                return false;
        }
        // For example, a click whose handler calls Application.LoadLevel raises loads during this
        // frame. The second frame then runs the new scene's Awake and Start before Status prints.
        var loads = Engine.loads;
        Engine.Frame(frame);
        // A scene loaded at the end of the frame is first seen after its own first frame.
        if (Engine.loads != loads)
            Engine.Frame(frame);
        return true;
    }

    public static void Wait(float seconds)
    {
        // For example, wait 1 gives 50 frames and wait 0.5 gives 25. A zero or negative wait runs
        // none, and the loop stops early once Application.Quit sets quit.
        for (int frames = (int)Math.Round(seconds / frame); frames > 0 && !Engine.quit; frames--)
            Engine.Frame(frame);
    }

    // A click reaches a button only while it is shown.
    public static void Click(string name)
    {
        // Names match without regard to case. When several shown buttons share a name, the one
        // made first wins.
        var button = Engine.Find<Button>().FirstOrDefault(b => string.Equals(b.name, name, StringComparison.OrdinalIgnoreCase));
        if (button)
            button.onClick.Invoke();
        else
            Console.WriteLine("no button shown: " + name);
    }

    // No movement script is in the code, so the host puts the player there, facing the way it went.
    public static void Move(float x, float z)
    {
        if (!PlayerController.Instance)
        {
            Console.WriteLine("no player");
            return;
        }
        var body = PlayerController.Instance.transform;
        // The player keeps its height. Turning before moving makes it face from the old spot to
        // the new one, and a move to the same spot leaves the turn unchanged.
        var place = new Vector3(x, body.position.y, z);
        body.LookAt(place);
        body.position = place;
    }

    public static string Status()
    {
        var line = "[" + Engine.scene + "]";
        // MainMenu exists only in the menu scene, so elsewhere this loop adds nothing.
        foreach (var menu in Engine.Find<MainMenu>())
            line += $" sound {(menu.soundButtonOn.activeSelf ? "on" : "off")} | music {(menu.musicButtonOn.activeSelf ? "on" : "off")}";
        if (Game.Instance)
        {
            var game = Game.Instance;
            // Panels are listed in this fixed order, and inactive ones are left out.
            var shown = new[] { game.gameGUI, game.pauseGUI, game.loseGUI, game.actionGUI, game.ebanner }.Where(p => p.activeSelf).Select(p => p.name);
            var weapon = game.attackButtonSprite.gameObject.activeSelf ? game.attackButtonSprite.sprite.name : "none";
            // Fill is shown as a percentage with at most one decimal, so 0.5 prints 50% and 0.333
            // prints 33.3%.
            line += $" {game.state} | shown: {string.Join(", ", shown)}"
                + $" | health {game.healthBar.fillAmount * 100:0.#}%{(game.healthBarHighlight.activeSelf ? " LOW" : "")}"
                + $" satiety {game.satietyBar.fillAmount * 100:0.#}%{(game.satietyBarHighlight.activeSelf ? " LOW" : "")}"
                + $" red {game.redRect.color.a:0.00} | weapon {weapon}";
            foreach (var animal in Engine.Find<Animal>())
                line += CreatureStatus(animal, animal.Health);
            foreach (var zombie in Engine.Find<Zombie>())
                line += CreatureStatus(zombie, zombie.Health);
        }
        // Reading Instance creates the kept music player from its prefab if nothing has yet.
        var music = MusicPlayer.Instance.audioSource;
        return line + $" | music {(music.isPlaying ? "playing" : "off")} {music.volume:0.#}";
    }

    /// <summary>
    /// The caller passes the health in, since the parameter is a plain MonoBehaviour. An animal at
    /// (20, 0, 20) with 50 health prints "| Animal 50 at (20, 20)".
    /// </summary>
    static string CreatureStatus(MonoBehaviour creature, float health)
    {
        var place = creature.transform.position;
        var hidden = creature.GetComponent<ThirdPersonCharacter>().isHidded ? " hidden" : "";
        return $" | {creature.name} {health:0.#} at ({place.x:0.#}, {place.z:0.#}){hidden}";
    }
}
