/*
 * Drives the 糖果屋 candy-shop scene through two customers. Build recreates the scene's objects on
 * each load of the scene. The test then walks through the shovel hint and demo, a wrong scoop and
 * two filled orders, and checks that the game-over message fires once. Piles, shovel, bag and
 * order UI are kept in fields so the helpers and assertions reach the objects of the latest build.
 * FillOrder reads each order line from the UI, fetches that candy kind with ScoopAndDrop, and
 * checks the counters, the pile sizes and the customer's reaction.
 */
using System.Linq;
using DragonBones;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class CandyShopTest : GameTest
{
    GameObject _bg, _arrow, _demo, _shovel, _bag;
    GameObject[] _piles = new GameObject[8];
    Image _img1, _img2;
    Text _txt1, _txt2;
    /// <summary>
    /// Counts Build calls. The test expects a second build after the first order and no further
    /// build after the second.
    /// </summary>
    int _loads;

    void Build(GameObject[] roles)
    {
        _loads++;
        MainCamera();
        Inactive<VoiceManager>("Voice").gameObject.SetActive(true);
        _bg = Make("OrderBg");
        _bg.SetActive(false);
        _img1 = Make("Img1", _bg.transform, typeof(Image)).GetComponent<Image>();
        _img2 = Make("Img2", _bg.transform, typeof(Image)).GetComponent<Image>();
        _txt1 = Make("Txt1", _bg.transform, typeof(Text)).GetComponent<Text>();
        _txt2 = Make("Txt2", _bg.transform, typeof(Text)).GetComponent<Text>();
        GameObject point = Make("RolePoint");
        point.transform.position = new Vector3(6, -3);
        // The manager stays inactive while its serialized fields are wired. It is enabled near the
        // end of Build, once the piles, bag and shovel exist.
        CandyMgr mgr = Inactive<CandyMgr>("CandyMgr");
        Set(Set(Set(Set(Set(Set(Set(mgr, "_uiBg", _bg), "_imgCandy1", _img1), "_imgCandy2", _img2), "_txtCandy1", _txt1), "_txtCandy2", _txt2), "_roles", roles), "_rolePoint", point);
        _arrow = Make("Arrow");
        _demo = Make("DemoShovel");
        _arrow.SetActive(false);
        _demo.SetActive(false);
        CandyTipsMgr tips = Inactive<CandyTipsMgr>("Tips");
        Set(Set(tips, "_goArrow", _arrow), "_goShovel", _demo);
        // Eight piles stand one unit apart, from x -4 to 3. Each holds five candies whose
        // CandyIndex equals the pile's index, so pile k is the one to scoop for sprite CandyK.
        for (int k = 0; k < 8; k++)
        {
            _piles[k] = Make("Pile" + k, null, typeof(BoxCollider2D));
            _piles[k].transform.position = new Vector3(k - 4, -3);
            for (int j = 0; j < 5; j++)
                Make("Candy", _piles[k].transform, typeof(SpriteRenderer), typeof(Rigidbody2D), typeof(CandyCtrl)).GetComponent<CandyCtrl>().CandyIndex = k;
        }
        _bag = Make("Bag", null, typeof(BoxCollider2D));
        _bag.tag = "CandyBag";
        _bag.transform.position = new Vector3(-6, -1);
        _shovel = Make("Shovel", null, typeof(Animation), typeof(BoxCollider2D), typeof(TheShovelCtrl));
        _shovel.GetComponent<BoxCollider2D>().isTrigger = true;
        _shovel.transform.position = new Vector3(7, 1.7f);
        mgr.gameObject.SetActive(true);
        tips.gameObject.SetActive(true);
    }

    // Scoops `contacts` times in a pile, then drops the shovel's load over the bag.
    void ScoopAndDrop(GameObject pile, int contacts)
    {
        for (int i = 0; i < contacts; i++)
            Host.Contact(_shovel, pile, ContactPhase.Stay);
        Host.Contact(_shovel, pile, ContactPhase.Exit);
        // The shovel is expected to hold one candy per 20 stay contacts, capped at four: 40
        // contacts give 2, and 100 give 4.
        Assert.Equal(System.Math.Min(contacts / 20, 4), _shovel.transform.childCount);
        Host.Contact(_shovel, _bag, ContactPhase.Enter);
        Run(2.1f);
    }

    UnityArmatureComponent Customer() => UnityEngine.Object.FindObjectOfType<UnityArmatureComponent>();

    void FillOrder()
    {
        foreach ((Image img, Text txt) in new[] { (_img1, _txt1), (_img2, _txt2) })
        {
            // A sprite named Candy3 gives kind 3. A counter text such as "0 / 2" splits to " 2",
            // which int.Parse accepts despite the leading space.
            int kind = int.Parse(img.sprite.name.Substring(5)), want = int.Parse(txt.text.Split('/')[1]);
            Assert.InRange(want, 1, 4);
            ScoopAndDrop(_piles[kind], 100);
            Assert.Equal(want + " / " + want, txt.text);
            // With 100 contacts the shovel holds four, yet only want candies may leave the pile:
            // for want 2 the text reads "2 / 2" and three candies remain.
            Assert.Equal(5 - want, _piles[kind].transform.childCount);
        }
        Assert.Equal("HappyFinish1", Customer().animation.lastAnimationName);
        Assert.Equal("谢谢你", VoiceManager.Instance.GetComponent<AudioSource>().clip.name);
    }

    [Fact]
    public void DemoThenTwoOrdersFilledFromPilesEndTheGame()
    {
        int gameOver = 0;
        MessageCenter.AddMsgListener("PLAY_GAMEOVER_ANIM", m => gameOver++);
        GameObject[] roles = new GameObject[2];
        for (int r = 0; r < 2; r++)
        {
            roles[r] = Host.Prefab("Role" + r);
            GameObject bone = Host.Prefab("Bone");
            Armature(bone, ("Walk", 1), ("Order", 1), ("HappyFinish1", 1));
            bone.transform.SetParent(roles[r].transform, false);
        }
        OnScene("糖果屋", () => Build(roles));
        Load("糖果屋");
        Host.Frame();
        // At 3.9 s the customer is still walking in below y 1 and the order is hidden. After 0.2 s
        // more it stands at y 1 with the order shown and the Order animation playing.
        Run(3.9f);
        Transform role = Customer().transform.parent;
        string first = role.name;
        Assert.False(_bg.activeSelf);
        Assert.True(role.position.y < 1);
        Run(0.2f);
        Assert.True(_bg.activeSelf);
        Assert.Equal(1f, role.position.y, 3);
        Assert.Equal("Order", Customer().animation.lastAnimationName);
        Assert.True(_arrow.activeSelf);
        // Dropping the shovel away from any pile sends it back to its start at (7, 1.7).
        Drag(_shovel.transform.position, Vector3.zero);
        Assert.Equal(new Vector3(7, 1.7f), _shovel.transform.position);
        // The demo shovel appears after 6 s of idling. After 4 more seconds both the arrow and the
        // demo are hidden again.
        Run(6);
        Assert.True(_demo.activeSelf);
        Run(4);
        Assert.False(_arrow.activeSelf || _demo.activeSelf);
        Drag(_shovel.transform.position, _piles[0].transform.position);
        Assert.True(Vector3.Distance(_piles[0].transform.position, _shovel.transform.position) < 0.01f);

        // Picks the lowest candy index shown in neither order image. Scooping that pile must leave
        // both counters at zero and the pile full.
        int wrong = Enumerable.Range(0, 8).First(k => !new[] { _img1.sprite.name, _img2.sprite.name }.Contains("Candy" + k));
        ScoopAndDrop(_piles[wrong], 40);
        Assert.Equal(5, _piles[wrong].transform.childCount);
        Assert.StartsWith("0 / ", _txt1.text);
        Assert.StartsWith("0 / ", _txt2.text);

        FillOrder();
        Run(1.5f);
        // By now the scene has been built a second time for the next customer, who must be a
        // different role.
        Assert.Equal(2, _loads);
        Run(4.1f);
        Assert.True(_bg.activeSelf);
        Assert.False(_arrow.activeSelf);
        Assert.NotEqual(first, Customer().transform.parent.name);
        FillOrder();
        Assert.Equal(0, gameOver);
        Run(1.5f);
        Assert.Equal(1, gameOver);
        Assert.Equal(2, _loads);
    }
}
