using UnityEngine;

using System.Collections.Generic;
using LocalExt;

/// <summary>
/// Collects GameObjects found under an origin so they can be toggled or processed together.
/// </summary>
public class UnityObjectStore {

    private List<GameObject> store;
    public UnityObjectStore()
    {
        store = new List<GameObject>();
    }

    /// <summary>
    /// 指定のObjectを探して、 store に入れる
    /// </summary>
    /// <param name="name"></param>
    public void GatherGameObjects(MonoBehaviour origin, params string[] names)
    {
        foreach(string name in names){

            var go = origin.transform.GetGameObjectFromChildren(name);
            // Names that are not found are skipped. Calling this again can add the same object
            // twice.
            if(go == null) { continue; }
            store.Add(go);
        }
    }
    /// <summary>
    /// 指定の名前をもっているObjectをすべてstore に入れる
    /// </summary>
    /// <param name="name">The name.</param>
    public void GatherAllGameObjects(MonoBehaviour origin, params string[] names)
    {
        foreach (string name in names)
        {

            store.AddRange(origin.transform.GetGameObjectsFromChildren(name));
        }
    }
    /// <summary>
    /// storeに入っている全てのUnityObjectに適用される処理
    /// </summary>
    /// <param name="b">if set to <c>true</c> [b].</param>
    public void SetActive(bool b)
    {
        Apply((GameObject obj) =>
        {
            obj.SetActive(b);
        });
    }
    /// <summary>
    /// storeに入っているすべてのUnityObjectに処理を適応します
    /// </summary>
    /// <param name="apply">The apply.</param>
    public void Apply(System.Action<GameObject> apply)
    {
        foreach (GameObject obj in store)
        {
            apply(obj);
        }
    }
}
