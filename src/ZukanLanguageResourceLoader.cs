/*
 * Picks one of two Material resource names by LanguageChecker.IsJapanese, loads it through
 * ResourceLoaders using the given MonoBehaviour, and hands the loaded Material to the caller's
 * callback.
 */
using UnityEngine;
using System;


/// <summary>
/// 言語を調べて、言語ごとのマテリアルをロードする
/// </summary>
public class ZukanLanguageResourceLoader
{
	MonoBehaviour forc;
	string jaRe;
	string enRe;
	
	public ZukanLanguageResourceLoader(MonoBehaviour forCoRoutine, string jaResName, string enResName)
	{
		forc = forCoRoutine;
		jaRe = jaResName;
		enRe = enResName;
	}
	
	public void StartLoading(Action<Material> act)
	{
		ResourceLoaders loaders = new ResourceLoaders();
		string ma;
		if (LanguageChecker.IsJapanese)
		{
			ma = jaRe;
		}
		else
		{
			ma = enRe;
		}
		loaders.AddLoader<Material>(forc, ma, true, act);
	}
}
