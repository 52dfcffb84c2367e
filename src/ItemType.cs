/// <summary>
/// 失物种类，顺序与 FindItemMgr 的物品组一致。
/// </summary>
public enum ItemType
{
    帽子,
    杯子,
    灯,
    钥匙
}
