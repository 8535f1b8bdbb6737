/*
 * Caches asset-bundle downloads by URL and hands each requested bundle's main asset to a callback.
 * LoadAssetBundle takes one of three paths: a finished cached download is answered at once, an
 * unfinished one is waited on by a WaitManager coroutine that polls the same dict, and a new URL
 * starts a ResourceLoader whose WWW is stored in dict. IsDone is cleared on each call and set once
 * that call's callback has run. An instId ties a caller to its pending wait, so a second request
 * with the same instId cancels the first. Cancel, ReleaseAssetBundle and ReleaseAll shrink or
 * empty the cache.
 */
using UnityEngine;
using System.Collections.Generic;

public class ExternalAssetBundleMaster
{
	/// <summary>
	/// Keyed by URL; WaitManager looks up entries here by URL on every frame of a wait.
	/// </summary>
	public Dictionary<string, WWW> dict = new Dictionary<string, WWW>();
    /// <summary>
    /// Shared by all calls, so an earlier load finishing also sets it to true.
    /// </summary>
    public bool IsDone;
    /// <summary>
    /// Pending waits by caller instId; an entry stays until a later call with the same instId
    /// cancels and removes it.
    /// </summary>
    private Dictionary<string, WaitManager> waitMgrDict = new Dictionary<string, WaitManager>();

    public void Cancel(string path)
    {
        // Only an unfinished download is dropped; a finished one stays cached for reuse.
        if ( dict.ContainsKey(path) == false )
        {
            Debug.Log("cancel : !dict.ContainsKey(" + path +")");
            return;
        }
        else if ( dict[path].isDone == true )
        {
            Debug.Log("cancel : dict[" + path + "].isDone");
            return;
        }

        // With the key gone, the next request for this URL starts a fresh download.
        dict.Remove( path );        
    }

    public ResourceLoader<T> LoadAssetBundle<T>(MonoBehaviour forCoroutine, string url, System.Action<T> callback, string instId = "") where T :  class
    {
        #region
        // An empty instId skips cancellation and is never stored, so such waits cannot be
        // superseded.
        if( instId != string.Empty )
        {
            Debug.Log("131118_waitMgrDict[" + instId );
            Debug.Log("131118_=======================================================");
            foreach (KeyValuePair<string, WaitManager> pair in waitMgrDict)
            { Debug.Log("131118_" + pair.Key );}
            Debug.Log("131118_=======================================================");
            if (waitMgrDict.ContainsKey(instId))
            {
                Debug.Log("131118_waitMgrDict[" + instId + "].IsCanceled = true;");
                // Setting IsCanceled makes the old coroutine stop at its next check without
                // calling its callback, and removing the entry frees the key for the Add further
                // down.
                waitMgrDict[instId].IsCanceled = true;
                waitMgrDict.Remove( instId );
            }
        }
        #endregion
        
        IsDone = false;
 
        bool isContain = dict.ContainsKey(url);
        Debug.Log("\t\t||||||||||||||||||||||||||| url = " + url + " isContain = " + isContain );
        
        //ダウンロード・ロード済かどうか（ Resourceクラスがロード済かどうかではない点に注意!! )
        if (isContain == true)
        {
            //ダウンロード・ロード済
            if (dict[url].isDone == true)
            {
                Debug.Log("dict[url].error = " + dict[url].error );
                
                // A download with an error, or one without a bundle, skips the callback but still
                // sets IsDone.
                if (dict[url].error == null)
                {
                    Debug.Log("dict[url].assetBundle = " + dict[url].assetBundle );
                    Debug.Log("dict[url].assetBundle.url = " + dict[url].url );
                    Debug.Log("url = " + url );
                    
                    if (dict[url].assetBundle != null)
                    {
                        // A bundle with no main asset sends the game to the title scene; the
                        // callback below still runs and receives null.
                        if (dict[url].assetBundle.mainAsset == null)
                        {
                            SystemScene.sys.ForceChangeSceneToTitle();
                        }

                        callback( dict[url].assetBundle.mainAsset as T );
                    }
                }
                
                IsDone = true;
                // Cache hits return null, as does the waiting path; only a new download returns
                // its loader.
                return null;
            }
            //ダウンロード・ロード中
            else
            {
                #region(待つ。)
                WaitManager waitMgr = new WaitManager();
                
                if( instId != string.Empty )
                {
                    // Add cannot meet a duplicate here because any earlier entry for this instId
                    // was removed above.
                    waitMgrDict.Add( instId, waitMgr );
                }

                Debug.Log("\t\t\t\t\tLoadStarttttttt " + url );
            
                // The coroutine runs on SystemScene.ForCoroutineObj rather than on the
                // forCoroutine argument.
                SystemScene.ForCoroutineObj.StartCoroutine(
                    waitMgr.procLoadWait<T>((T arg) =>
                    {
                        Debug.Log("\t\t\t\t\tLoadEnddddddd " + url );
                        Debug.Log("131118_CacheWaitEnd/" + url );
                        callback(arg);
                        IsDone = true;
                    }, url, instId ));
                #endregion
            }
        }
        //ダウンロード・ロード未実施
        else
        {
            //通信処理に使う変数
            ResourceLoader<T> resourceLoader = new ResourceLoader<T>();
            resourceLoader.StartLoading(forCoroutine, url, false, (onFinish) =>
                {
                    callback(onFinish);
                    IsDone = true;
                    Debug.Log("resourceLoader.WWWProc.text = " + resourceLoader.WWWProc.text );
                }
            );
            // Registering the WWW under the URL sends later calls for it to the cache or wait
            // paths; the isContain check above keeps this Add from meeting a duplicate key.
            dict.Add(url, resourceLoader.WWWProc);
            Debug.Log("|||||| |||||||||| dict.Add url = " + url + " resourceLoader.www.url = " + resourceLoader.WWWProc.url );
            
            return resourceLoader;
        }

        return null;
    }

    /// <summary>
    /// Unload(true) also destroys objects already loaded from the bundle; the dict entry is kept,
    /// so the URL still counts as downloaded.
    /// </summary>
    public void ReleaseAssetBundle( string url  )
	{
        //呼び出し側で null にすること
        dict[url].assetBundle.Unload(true);
    }

    public void ReleaseAll()
    {
		foreach (KeyValuePair<string, WWW> pair in dict)
		{
            Debug.Log("pair.Value.error = " + pair.Value.error );
            
            // Entries with a download error are skipped before their assetBundle is touched.
            if (pair.Value.error == null)
            {
                if (pair.Value.assetBundle != null)
                {
                    pair.Value.assetBundle.Unload(true);
                }
            }
		}

		// After clearing, every URL is treated as never downloaded, and SystemScene.IsExtDataReset
		// is raised.
		dict.Clear();
        SystemScene.IsExtDataReset = true;
    }
}
