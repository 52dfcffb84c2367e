/// <summary>
/// A message payload made of a key plus optional values; Value stays null when no values are
/// passed.
/// </summary>
public class MessageEntity
{
    public string Key;
    public object[] Value;

    public MessageEntity(string key = null, params object[] obj)
    {
        Key = key;
        if (obj.Length > 0)
        {
            Value = obj;
        }
    }
}
