/// <summary>
/// One list row: an item id, a display name and an owned count.
/// </summary>
public class CUrumono
{
    public int num;
    public string name = string.Empty;
    public string id = string.Empty;
}
