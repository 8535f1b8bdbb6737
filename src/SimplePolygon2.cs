using UnityEngine;

/// <summary>
/// 図鑑のリストと文字で使う板。SimplePolygonと同じです
/// </summary>
[ExecuteInEditMode]
public class SimplePolygon2 : SimplePolygon
{
}
