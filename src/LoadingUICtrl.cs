/*
 * Shows a loading screen at start that fills a bar over three seconds and then fades out. Awake
 * makes the panel opaque and interactive with the fill at zero. The coroutine waits 0.5 s, grows
 * fillAmount by frame time until _time reaches 3 s, waits 0.5 s more and hides. It then sends an
 * OpenGame analytics event once, if PlayerData reports a first entry.
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using ZALNERIO;

public class LoadingUICtrl : MonoBehaviour
{
    public CanvasGroup canvasGroup;
    public Image img;
    float _time = 0;
    float time = 3f;

    void Awake()
    {
        init();
    }

    void Start()
    {

    }

    void Update()
    {

    }

    void OnDestroy()
    {

    }


    void init()
    {
        show();
        img.fillAmount = 0;

        StartCoroutine(wait());
    }

    IEnumerator wait()
    {
        yield return new WaitForSeconds(.5f);
        while (true)
        {
            if (_time >= time)
            {
                // Clamps the last frame's overshoot, e.g. 3.02 s, so fillAmount ends at exactly 1.
                _time = time;
                img.fillAmount = _time / time;
                break;
            }
            _time += Time.deltaTime;
            img.fillAmount = _time / time;
            yield return null;
        }
        yield return new WaitForSeconds(.5f);
        hide();

        if( PlayerData.getFirstInUI() ){
			GA_Ctrl.GA_EVENT("OpenGame", 1, 1);
			PlayerData.setFirstInUI();
        }
    }

    void show()
    {
        canvasGroup.alpha = 1;
        canvasGroup.interactable = true;
        canvasGroup.blocksRaycasts = true;
    }

    void hide()
    {
        canvasGroup.DOFade(0, .5f);
        canvasGroup.interactable = false;
        canvasGroup.blocksRaycasts = false;
    }
}
