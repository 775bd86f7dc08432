/*
 * Shows a waiting panel while a reward video ad loads and reports the outcome to a caller, such as
 * OverUI. Show fades the panel in and restarts loadingAnimationRotine. The coroutine cycles frames
 * for up to 5 s of timer time, polling AdMgr each frame. A loaded ad calls the callback with true
 * at once. A timeout shows the result image for 1.5 s and then calls it with false. Either way the
 * panel hides three frames later.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
using System.Collections;
using UniRx;

public class NetWorkOnUICtrl : MonoBehaviour {
    /// <summary>
    /// Set in Awake and cleared in OnDestroy; with more than one instance, the last to wake is the
    /// one reached.
    /// </summary>
    public static NetWorkOnUICtrl instance;

    public CanvasGroup cg;

    public Sprite[] netWorkAnimationSprite;
    public Image loadingImg;
    public Image loadResultImg;

    public Sprite loadResultBlueSprite;
    public Sprite loadResultRedSprite;

    float time = 0.0f;
    int index = 0;
    bool adLoaded = false;

    void Awake()
    {
        instance = this;
    }

    void Start()
    {
        init(PlayerData.Instance.gameSkin.Value);
        PlayerData.Instance.gameSkin.Subscribe((x) =>
        {
            init(x);
        }).AddTo(this);
    }

    void Update()
    {

    }

    void OnDestroy()
    {
        instance = null;
    }

    void show(){
        cg.DOFade(1, .5f);
		cg.interactable = true;
		cg.blocksRaycasts = true;
    }

    void hide(){
        cg.DOFade(0, .5f);
		cg.interactable = false;
		cg.blocksRaycasts = false;
    }




    public void Show(System.Action<bool> action)
    {

        show();
        // Stopping by name first makes a second Show restart the wait from zero instead of running
        // two loops. The stop has to use the name string because the coroutine is started by name.
        StopCoroutine("loadingAnimationRotine");
        StartCoroutine("loadingAnimationRotine", action);
    }

    IEnumerator loadingAnimationRotine(System.Action<bool> action)
    {

        time = 0.0f;
        index = 0;
        adLoaded = false;

        loadResultImg.gameObject.SetActive(false);
        loadingImg.rectTransform.parent.gameObject.SetActive(true);

        loadingImg.sprite = netWorkAnimationSprite[index];

        yield return null;

        while (time < 5.0f)
        {
            time += Time.deltaTime * Time.timeScale;

            if (time >= 5.0f)
            {
                time = 5.0f;
            }

            // Advances one sprite per frame, so the animation speed follows the frame rate. index
            // wraps to 0 at the end of the array.
            loadingImg.sprite = netWorkAnimationSprite[index];

            index++;
            if (index >= netWorkAnimationSprite.Length)
            {
                index = 0;
            }

            if (AdMgr.Instance.IsRewardVideoAdLoaded)
            {
                if (action != null)
                {
                    action(true);
                }

                adLoaded = true;
                
                break;
            }

            yield return null;
        }

        if (!adLoaded)
        {
            loadingImg.rectTransform.parent.gameObject.SetActive(false);
            loadResultImg.gameObject.SetActive(true);
            
            yield return new WaitForSeconds(1.5f * Time.timeScale);

            loadResultImg.gameObject.SetActive(false);

            if (action != null)
            {
                action(false);
            }
        }

        yield return null;
        yield return null;
        yield return null;

        hide();
    }




    void init(int x){
        if (x == 1){
            loadResultImg.sprite = loadResultBlueSprite;
        }else if(x == 2){
            loadResultImg.sprite = loadResultRedSprite;
        }
    }
}
