/*
 * Shows the background-skin panel when UIProcess.bgSkin is raised and hides it for any other UI
 * event. Its return button raises UIProcess.begin, which hides the panel again through the same
 * listener.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class BgSkinUI : MonoBehaviour
{
    public CanvasGroup canvasGroup;

    public Button returnBtn;

    // Use this for initialization
    void Start()
    {

        returnBtn.onClick.AddListener(() =>
        {
            VibratorCtrl.instance.playSound("点击");
            UIEvent.evtUICtrl.Invoke(UIProcess.begin);
        });

        UIEvent.evtUICtrl.AddListener(UIType);
    }
    void OnDestroy()
    {
        UIEvent.evtUICtrl.RemoveListener(UIType);
    }
    // Update is called once per frame
    void Update()
    {

    }

    void UIType(UIProcess type)
    {


        switch (type)
        {
            case UIProcess.bgSkin:
                canvasGroup.DOFade(1f, 0.5f);
                canvasGroup.blocksRaycasts = true;
                canvasGroup.interactable = true;
                break;
            // Every other UI event, including begin, fades the panel out and blocks its input.
            default:
                canvasGroup.DOFade(0f, 0.5f);
                canvasGroup.blocksRaycasts = false;
                canvasGroup.interactable = false;
                break;
        }
    }

}
