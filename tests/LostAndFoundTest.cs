using System.Linq;
using DragonBones;
using UnityEngine;
using Xunit;

public class LostAndFoundTest : GameTest
{
    [Fact]
    public void ThreeRoundsFindTheLostItemAndTheVisitorThanks()
    {
        Random.InitState(3);
        int over = 0;
        MessageCenter.AddMsgListener("PLAY_GAMEOVER_ANIM", _ => over++);
        string[] kinds = { "帽子", "杯子", "灯", "钥匙" };
        GameObject[] items = new GameObject[12], pictures = new GameObject[12], sides = new GameObject[4], roles = new GameObject[4];
        for (int i = 0; i < 12; i++)
        {
            items[i] = Host.Prefab(kinds[i / 3] + i, typeof(BoxCollider2D));
            items[i].AddComponent<ItemCtrl>().ThisItemType = (ItemType)(i / 3);
            Armature(items[i], ("Click2", 0.5f), ("Success", 0.5f));
            pictures[i] = Host.Prefab("奖励" + i, typeof(SpriteRenderer));
        }
        for (int i = 0; i < 4; i++)
        {
            Armature(sides[i] = Host.Prefab("Side" + i), ("Walk", 1f));
            Armature(roles[i] = Host.Prefab("Role" + i), ("Walk", 1f), ("Idle", 1f), ("Order", 1f), ("Laugh", 1f), ("HappyFinish1", 1f));
        }
        OnScene("失物认领入口", () =>
        {
            MainCamera();
            Inactive<VoiceManager>("Voice").gameObject.SetActive(true);
            FindItemEntrance entrance = Inactive<FindItemEntrance>("Entrance");
            GameObject point = Make("SidePoint");
            point.transform.position = new Vector3(8, -1);
            Set(entrance, "_container", Make("Container", Hidden("Board").transform));
            Set(entrance, "_clouds", new[] { Make("Cloud1"), Make("Cloud2") });
            Set(entrance, "_items", items);
            Set(entrance, "_roleSides", sides);
            Set(entrance, "_roles", roles);
            Set(entrance, "_roleSidePoint", point);
            entrance.gameObject.SetActive(true);
        });
        OnScene("寻找失物", () =>
        {
            MainCamera();
            Inactive<VoiceManager>("Voice").gameObject.SetActive(true);
            GameOverMaskMgr mask = Inactive<GameOverMaskMgr>("OverMask");
            Set(mask, "_goMask", Hidden("Mask"));
            Set(mask, "_goEffect", Hidden("Effect"));
            Set(mask, "_FindItemArr", pictures);
            mask.gameObject.SetActive(true);
            GameObject[] containers = new GameObject[3];
            for (int r = 0; r < 3; r++)
            {
                containers[r] = Make("Container" + r);
                for (int i = 0; i < 3 * (r + 1); i++)
                    Make("Slot" + i, containers[r].transform).transform.localPosition = new Vector3(i - 4, -1);
            }
            FindItemMgr mgr = Inactive<FindItemMgr>("FindItemMgr");
            Set(mgr, "_items", items);
            Set(mgr, "_containers", containers);
            mgr.gameObject.SetActive(true);
        });

        Load("失物认领入口");
        Host.Frame();
        Run(4.8f);
        GameData data = SingletonNormal<GameData>.Instance;
        ItemCtrl shown = GameObject.Find("Container").GetComponentInChildren<ItemCtrl>();
        Assert.True(shown.IsStatic);
        Assert.Equal(shown.ThisItemType, data.CurItemType);
        Assert.StartsWith(kinds[data.FindItemIndex / 3] + data.FindItemIndex, shown.name);
        Run(5f);
        Assert.Equal("寻找失物", Scene);
        AudioSource voice = VoiceManager.Instance.GetComponent<AudioSource>();
        for (int r = 0; r < 3; r++)
        {
            int n = 3 * (r + 1);
            Run(0.2f * n);
            Transform con = GameObject.Find("Container" + r).transform;
            ItemCtrl[] slots = Enumerable.Range(0, n).Select(i => con.GetChild(i).GetComponentInChildren<ItemCtrl>()).ToArray();
            Assert.All(slots, s => Assert.Equal(data.CurItemType, s.ThisItemType));
            ItemCtrl right = Assert.Single(slots, s => s.ThisItemIndex == data.FindItemIndex);
            if (r == 0)
            {
                Tap(slots.First(s => s != right).transform.position);
                Assert.Equal("不是我哦", voice.clip.name);
                Run(1.1f);
                Assert.NotNull(GameObject.Find("Container0"));
            }
            Tap(right.transform.position);
            Assert.Equal("没错就是我", voice.clip.name);
            Run(1.1f);
            Assert.Null(GameObject.Find("Container" + r));
        }
        Assert.True(((GameObject)Get(Object.FindObjectOfType<GameOverMaskMgr>(), "_goMask")).activeSelf);
        Assert.Equal(110, GameObject.Find("奖励" + data.FindItemIndex + "(Clone)").GetComponent<SpriteRenderer>().sortingOrder);
        Run(5f);
        Assert.Equal("失物认领入口", Scene);
        Assert.Equal(0, PlayerPrefs.GetInt("IsFinish"));
        int role = (int)Get(Object.FindObjectOfType<FindItemEntrance>(), "_curIndex");
        Assert.Equal(role == 3 ? "Laugh" : "HappyFinish1", GameObject.Find("Role" + role + "(Clone)").GetComponent<UnityArmatureComponent>().animation.lastAnimationName);
        Assert.Equal("没错这就是我要找的东西，谢谢你的帮忙", voice.clip.name);
        Assert.Equal(0, over);
        Run(5f);
        Assert.Equal(1, over);
    }
}
