using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using PathologicalGames;

/// <summary>
/// 挂载在特效上的脚本
/// 给特效添加回收流程
/// </summary>
public class DestoryAuto : MonoBehaviour
{

    public bool born = false;
    public ParticleSystem[] ps;

    public bool speedConst = true;

    // Use this for initialization
    void Start ()
    {
    }

    private void OnEnable()
    {
        //特效需要从缓存池中取出
        ps = transform.GetComponentsInChildren<ParticleSystem>();
        foreach (ParticleSystem item in ps)
        {
            // born is set after every particle system's lifetime is scaled and never cleared, so
            // each is scaled only once per object.
            if (speedConst && !born)
            {
                item.startLifetime *= Time.timeScale;
            }
            item.Play();
        }
        born = true;
        StartCoroutine(waitDestroy());
    }

    // Update is called once per frame
    void Update () {
		
	}

    IEnumerator waitDestroy()
    {
        yield return new WaitForSeconds(0.5f);
        // The wait is scaled by Time.timeScale. This check skips despawning if the effect already
        // returned to pool "p" during the wait.
        if(PoolManager.Pools["p"].IsSpawned(transform))
            PoolManager.Pools["p"].Despawn(transform);
    }
}
