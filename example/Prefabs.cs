// Stands in for the prefab files of the game's Resources folder, which Unity's editor keeps: the ten weapon
// stickmen (named by WeaponPref's codes) with their arrows, and the effects the stickmen load by name (Blood,
// CoinTake, freeze, shield, HeadshotTip, HealthUpAnimation); for the pickups and the bomb that the match scenes'
// item spawners hold; and the parts of the match scenes that two players and online play share: a player with
// its aiming console, and the enemies' spawner.
using System;
using UnityEngine;
using UnityEngine.StandIn;
using UnityEngine.UI;

public static partial class Game
{
    // the weapons: arrows a shot, an arrow's damage (health is 100), seconds to reload (the shop's delay per shot)
    static readonly (string code, int arrows, float damage, float reload)[] weaponStickmen =
    {
        ("StickmanArcher", 2, 30, 0.2f), ("StickmanAxe", 1, 100, 0.35f), ("StickmanKnife", 2, 50, 0.3f),
        ("StickmanTenis", 3, 20, 0.15f), ("StickmanSpear", 1, 60, 0.15f), ("StickmanGrenade", 1, 200, 0.5f),
        ("StickmanMagicCard", 3, 40, 0.25f), ("StickmanBrick", 1, 140, 0.45f), ("StickmanBottle", 1, 60, 0.2f),
        ("StickmanShovel", 1, 120, 0.4f),
    };

    static void registerPrefabs()
    {
        foreach (var w in weaponStickmen)
            prefabs.Add(() => Host.RegisterPrefab(w.code, Host.Asset(() => weaponStickman(w.code, w.arrows, w.damage, w.reload))));
        prefabs.Add(() => Host.RegisterPrefab("Blood", Host.Asset(() => prefabWithChild(make("Blood", null, typeof(BloodController)), "BloodParticleSystem", typeof(ParticleSystem)))));
        prefabs.Add(() => Host.RegisterPrefab("CoinTake", Host.Asset(() => prefabWithChild(make("CoinTake", null, typeof(CoinTakeController)), "number", typeof(Text)))));
        prefabs.Add(() => Host.RegisterPrefab("freeze", Host.Asset(() => make("freeze", null, typeof(FreezeElement), typeof(Image)))));
        prefabs.Add(() => Host.RegisterPrefab("shield", Host.Asset(() =>
        {
            GameObject shield = make("shield", null, typeof(ShieldController), typeof(Animator), typeof(Image), typeof(CircleCollider2D));
            shield.transform.tag = "Shield";
            shield.GetComponent<CircleCollider2D>().radius = 90;
            return shield;
        })));
        prefabs.Add(() => Host.RegisterPrefab("HeadshotTip", Host.Asset(() => label("HeadshotTip", null, "Headshot!").gameObject)));
        prefabs.Add(() => Host.RegisterPrefab("HealthUpAnimation", Host.Asset(() => make("HealthUpAnimation", null, typeof(Image)))));
    }

    // a weapon stickman: the character with its health bar; its body (Stickman) with the archer's animations,
    // head and body colliders, the hand holding a weapon generator for each arrow of a shot and one for the
    // super arrow; the bow that breaks out when it dies (the body falls onto the canvas); the arrows it shoots
    public static GameObject weaponStickman(string code, int arrows, float damage, float reload)
    {
        StickmanArcherCharacter character = make<StickmanArcherCharacter>(code, null);
        rectSize(character, 60, 160);
        character.x2DamageName = new[] { "Head" };
        character.destroyDelay = -1;
        HealthController health = make<HealthController>("Health", character.gameObject);
        health.maximumHealth = 100;
        health.transform.localPosition = new Vector3(0, 100);
        make("Top", health.gameObject, typeof(Image));
        StickmanArcherController archer = make<StickmanArcherController>("Stickman", character.gameObject, typeof(StickmanStartGenerator), typeof(Animation));
        rectSize(archer, 60, 160);
        archer.arrowLoadingTime = reload;
        archer.destroyDelay = 1;
        foreach (string clip in new[] { "Idle", "Bowing", "Pulling", "Shot", "beHit", "WalkToWard", "WalkBackWard", "WalkStop" })
            archer.GetComponent<Animation>().AddClip(new AnimationClip(), clip);
        rectSize(make<CircleCollider2D>("Head", archer.gameObject), 30, 30).transform.localPosition = new Vector3(0, 60);
        rectSize(make<BoxCollider2D>("Body", archer.gameObject), 30, 110).transform.localPosition = new Vector3(0, -15);
        GameObject hand = make("Hand_HHHAND", archer.gameObject);
        RectTransform arrow = arrowPrefab(code + "Arrow", damage), super = arrowPrefab(code + "SuperArrow", 300);
        for (int i = 0; i <= arrows; i++)
        {
            WeaponGenerator generator = make<WeaponGenerator>("Weapon", hand, typeof(WeaponIdentifier));
            generator.GetComponent<WeaponIdentifier>().identifier = i < arrows ? 0 : 1;
            generator.arrowPrefab = i < arrows ? arrow : super;
            generator.angleOffset = i < arrows ? (i - (arrows - 1) / 2f) * 4 : 0;
        }
        hand.transform.localPosition = new Vector3(20, 30);
        make<ObjectBreakout>("Bow", character.gameObject, typeof(Image)).enabled = false;
        foreach (Transform t in character.GetComponentsInChildren<Transform>(true)) t.gameObject.layer = 5;
        return character.gameObject;
    }

    // an arrow: it flies by its Rigidbody2D and sticks by its FixedJoint2D; one that hits no stickman is gone
    // 3 s after the shot
    static RectTransform arrowPrefab(string name, float damage)
    {
        ArrowController arrow = make<ArrowController>(name, null, typeof(Rigidbody2D), typeof(FixedJoint2D), typeof(Image), typeof(BoxCollider2D));
        rectSize(arrow, 60, 6);
        arrow.damage = damage;
        arrow.destroyDelay = 3;
        arrow.GetComponent<Rigidbody2D>().gravityScale = 50;
        return arrow.GetComponent<RectTransform>();
    }

    // the pickups that the item spawners drop, and the bomb: an arrow touching one takes it
    public static Transform itemPickup(string name)
    {
        return Host.Asset(() =>
        {
            GameObject item = make(name, null, typeof(Image), typeof(CircleCollider2D));
            rectSize(item.GetComponent<CircleCollider2D>(), 40, 40).isTrigger = true;
            if (name != "Boom") return item;
            BoomController boom = item.AddComponent<BoomController>();
            boom.affectArea = make<CircleCollider2D>("Area", item);
            boom.affectArea.isTrigger = true;
            boom.affectArea.radius = 350;
            make("Exploder", item).SetActive(false);
            make("Image", item, typeof(Image)).SetActive(false);
            return item;
        }).transform;
    }

    // a match's player, inactive (the scene's controller makes its copies and names its weapon stickman):
    // the stickman's updater (Archer), the aiming console and the points it moves between
    public static Transform matchPlayer(GameObject parent, string name, float x, float consoleX, bool normalType = true)
    {
        GameObject player = rectAt(make(name, parent), x, -150);
        player.SetActive(false);
        StickmanUpdater updater = make<StickmanUpdater>("Archer", player);
        updater.transform.localPosition = Vector3.zero;
        updater.normalType = updater.watchRight = normalType;
        updater.lowHealthAlert = true;
        DragConsoleController console = rectSize(rectAt(make<DragConsoleController>("Console", player, typeof(Animator)), consoleX, -200), 400, 300);
        console.stickman = updater;
        foreach (string part in new[] { "Pointer-Start", "Pointer-End", "Line" }) make(part, console.gameObject, typeof(Image));
        movePoints(player, x);
        return player.transform;
    }

    // the enemies' spawner: it copies its enemy template (the stickman's updater and its automatic shooter) at
    // a random place in its area, and the enemies move between its move points once the score is high; beside it
    // the two places (TwoAutomaticStickman) that the match splits it into later
    public static AutomaticSpawnController enemySpawner(GameObject parent, float x, float y)
    {
        AutomaticSpawnController spawner = rectSize(rectAt(make<AutomaticSpawnController>("Enemies", parent), x, y), 300, 300);
        StickmanUpdater enemy = rectSize(make<StickmanUpdater>("Enemy", spawner.gameObject, typeof(AutomaticStickmanController)), 60, 160);
        enemy.gameObject.SetActive(false);
        enemy.dieforCoin = true;
        enemy.normalType = enemy.watchRight = false;
        enemy.GetComponent<AutomaticStickmanController>().stickmanUpdater = enemy;
        movePoints(spawner.gameObject, x);
        GameObject two = make("TwoAutomaticStickman", parent);
        rectSize(rectAt(make("Top", two), x, 100).transform, 300, 150);
        rectSize(rectAt(make("Bottom", two), x, -200).transform, 300, 150);
        return spawner;
    }

    static void movePoints(GameObject parent, float x)
    {
        GameObject points = rectAt(make("StickmanMovePoint", parent), x, 0);
        rectAt(make("Up", points), x, 100);
        rectAt(make("Down", points), x, -250);
    }

    static GameObject rectAt(GameObject go, float x, float y)
    {
        go.transform.position = new Vector3(x, y);
        return go;
    }

    static T rectAt<T>(T component, float x, float y) where T : Component
    {
        rectAt(component.gameObject, x, y);
        return component;
    }

    static GameObject prefabWithChild(GameObject parent, string name, params Type[] components)
    {
        make(name, parent, components);
        return parent;
    }

    // a UI object's size (a box collider takes its rect's, a circle its width)
    static T rectSize<T>(T component, float width, float height) where T : Component
    {
        RectTransform rect = component.GetComponent<RectTransform>();
        rect.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, width);
        rect.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, height);
        if (component is CircleCollider2D circle) circle.radius = width / 2;
        return component;
    }
}
