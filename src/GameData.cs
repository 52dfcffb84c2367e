/// <summary>
/// 跨场景的游戏数据：一个场景写入，下一个场景读取。
/// </summary>
public class GameData
{
    /// <summary>
    /// 要找的失物种类，由失物认领入口设置，寻找失物场景读取。
    /// </summary>
    public ItemType CurItemType;
    /// <summary>
    /// 要找的失物序号，ItemCtrl 用它判断选中的是否正确。
    /// </summary>
    public int FindItemIndex;
    /// <summary>
    /// 当前买票的游客，由 TheTicketMgr 设置，尺子按它量身高。
    /// </summary>
    public int CurRoleIndex;
}
