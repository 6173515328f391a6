// The scene files' part: builds scene 0 (the intro) and scene 1 (the main scene) as the Unity scenes hold them.
// Each manager, menu, pop-up and mini-game is in the main scene once, GameManager's object first; the blank-scene
// helper fills what only shows; this file sets only the links, prefabs and array lengths that the jobs need.
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public static class Scenes
{
    /// <summary>
    /// Scene builders are keyed by index. Program loads index 0 first, and the intro needs only its
    /// IntroManager root.
    /// </summary>
    public static void Register()
    {
        Engine.RegisterScene(0, Intro);
        Engine.RegisterScene(1, MainScene);
    }

    private static void Intro()
    {
        Engine.FillBlanks(Root<IntroManager>());
    }

    private static void MainScene()
    {
        var game = Root<GameManager>();
        // These Animator events fire half a second into the "MainToEvol" and "EvolToMain" clips
        // and switch GameManager's view.
        var swap = game.gameObject.AddComponent<Animator>();
        swap.AddEvent("MainToEvol", 0.5f, game.GotoEvolution);
        swap.AddEvent("EvolToMain", 0.5f, game.GotoMain);
        game.main_Overlay = new RectTransform[1];

        var crying = Root<CryingSystem>();
        crying.stormWaterParticle = new ParticleSystem[2];
        crying.unimportantBgs = new SpriteRenderer[2];
        // The loop runs over charPrefab's own initialized length and fills each slot with a prefab
        // named "Character i".
        for (int i = 0; i < crying.charPrefab.Length; i++)
            crying.charPrefab[i] = Prefab<Animator>("Character " + i).gameObject;

        var ui = Root<CryingUISystem>();
        // The order must follow MainMenuType. CryingUISystem.StoreCoolTime casts the entry at
        // MainMenuType.Shop to Menu_Shop, so Menu_Shop must sit there.
        ui.mainMenus = new MainMenu[] { Root<Menu_Tear>(), Root<Menu_Heart>(), Root<Menu_Fairy>(), Root<Menu_Upgrade>(), Root<Menu_Shop>() };

        var bottom = Root<BottomUIManager>();
        var game2048 = Root<Game2048>();
        var flappy = Root<GameFlappyBird>();
        // One panel object is shared by BottomUIManager and the mini-game through a chained
        // assignment.
        bottom.panel2048 = game2048.selectStagePanel = Panel(bottom, "panel2048");
        bottom.panelFlappy = flappy.selectStagePanel = Panel(bottom, "panelFlappy");
        game2048.prefab_Slot = Prefab<Slot2048>("Slot2048").gameObject;
        flappy.prefab_fairy = Prefab<MiniGameFairy>("MiniGameFairy").gameObject;
        // The fairy gets a body and a collider for the flappy mini-game's physics.
        flappy.prefab_fairy.AddComponent<Rigidbody2D>();
        flappy.prefab_fairy.AddComponent<Collider2D>();
        flappy.prefab_NormalObstacle = Obstacle<FlappyObstacle>("FlappyObstacle").gameObject;
        var doubleObstacle = Obstacle<FlappyDoubleObstacle>("FlappyDoubleObstacle");
        doubleObstacle.middle = Wall(doubleObstacle.gameObject, "middle", 0f).transform;
        flappy.prefab_DoubleObstacle = doubleObstacle.gameObject;
        flappy.prefab_NormalHeart = Prefab<MiniGameHeart>("MiniGameHeart").gameObject;
        flappy.prefab_NormalHeart.AddComponent<Collider2D>();
        flappy.prefab_PrimeHeart = Prefab<MiniGameLastHeart>("MiniGameLastHeart").gameObject;
        flappy.prefab_PrimeHeart.AddComponent<Collider2D>();
        // Only the first MonoBehaviour that GetComponent returns on each prefab is filled here.
        foreach (var prefab in new[] { game2048.prefab_Slot, flappy.prefab_fairy, flappy.prefab_NormalObstacle, flappy.prefab_DoubleObstacle, flappy.prefab_PrimeHeart })
            Engine.FillBlanks(prefab.GetComponent<MonoBehaviour>());

        var evolution = Root<EvolutionSystem>();
        // Each star prefab's tier equals its index. That way EvolutionStar, which spawns
        // starPrefabs[newTier], gets a star whose tier matches.
        for (int i = 0; i < evolution.starPrefabs.Length; i++)
        {
            var heart = Prefab<EvolutionStar>("Heart " + i);
            heart.tier = i;
            evolution.starPrefabs[i] = heart.gameObject;
        }

        var fairies = Root<FairyManager>();
        fairies.prefab_Flower = Prefab<FairyFlower>("FairyFlower").gameObject;
        var flower = fairies.prefab_Flower.GetComponent<FairyFlower>();
        flower.spriteRenderer = flower.gameObject.AddComponent<SpriteRenderer>();
        flower.collider = flower.gameObject.AddComponent<Collider2D>();
        flower.animator = flower.gameObject.AddComponent<Animator>();

        var hpEffect = Root<TotalHpEffect>();
        hpEffect.textPrefab = Prefab<TextEffect>("TextEffect").gameObject;
        hpEffect.textPrefab.AddComponent<Text>();
        // A "special" text effect child is added under TotalHpEffect, apart from the text prefab.
        Engine.Child(hpEffect.gameObject, "TotalHpEffect/special").AddComponent<Text>().gameObject.AddComponent<TextEffect>();

        crying.plantManager = Root<PlantManager>();
        // The scene gets two outer plants and a Tree, each holding hidden hearts: two golden
        // hearts, two golden hearts, and one NoonNaHeart.
        PlantWithHearts<OuterPlant, GoldenHeart>(2);
        PlantWithHearts<Tree, GoldenHeart>(2);
        PlantWithHearts<OuterPlant, NoonNaHeart>(1);
        var spinner = Root<SpinnerManager>();
        game.orbitTr = spinner.transform;
        spinner.orbit = Engine.Child(spinner.gameObject, "SpinnerManager/orbit").transform;
        for (int i = 0; i < spinner.planets.Length; i++)
        {
            // Each planet is a child of the orbit, and planetIndex is 1-based while the array slot
            // is 0-based.
            var planet = Engine.Child(spinner.orbit.gameObject, "SpinnerManager/planets[" + i + "]").AddComponent<HeartPlanet>();
            planet.planetIndex = i + 1;
            Engine.FillBlanks(planet);
            spinner.planets[i] = planet;
        }
        Root<SimplePopUp>();
        Root<PopUp_Skin>();
        Root<PopUp_Gift>();
        Root<PopUp_Quest>();
        Root<PopUp_Setting>();
        var collection = Root<PopUp_Collection>();
        collection.hatElements = new Element_Collection[Config.hatVariarity];
        collection.staffElements = new Element_Collection[Config.staffVariarity];
        collection.wingElements = new Element_Collection[Config.wingVariarity];
        collection.txt_Default = new Text[3];
        // The order is skin, gift, quest, setting, collection, which are the indexes
        // OnClickSubMenu uses. FindFirst returns the pop-ups created just above.
        ui.subMenus = new HidablePanel[] { Engine.FindFirst<PopUp_Skin>(), Engine.FindFirst<PopUp_Gift>(), Engine.FindFirst<PopUp_Quest>(), Engine.FindFirst<PopUp_Setting>(), collection };
        Root<LanguageManager>();
        Root<GlobalMessageSystem>();
        Root<SoundManager>();
        Root<TutorialManager>();
        Root<IAPManager>();
        Root<CentralTimer>();
        var perspective = Root<PerspectiveCameraControl>();
        game.perspectiveCamera = perspective.gameObject.AddComponent<Camera>();

        // ToArray takes a snapshot so objects created while filling do not disturb the
        // enumeration. Only the components of parentless objects are filled here.
        foreach (var go in Engine.Objects.ToArray())
            if (go.transform.parent == null)
                foreach (var c in go.GetComponents<MonoBehaviour>()) Engine.FillBlanks(c);
        // txt_Condition is read by name through reflection because only some Element subclasses
        // declare it. Elements without it are skipped by the null-conditional, and those with it
        // get the text moved under go_Condition.
        foreach (var element in Engine.Objects.SelectMany(go => go.GetComponents<Element>()).ToArray())
            (element.GetType().GetField("txt_Condition")?.GetValue(element) as Text)?.transform.SetParent(element.go_Condition.transform, false);

        // The special heart, every notice dot and the global message start hidden.
        crying.specialHeart.gameObject.SetActive(false);
        foreach (var notice in ui.mainNotices.Concat(ui.subNotices)) notice.SetActive(false);
        Engine.FindFirst<GlobalMessageSystem>().txt_Message.gameObject.SetActive(false);

        flappy.effect_Jewel.gameObject.AddComponent<Text>();
        flappy.effect_Hp.gameObject.AddComponent<Text>();
        // Floor and ceiling sit at y = -14 and 14, each 100 wide and 2 high.
        Wall(game.flappy_World.gameObject, "floor", -14f).size = new Vector2(100f, 2f);
        Wall(game.flappy_World.gameObject, "ceiling", 14f).size = new Vector2(100f, 2f);
        flappy.obstacleParent.SetParent(game.flappy_World, false);
    }

    /// <summary>A root object named after its main component.</summary>
    private static T Root<T>() where T : Component => new GameObject(typeof(T).Name).AddComponent<T>();

    /// <summary>An outer plant of the main view (a root) with hidden golden hearts of type THeart.</summary>
    private static void PlantWithHearts<TPlant, THeart>(int hearts) where TPlant : OuterPlant where THeart : GoldenHeart
    {
        var plant = Root<TPlant>();
        for (int i = 0; i < hearts; i++)
        {
            // Child names extend the plant's name, e.g. "OuterPlant/goldenHeart 0".
            var heart = Engine.Child(plant.gameObject, plant.name + "/goldenHeart " + i);
            heart.AddComponent<Animator>();
            heart.AddComponent<THeart>();
            heart.SetActive(false);
        }
    }

    private static T Prefab<T>(string name) where T : Component => Engine.Prefab(name).AddComponent<T>();

    private static HidablePanel Panel(Component owner, string field)
        => Engine.Child(owner.gameObject, owner.name + "/" + field).AddComponent<HidablePanel>();

    /// <summary>An obstacle prefab: its upper and lower parts are walls, 20 high, above and below its path,
    /// so that wherever the path lies they reach past the flappy world's floor or ceiling.</summary>
    private static T Obstacle<T>(string name) where T : FlappyObstacle
    {
        var obstacle = Prefab<T>(name);
        obstacle.upper = Wall(obstacle.gameObject, "upper", 10f, 20f).transform;
        obstacle.lower = Wall(obstacle.gameObject, "lower", -10f, 20f).transform;
        obstacle.flowers = new SpriteRenderer[2];
        return obstacle;
    }

    private static Collider2D Wall(GameObject parent, string part, float y, float height = 10f)
    {
        // Each wall is a child named "parent/part". It sits y units up locally, carries a
        // MiniGameWall marker, and has a box 2 wide and height high, 10 by default.
        var wall = Engine.Child(parent, parent.name + "/" + part);
        wall.transform.localPosition = new Vector3(0f, y, 0f);
        wall.AddComponent<MiniGameWall>();
        var collider = wall.AddComponent<Collider2D>();
        collider.size = new Vector2(2f, height);
        return collider;
    }
}
