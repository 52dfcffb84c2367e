/*
 * Plays the claw-machine game by building each level's hook, joystick, start button, exit and toy
 * by hand, then driving them with presses, taps and simulated contacts. Machine returns a Claw
 * bundle of those objects. Drag, Grab and Finish step it through steering, dropping onto an item
 * and delivering a toy. One long test runs all four levels: the tutorial, the drill and wall, and
 * the energy stone and machine, through to the bear reward and game over. The others check that
 * the physics step is restored, the hook's limits and state cycle, and its reaction to a wall.
 */
using System;
using System.Collections.Generic;
using DragonBones;
using UnityEngine;
using Xunit;
using S = TheHookCtrl.HookState;

public class ClawMachineTest : GameTest
{
    private sealed class Claw
    {
        public GameObject Root, Hook, Claws, Button, Stick, Exit, Toy;
        public TheHookCtrl Ctrl;
        /// <summary>
        /// Distance of the hook's second joint, which starts at 1.65. The tests expect it to fall
        /// to 1.1 or less while closed and to return to at least 1.65 when open.
        /// </summary>
        public float Grip => Hook.GetComponents<DistanceJoint2D>()[1].distance;
    }

    // One level of the machine as its scene holds it, inactive: hook, joystick, start button, exit, toy.
    private static Claw Machine(string name, Type level = null)
    {
        Claw c = new Claw { Root = Make(name) };
        c.Root.SetActive(false);
        Transform r = c.Root.transform;
        // A level script is optional. When a type is given, it is attached to the root and pointed
        // at the hook's controller.
        Component lv = level == null ? null : c.Root.AddComponent(level);
        c.Hook = Make("钩子", r, typeof(Rigidbody2D), typeof(BoxCollider2D), typeof(DistanceJoint2D), typeof(DistanceJoint2D));
        c.Hook.GetComponent<BoxCollider2D>().isTrigger = true;
        // Only the second of the two joints gets the 1.65 length that Grip reads.
        c.Hook.GetComponents<DistanceJoint2D>()[1].distance = 1.65f;
        c.Ctrl = Set(c.Hook.AddComponent<TheHookCtrl>(), "_DJGo", c.Hook);
        c.Claws = Make("爪", c.Hook.transform, typeof(BoxCollider2D), typeof(HookCol));
        if (lv != null)
            Set(lv, "_hookCtrl", c.Ctrl);
        c.Stick = Make("摇杆", r, typeof(BoxCollider2D));
        c.Stick.transform.position = new Vector3(-6, -3.5f);
        JiaWanJuCtrl js = Set(c.Stick.AddComponent<JiaWanJuCtrl>(), "_hookCtrl", c.Ctrl);
        Set(js, "_joyStickBone", Armature(Make("Bone", c.Stick.transform), ("Left", .3f), ("Right", .3f), ("LeftRelease", .3f), ("RightRelease", .3f)));
        c.Button = Make("开始按钮", r, typeof(BoxCollider2D));
        c.Button.transform.position = new Vector3(6, -4);
        Armature(c.Button, ("Open", .3f));
        c.Exit = Make("出口", r, typeof(BoxCollider2D));
        c.Exit.transform.position = new Vector3(-7, 1);
        c.Exit.GetComponent<BoxCollider2D>().isTrigger = true;
        Set(c.Exit.AddComponent<TheExitCtrl>(), "_arrow", Make("箭头", c.Exit.transform));
        c.Toy = Item("玩具", r, "Toy");
        return c;
    }

    private static GameObject Item(string name, Transform parent, string tag, params Type[] types)
    {
        GameObject go = Make(name, parent, types);
        go.AddComponent<BoxCollider2D>();
        go.tag = tag;
        return go;
    }

    private static void Drag(Claw c, float dx, Func<bool> until)
    {
        Vector3 p = c.Stick.transform.position;
        Host.Press(ScreenOf(p));
        Host.Frame();
        Host.Move(ScreenOf(p + new Vector3(dx, 0)));
        // Moves the pointer dx world units sideways from the stick and holds it until the
        // condition is met or 600 frames pass, then releases. Positive dx steers the hook right.
        for (int i = 0; i < 600 && !until(); i++)
            Host.Frame();
        Host.Release();
        Host.Frame();
    }

    private static void Grab(Claw c, GameObject item)
    {
        Tap(c.Button.transform.position);
        Run(0.6f);
        // The item contact is sent 0.6 s after the button tap.
        Host.Contact(c.Hook, item, ContactPhase.Enter);
    }

    // Every second toy entry in the exit finishes the level; the next is switched 3 s later.
    private static void Finish(Claw c, GameObject toy)
    {
        Host.Contact(toy, c.Exit, ContactPhase.Enter);
        Host.Contact(toy, c.Exit, ContactPhase.Enter);
        Run(3.1f);
    }

    /// <summary>
    /// Null until the first armature under go has played an animation, as the tutorial's untouched
    /// button shows.
    /// </summary>
    private static string Last(GameObject go) => go.GetComponentInChildren<UnityArmatureComponent>().animation.lastAnimationName;

    private static GameObject Voice()
    {
        VoiceManager v = Inactive<VoiceManager>("Voice");
        v.gameObject.SetActive(true);
        return v.gameObject;
    }

    private List<string> Hear(string message)
    {
        List<string> heard = new List<string>();
        // Each delivery adds the message name, so the list's length counts deliveries.
        MessageCenter.AddMsgListener(message, me => heard.Add(message));
        return heard;
    }

    [Fact]
    public void FourLevelsEndWithTheBearAndGameOver()
    {
        MainCamera();
        GameObject voice = Voice();
        GameObject finger = Make("Finger_Tips", null, typeof(Animation), typeof(Finger_Tips));
        Make("Finger", finger.transform);
        GameObject mask = Make("Mask"), effect = Make("Effect");
        GameObject bear = Host.Prefab("BearReward");
        Armature(bear, ("Show", 1));
        GameOverMaskMgr over = Inactive<GameOverMaskMgr>("GameOverMask");
        Set(over, "_goMask", mask); Set(over, "_goEffect", effect); Set(over, "_goBear", bear);
        over.gameObject.SetActive(true);
        mask.SetActive(false); effect.SetActive(false);

        Claw l0 = Machine("Level0", typeof(Level0)), l1 = Machine("Level1"), l2 = Machine("Level2", typeof(Level2)), l3 = Machine("Level3", typeof(Level3));
        l0.Toy.transform.position = new Vector3(-1.9f, 1);
        GameObject drill = Item("电钻", l2.Root.transform, "Item", typeof(TheDrillerCtrl));
        Armature(drill, ("Drill", .5f));
        GameObject wall = Item("墙", l2.Root.transform, "Untagged");
        wall.transform.position = new Vector3(2, 3);
        Armature(wall, ("Drill", 1), ("Break", .5f));
        GameObject stone = Item("能量石", l3.Root.transform, "Item", typeof(Rigidbody2D));
        GameObject point = Make("石头位置", l3.Root.transform);
        point.transform.localPosition = new Vector3(0, 3.2f);
        GameObject machine = Make("能量机", l3.Root.transform, typeof(BoxCollider2D));
        machine.transform.position = new Vector3(0, 2.5f);
        machine.GetComponent<BoxCollider2D>().isTrigger = true;
        Armature(Make("Bone", machine.transform), ("Function", 1), ("SpitOut", .5f));
        Set(machine.AddComponent<TheEnergyMachineCtrl>(), "_stonePoint", point);
        GameObject toyBear = Item("熊", l3.Root.transform, "Toy", typeof(Rigidbody2D));
        toyBear.GetComponent<Rigidbody2D>().simulated = false;
        Set(l3.Root.GetComponent<Level3>(), "_toyBear", toyBear);
        JiaWanJuMgr mgr = Inactive<JiaWanJuMgr>("JiaWanJuMgr");
        Set(mgr, "_levels", new[] { l0.Root, l1.Root, l2.Root, l3.Root });
        mgr.gameObject.SetActive(true);
        List<string> gameOver = Hear("PLAY_GAMEOVER_ANIM");

        // Tutorial: the hook starts disabled; the button does nothing until the hook is over the toy.
        Run(0.2f);
        Assert.True(l0.Root.activeSelf && !l1.Root.activeSelf);
        // While the game runs the physics step is 0.001 s. It returns to 0.02 after game over, or
        // when leaving the scene.
        Assert.Equal(0.001f, Time.fixedDeltaTime);
        Assert.Equal("拖动遥感控制夹子", voice.GetComponent<AudioSource>().clip.name);
        Assert.True(finger.activeSelf);
        Tap(l0.Button.transform.position);
        // Before the hook has been steered over the toy, the button leaves the hook Disable and
        // plays nothing.
        Assert.Equal(S.Disable, l0.Ctrl._hookState);
        Assert.Null(Last(l0.Button));
        // Steers left until the hook passes the toy's x of -1.9. That makes the hook Idle, plays
        // the release animation and prompts for the button.
        Drag(l0, -2, () => l0.Hook.transform.position.x < -1.9f);
        Assert.Equal("LeftRelease", Last(l0.Stick));
        Assert.Equal(S.Idle, l0.Ctrl._hookState);
        Assert.True(finger.GetComponent<Animation>().isPlaying);
        Assert.Equal("点击按钮放下夹子夹住玩具", voice.GetComponent<AudioSource>().clip.name);
        Grab(l0, l0.Toy);
        Assert.Equal("Open", Last(l0.Button));
        Assert.Contains("爪子下落", Log);
        Assert.False(finger.activeSelf);
        Assert.Equal(S.Close, l0.Ctrl._hookState);
        // After the grab the hook is Close and has already risen to between y 3 and 4.
        Assert.InRange(l0.Hook.transform.position.y, 3, 4);
        Finish(l0, l0.Toy);
        Assert.True(!l0.Root.activeSelf && l1.Root.activeSelf);

        // A plain grab.
        Run(0.1f);
        Grab(l1, l1.Toy);
        Run(1);
        Assert.Equal(S.Up, l1.Ctrl._hookState);
        Finish(l1, l1.Toy);
        Assert.True(l2.Root.activeSelf);

        // The drill is carried to the wall, breaks it, then the claw drops it and goes home.
        Run(0.1f);
        // Level 2's hook starts at the left end, x -4.4.
        Assert.Equal(-4.4f, l2.Hook.transform.position.x, 2);
        Grab(l2, drill);
        Run(3);
        Assert.Equal(S.Idle, l2.Ctrl._hookState);
        Assert.Equal(0.3f, l2.Hook.transform.position.x, 0.1f);
        Assert.Equal(4.8f, l2.Hook.transform.position.y, 0.1f);
        Host.Contact(drill, wall, ContactPhase.Enter);
        Assert.Equal("Drill", Last(drill));
        Run(1.6f);
        // Unity's overloaded equality makes a destroyed object compare equal to null, so this
        // checks that the wall was destroyed.
        Assert.True(wall == null);
        Assert.Contains("墙破碎", Log);
        Run(3);
        Assert.Equal(S.Idle, l2.Ctrl._hookState);
        // Once the wall is gone, the claw lets go of the drill and returns to x -4.4.
        Assert.Equal(-4.4f, l2.Hook.transform.position.x, 0.1f);
        Finish(l2, l2.Toy);
        Assert.True(l3.Root.activeSelf);

        // The energy stone goes into the machine, which spits out the bear.
        Run(0.1f);
        Grab(l3, stone);
        Run(4.1f);
        Assert.Equal(0, l3.Hook.transform.position.x, 0.1f);
        // Holding the stone, the hook moves to x 0 above the machine at (0, 2.5) and opens.
        Assert.Equal(S.Open, l3.Ctrl._hookState);
        Host.Contact(stone, machine, ContactPhase.Enter);
        // The machine snaps the stone to its stone point, placed at local (0, 3.2).
        Assert.Equal(point.transform.position, stone.transform.position);
        Run(1.8f);
        Assert.False(stone.activeSelf);
        Assert.Equal("SpitOut", Last(machine));
        Assert.True(toyBear.GetComponent<Rigidbody2D>().simulated);
        // The spat-out bear is switched to simulation and launched with velocity (4.5, 2.7).
        Assert.Equal(new Vector2(4.5f, 2.7f), toyBear.GetComponent<Rigidbody2D>().velocity);
        Finish(l3, toyBear);
        Assert.True(mask.activeSelf && effect.activeSelf);
        Assert.Equal(110, GameObject.Find("BearReward(Clone)").GetComponent<UnityArmatureComponent>().sortingOrder);
        Assert.Contains("闪亮3", Log);
        Assert.Empty(gameOver);
        Run(5);
        Assert.Single(gameOver);
        // The manager's level count is back to 0, and the physics step is restored.
        Assert.Equal(0, (int)Get(mgr, "_count"));
        Assert.Equal(0.02f, Time.fixedDeltaTime);
    }

    [Fact]
    public void LeavingBeforeTheLastLevelRestoresThePhysicsStep()
    {
        JiaWanJuMgr mgr = Inactive<JiaWanJuMgr>("JiaWanJuMgr");
        Set(mgr, "_levels", new[] { Make("Level") });
        mgr.gameObject.SetActive(true);
        Host.Frame();
        Assert.Equal(0.001f, Time.fixedDeltaTime);
        Load("关卡选择");
        Host.Frame();
        Assert.Equal(0.02f, Time.fixedDeltaTime);
    }

    [Fact]
    public void HookIsClampedAndCyclesDownCloseUpBackOpen()
    {
        MainCamera();
        Claw c = Machine("Level");
        c.Root.SetActive(true);
        Run(0.1f);
        // Tolerance of about 0.051 units, that is 3/60 plus 0.001, on the hook's edge and end
        // positions.
        float step = 3 / 60f + 1e-3f;
        Drag(c, 2, () => false);
        // The hook stops within tolerance of x 4.4 on the right and -4.4 on the left, at the top
        // height of 5.5.
        Assert.InRange(c.Hook.transform.position.x, 4.4f - step, 4.4f + step);
        Assert.Equal("RightRelease", Last(c.Stick));
        Drag(c, -2, () => false);
        Assert.InRange(c.Hook.transform.position.x, -4.4f - step, -4.4f + step);
        Assert.Equal(5.5f, c.Hook.transform.position.y);

        Tap(c.Button.transform.position);
        Assert.Equal(S.Down, c.Ctrl._hookState);
        Run(1.3f);
        // The drop takes about 1.3 s to bottom out near y 2, by which time the grip is part way
        // closed.
        Assert.InRange(c.Hook.transform.position.y, 2 - step, 2);
        Assert.InRange(c.Grip, 1.1f, 1.6f);
        Run(0.5f);
        Assert.Equal(S.Up, c.Ctrl._hookState);
        Assert.True(c.Grip <= 1.1f);
        Tap(c.Button.transform.position);
        // A tap while the hook is Up is ignored.
        Assert.Equal(S.Up, c.Ctrl._hookState);
        Run(1.3f);
        Assert.InRange(c.Hook.transform.position.y, 5.5f, 5.5f + step);
        Run(3.6f);
        // After rising, the hook goes to x 4.4, turns Idle and reopens to at least 1.65.
        Assert.Equal(4.4f, c.Hook.transform.position.x, 0.1f);
        Assert.Equal(S.Idle, c.Ctrl._hookState);
        Assert.True(c.Grip >= 1.65f);
    }

    [Fact]
    public void WallContactSendsTheDroppingHookUpAtOnce()
    {
        MainCamera();
        Claw c = Machine("Level");
        GameObject wall = Item("挡板", c.Root.transform, "ColWall");
        List<string> tips = Hear("ShowTips");
        c.Root.SetActive(true);
        Run(0.1f);
        Tap(c.Button.transform.position);
        Run(0.3f);
        Host.Contact(c.Claws, wall, ContactPhase.Enter);
        // A ColWall contact on the claws during the drop turns the hook Up at once. It also sends
        // ShowTips once and logs 金属碰撞, while the grip stays open at 1.65.
        Assert.Equal(S.Up, c.Ctrl._hookState);
        Assert.Single(tips);
        Assert.Contains("金属碰撞", Log);
        float y = c.Hook.transform.position.y;
        Host.Frame();
        Assert.True(c.Hook.transform.position.y > y);
        Assert.Equal(1.65f, c.Grip);
    }
}
