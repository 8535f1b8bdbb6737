/*
 * Waits, one frame at a time, for a URL's download in ExternalAssetBundleMaster.dict to finish,
 * then passes the bundle's main asset, cast to T, to onFinish. Its IsCanceled flag, set from
 * outside, ends the wait without a callback.
 */
using UnityEngine;
using System.Collections;

public class WaitManager
{
    /// <summary>
    /// Set by ExternalAssetBundleMaster when a newer request with the same instId arrives; read
    /// once per frame and again after the loop.
    /// </summary>
    public bool IsCanceled; 
    public string InstId;

    public WaitManager()
    {
        InstId = string.Empty;
    }
        
    public IEnumerator procLoadWait<T>( System.Action<T> onFinish, string url, string instId ) where T : class
	{
        InstId = instId;
        int count = 0;
        
        // yield return null resumes on the next frame, so isDone is polled once per frame; count
        // only feeds the log.
        while( ! SystemScene.ExtAssetBundleMaster.dict[url].isDone )
        {
            Debug.Log("131118_Count = " + count );
            count++;
            
            if( IsCanceled )
            {
                Debug.Log("131118_CancelWaitManager url = " + url + " instId = " + instId );
                yield break; //中止
            }
            
            Debug.Log("131118_*+*+*+*+*+*+*+*+*+*+*+*+*+* Waiting *+*+*+*+*+*+*+*+*+*+*+*+*+* url = " + url + " instId = " + instId );
            yield return null;
        }
        
        // Checked again because the loop exits on isDone without looking at IsCanceled on the
        // frame the download finishes.
        if( IsCanceled )
        {
            Debug.Log("131118_CancelWaitManager2 url = " + url + " instId = " + instId );
            yield break; //中止
        }
        
        Debug.Log("131118_*+*+*+*+*+*+*+*+*+*+*+*+*+* WaitingEnd *+*+*+*+*+*+*+*+*+*+*+*+*+* url = " + url + " instId = " + instId );

        // A failed download holds no bundle; as in LoadAssetBundle, the callback is then not run.
        var bundle = SystemScene.ExtAssetBundleMaster.dict[url].assetBundle;
        if( bundle == null )
        {
            yield break;
        }
        // A main asset of another type becomes null through the as cast, and onFinish still
        // receives it.
        T resource = bundle.mainAsset as T;
        onFinish( resource );
	}
}
