/*
 * Plays the ticket booth level through the message bus and simulated drags. A listener set up in
 * the constructor records each "PointerResult" key. The main test wires TheTicketMgr to six side
 * prefabs, six role prefabs, two draggable tickets and a check machine. Each visitor's result says
 * which ticket is wanted, and the test ties "BanPiao" to role index 3 or 4. Dropping the matching
 * ticket on the role shows the role's "票" child with the same sprite, and three visitors end in
 * one game-over message. The second test runs the ruler alone for every role index.
 */
using System.Collections.Generic;
using System.Linq;
using DragonBones;
using UnityEngine;
using Xunit;

public class TicketBoothTest : GameTest
{
    /// <summary>
    /// Keys are stored in arrival order, so the count doubles as the number of visitors served so
    /// far and _results[v] belongs to visitor v.
    /// </summary>
    private readonly List<string> _results = new List<string>();

    /// <summary>
    /// xUnit builds a new instance for each test, so the list starts empty every time.
    /// </summary>
    public TicketBoothTest() => MessageCenter.AddMsgListener("PointerResult", me => _results.Add(me.Key));

    /// <summary>
    /// The pointer child is injected while the ruler is inactive, so it is already in place when a
    /// caller activates the ruler.
    /// </summary>
    private static TheRulerCtrl Ruler()
    {
        TheRulerCtrl ruler = Inactive<TheRulerCtrl>("尺子");
        Set(ruler, "_pointer", Make("Pointer", ruler.transform));
        return ruler;
    }

    /// <summary>
    /// Both tickets sit at y = -3.5 with a collider so a drag can pick them up. The sprite comes
    /// from Resources so the held copy can be compared by reference.
    /// </summary>
    private static GameObject Ticket(string name, float x, string sprite)
    {
        GameObject t = Make(name, null, typeof(BoxCollider2D), typeof(SpriteRenderer));
        t.transform.position = new Vector3(x, -3.5f);
        t.GetComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>(sprite);
        return t;
    }

    [Fact]
    public void ThreeVisitorsGetTheRightTicketsAndTheGameEnds()
    {
        // A fixed seed makes the visitor order repeatable, and the asserts after the loop need
        // both ticket kinds among the three visitors.
        Random.InitState(7);
        int over = 0;
        MessageCenter.AddMsgListener("PLAY_GAMEOVER_ANIM", _ => over++);
        MainCamera();
        Inactive<VoiceManager>("Voice").gameObject.SetActive(true);
        GameObject[] sides = new GameObject[6], roles = new GameObject[6];
        // Each role gets an inactive "票" child. The manager turns it on once the right ticket is
        // dropped on that role.
        for (int i = 0; i < 6; i++)
        {
            Armature(sides[i] = Host.Prefab("Side" + i), ("Walk", 1f));
            Armature(roles[i] = Host.Prefab("Role" + i), ("Idle", 1f), ("StretchOut1", 0.5f), ("StretchOut2", 0.5f), ("StretchOutIdle", 1f), ("Walk", 1f));
            GameObject held = Host.Prefab("票", typeof(SpriteRenderer));
            held.SetActive(false);
            held.transform.SetParent(roles[i].transform, false);
        }
        GameObject big = Ticket("全票", -5, "Candy/Candy0"), small = Ticket("半票", 5, "Candy/Candy1");
        GameObject sidePos = Make("SidePos"), rolePos = Make("RolePos"), check = Make("检票机");
        sidePos.transform.position = new Vector3(9, -0.5f);
        rolePos.transform.position = new Vector3(0, -1);
        UnityArmatureComponent checkBone = Armature(check, ("Check", 1f));
        TheTicketMgr mgr = Inactive<TheTicketMgr>("TicketMgr");
        Set(mgr, "_roleSides", sides);
        Set(mgr, "_roles", roles);
        Set(mgr, "_roleSidePos", sidePos);
        Set(mgr, "_rolePos", rolePos);
        Set(mgr, "_goRuler", Ruler().gameObject);
        Set(mgr, "_ticketBig", big);
        Set(mgr, "_ticketSmall", small);
        Set(mgr, "_goTicketCheck", check);
        mgr.gameObject.SetActive(true);

        GameObject role = null;
        for (int v = 0; v < 3; v++)
        {
            // This waits at most 1800 frames and stops as soon as visitor v's result arrives.
            for (int f = 0; f < 1800 && _results.Count == v; f++)
                Host.Frame();
            Assert.Equal(v + 1, _results.Count);
            role = (GameObject)Get(mgr, "_curRole");
            bool half = _results[v] == "BanPiao";
            // A half ticket is asked for exactly when the current role index is 3 or 4.
            Assert.Equal(half, SingletonNormal<GameData>.Instance.CurRoleIndex is 3 or 4);
            GameObject right = half ? small : big, wrong = half ? big : small;
            GameObject held = role.transform.Find("票").gameObject;
            // Only the first visitor gets three rejected drops before the right one. All three log
            // "Wrong", and none leaves a "(Clone)" of the right ticket behind.
            if (v == 0)
            {
                Drag(wrong.transform.position, role.transform.position);
                Run(0.6f);
                Drag(right.transform.position, role.transform.position + new Vector3(0, 4)); // issue 8: too far, it comes back
                Run(0.6f);
                Drag(wrong.transform.position, role.transform.position); // issue 13: the far drop counts no ticket as caught
                Run(0.6f);
                Assert.False(held.activeSelf);
                Assert.Equal(3, Log.Count(m => m == "Wrong"));
                Assert.Null(GameObject.Find(right.name + "(Clone)"));
            }
            // The right drop shows the held ticket at once, without waiting a frame.
            Drag(right.transform.position, role.transform.position);
            Assert.True(held.activeSelf);
            Assert.Same(right.GetComponent<SpriteRenderer>().sprite, held.GetComponent<SpriteRenderer>().sprite);
        }
        Assert.Contains("QuanPiao", _results);
        Assert.Contains("BanPiao", _results);
        // After the last visitor, this waits up to 1800 frames for exactly one game-over message.
        for (int f = 0; f < 1800 && over == 0; f++)
            Host.Frame();
        Assert.Equal(1, over);
        // Unity's overloaded equality makes a destroyed role compare equal to null.
        Assert.True(role == null);
        // Each of the three visitors adds one "Right" and one "点击关卡" log entry.
        Assert.Equal(3, Log.Count(m => m == "Right"));
        Assert.Equal(3, Log.Count(m => m == "点击关卡"));
        Assert.Equal("Check", checkBone.animation.lastAnimationName);
        // The camera must end at x = 22.5, to two decimal places.
        Assert.Equal(22.5f, Camera.main.transform.position.x, 2);
    }

    [Fact]
    public void RulerAsksHalfTicketsOnlyOfRolesThreeAndFour()
    {
        TheRulerCtrl ruler = Ruler();
        for (int i = 0; i < 6; i++)
        {
            // For each index the ruler is activated, given 6.1 s, and must switch itself off. The
            // results, in index order, say half only for 3 and 4.
            SingletonNormal<GameData>.Instance.CurRoleIndex = i;
            ruler.gameObject.SetActive(true);
            Run(6.1f);
            Assert.False(ruler.gameObject.activeSelf);
        }
        Assert.Equal(new[] { "QuanPiao", "QuanPiao", "QuanPiao", "BanPiao", "BanPiao", "QuanPiao" }, _results);
    }
}
