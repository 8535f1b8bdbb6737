/*
 * Loads Unity assets either synchronously from built-in Resources or asynchronously from an asset
 * bundle under the external data root, and tracks progress in public flags that callers poll.
 * ResourceLoader<T>.StartLoading picks the source. The external path runs procLoading as a
 * coroutine on the MonoBehaviour passed in, then sets the flags and calls onFinish or onError.
 * ResourceLoaders collects many loaders so a caller can poll IsAllDone and release them together
 * with UnloadAll.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Coroutine = System.Collections.IEnumerator;

public abstract class ResourceLoaderBase
{
    /// <summary>
    /// IsDone becomes true on both success and error, and HasError tells them apart. A canceled
    /// external load sets neither.
    /// </summary>
    public bool IsDone = false;
    public bool IsLoading = false;
    public bool HasError = false;
    public bool IsCanceled = false;
    public abstract void UnLoadAsset();
}

public class ResourceLoaders : List<ResourceLoaderBase>
{
    /// <summary>
    /// The wrapper passes loader.Resource to onFinish. With isInner true, that callback runs before
    /// the loader is even added to the list.
    /// </summary>
    public ResourceLoader<U> AddLoader<U>(MonoBehaviour forCoroutine, string pathStr, bool isInner, System.Action<U> onFinish) where U : class
    {
        var loader = new ResourceLoader<U>();
        loader.StartLoading(forCoroutine, pathStr, isInner, (U arg) => 
        {
            onFinish(loader.Resource);
        });
        this.Add(loader);

        return loader;
    }

    /// <summary>
    /// Counts loaders that failed as done, and returns true for an empty list.
    /// </summary>
    public bool IsAllDone()
    {
        foreach (ResourceLoaderBase l in this)
        {
            if (!l.IsDone) { return false; }
        }
        return true;
    }

    public void UnloadAll()
    {
        foreach (var l in this)
        {
            l.UnLoadAsset();
        }
    }
}

//内部リソースと、サーバー、もしくはローカルからロードするリソースの2種類のロード管理に対応できるようにしたもの
public class ResourceLoader<T> : ResourceLoaderBase where T : class
{
    private bool isInnerResource = false;//内部リソースかどうか

    private T resource;
    public T Resource { get { return resource; } }

    private WWW www;
    public WWW WWWProc { get { return www; } }

    private string path;

    /// <summary>
    /// These overloads default to built-in Resources loading and to empty callbacks.
    /// </summary>
    public void StartLoading(MonoBehaviour forCoroutine, string pathStr)
    {
        StartLoading(forCoroutine, pathStr, true, (T arg) => { }, () => { });
    }

    public void StartLoading(MonoBehaviour forCoroutine, string pathStr, bool isInner)
    {
        StartLoading(forCoroutine, pathStr, isInner, (T arg) => { }, () => { });
    }

    public void StartLoading(MonoBehaviour forCoroutine, string pathStr, System.Action<T> onFinish)
    {
        StartLoading(forCoroutine, pathStr, true, onFinish, () => { });
    }

    public void StartLoading(MonoBehaviour forCoroutine, string pathStr, bool isInner, System.Action<T> onFinish)
    {
        StartLoading(forCoroutine, pathStr, isInner, onFinish, () => { });
    }

    public void StartLoading(MonoBehaviour forCoroutine, string pathStr, bool isInner, System.Action<T> onFinish, System.Action onError)
    {

        // Clears an earlier cancel so the loader can be reused.
        IsCanceled = false;


        if (DebugFlgChecker.IsDebugMode) {
        }

        isInnerResource = isInner;

        //ロードフラグの初期化
        IsDone = false;
        HasError = false;
        IsLoading = true;

        if (isInnerResource)
        {//内部リソースからのロード
            path = pathStr;
            Debug.Log("ResourceLoaer StartLoading : " + path);

            // The as cast yields null for a missing asset or one of another type, and both cases
            // take the error path.
            resource = Resources.Load(path) as T;

            if (resource == null) {
                IsDone = true;
                HasError = true;
                IsLoading = false;
                onError();

            } else {
                IsDone = true;
                IsLoading = false;
                onFinish(resource);
            }

        }
        else
        {//サーバー、もしくはローカルからのロード

            path = "file://" + ExternalDataLoader.GetExtDataRootPath() + "/" + pathStr;
            Debug.Log("\t\tResourceLoaer StartLoading : " + path);

            forCoroutine.StartCoroutine(
                procLoading(
                    (T arg)=>{onFinish(arg);}        
                ,
                    onError            
                )
            );
        }
    }
    Coroutine procLoading(System.Action<T> onFinish, System.Action onError)
    {

        // Cancel is checked at each resume point. A canceled load stops there without changing
        // IsDone, IsLoading or HasError and without calling either callback, and it asks
        // ExtAssetBundleMaster to cancel the URL.
        if (IsCanceled) {
            Debug.Log("IsCanceled_1");
            SystemScene.ExtAssetBundleMaster.Cancel(www.url);
            yield break;
        }
        Debug.Log("procLoading:::1");

        www = new WWW(path);
        Debug.Log("procLoading:::2");
        Debug.Log("path = " + path);

        yield return www;
        if (IsCanceled) {
            Debug.Log("IsCanceled_2");
            SystemScene.ExtAssetBundleMaster.Cancel(www.url);
            yield break;
        }
        Debug.Log("procLoading:::3");


        while (!www.isDone) {
            Debug.Log("procLoading:::4");
            yield return null;
        }
        if (IsCanceled) {
            Debug.Log("IsCanceled_3");
            SystemScene.ExtAssetBundleMaster.Cancel(www.url);
            yield break;
        }
        Debug.Log("procLoading:::5");



        if (!string.IsNullOrEmpty(www.error)) {
            Debug.Log("procLoading:::6");
            Debug.Log("procLoading:www.error = " + www.error);

            IsDone = true;
            HasError = true;
            IsLoading = false;

            Debug.Log("procLoading:::7");
            onError();
            Debug.Log("procLoading:::8");

            // Only external loads start this coroutine, so an error here sends the game back to
            // the title scene.
            if (!isInnerResource) {
                SystemScene.sys.ForceChangeSceneToTitle();
            }
            yield break;
        }
        if (IsCanceled) {
            Debug.Log("IsCanceled_4");
            SystemScene.ExtAssetBundleMaster.Cancel(www.url);
            yield break;
        }
        Debug.Log("procLoading:::9");

        Debug.Log("procLoading:path = " + path);
        // A null result, from a missing main asset or a type mismatch, still marks the load done
        // without error, forces the title scene and passes null to onFinish.
        resource = www.assetBundle.mainAsset as T;
        Debug.Log("procLoading:::10");

        IsDone = true;
        IsLoading = false;
        HasError = false;
        Debug.Log("procLoading:::11");
        if (!isInnerResource && resource == null) {
            //外部リソースの場合、リソースが取得できなければゲームが成り立たないので、バージョンファイルのチェックをやり直してタイトルに戻す
            SystemScene.sys.ForceChangeSceneToTitle();
        }
        onFinish(resource);

        Debug.Log("\t\t&&&&&&&&&& &&&&&&&&&&&&&& &&&&&&&&&&&&&&&&procLoading:::12");
        yield break;
    }

    /// <summary>
    /// External loads unload the bundle with true, which also destroys objects loaded from it, and
    /// then drop the WWW so later calls do nothing.
    /// </summary>
    public override void UnLoadAsset()
    {
        //デバッグの負荷を減らすため、内部リソースのアンロードは保留中
        if (isInnerResource)
        {
            IsLoading = false;
        }
        else
        {
            if (www != null)
            {
                Debug.Log("www.text = " + www.text);
                //破棄するのはメモリーを圧迫するため、開放しちゃう
                if (www.assetBundle != null)
                {
                    www.assetBundle.Unload(true);
                }
                www = null;
            }
        }
    }
}
