/*
 * Loads a ScriptableObject from Resources, giving null if missing or another type.
 */
using UnityEngine;
 
public class ApplicationData
{
    public static T LoadAssetFromResources<T>(string path) where T : ScriptableObject 
	{
        return Resources.Load(path) as T;
    }
}
