/*
 * Collects GameObjects that are active so they can later be switched off and on as a group. Scan
 * descends only through active objects, while ScanFull walks the whole tree but still records only
 * active ones. SetActive applies one state to every recorded object, and Clear forgets them.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 図鑑画面用のアクティブ化クローラ
/// </summary>
public class ZukanActiveCrawler
{
    public ZukanActiveCrawler()
    {
        this.activeList = new List<GameObject>();
    }

    /// <summary>
    /// Stops at an inactive object, so its descendants are never recorded even if they are flagged
    /// active.
    /// </summary>
    public void Scan(GameObject go)
    {
        if (go.active)
        {
            this.activeList.Add(go);
            for (int i = 0; i < go.transform.childCount; i++)
            {
                GameObject kid = go.transform.GetChild(i).gameObject;
                this.Scan(kid);
            }
        }
    }

    public void ScanFull(GameObject go)
    {
        if( go.active )
        {
            this.activeList.Add( go );
        }
        for( int i = 0; i < go.transform.childCount; i++ )
        {
            GameObject kid = go.transform.GetChild( i ).gameObject;
            this.ScanFull( kid );
        }
    }

    public void Clear()
    {
        this.activeList.Clear();
    }

    /// <summary>
    /// Objects stay recorded after being switched off, so a later SetActive(true) restores the same
    /// set.
    /// </summary>
    public void SetActive(bool b)
    {
        foreach (GameObject go in this.activeList)
        {
            go.active = b;
        }
    }

    private List<GameObject> activeList;
}
