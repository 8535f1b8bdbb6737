/// <summary>
/// 外部データ情報Version別のclass
/// </summary>
public class ExternalDataInfoBody
{
    /// <summary>
    /// Starts empty rather than null, as does version below.
    /// </summary>
    public string path = string.Empty;
    public string version = string.Empty;
}
