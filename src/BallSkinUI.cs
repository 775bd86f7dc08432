/*
 * Runs a horizontally scrolled picker of ball skins. The grid panel's x offset from 2780, divided
 * by the 282.1 slot width and rounded, gives the index of the centred skin. Start and EndDrog snap
 * the grid to the nearest slot through Roll, which also records that index in chooseOne, while
 * BeginDrog and Drog rescale the images during a drag. The choose button applies chooseOne only if
 * the player owns it. UIType shows the panel for UIProcess.ballSkin, unlocking owned images, and
 * hides it for every other UI event.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class BallSkinUI : MonoBehaviour
{
    public CanvasGroup canvasGroup;
    public GameObject gridLayoutPanel;
    public Button chooseBtn;
    public Button returnBtn;
    public Text count;
    private int chooseOne;

    /// <summary>
    /// Indexed by skin id: owned ids from PlayerData are used directly as indexes, so every id must
    /// be below Count.
    /// </summary>
    public List<Image> ballSkin = new List<Image>() { };
    private float beginX = 2780f;
    private float oneTimesX = 282.1f;
    // Use this for initialization
    void Start()
    {
        count.text = PlayerData.GetHasBallSkin().Count.ToString() + "/" + ballSkin.Count.ToString();
        chooseOne = (int)Mathf.Round(Mathf.Abs(gridLayoutPanel.transform.localPosition.x - beginX) / oneTimesX);
        Roll();


        UIEvent.evtUICtrl.AddListener(UIType);




        returnBtn.onClick.AddListener(() =>
        {
            VibratorCtrl.instance.playSound("点击");
            UIEvent.evtUICtrl.Invoke(UIProcess.begin);


        });

        chooseBtn.onClick.AddListener(() =>
        {
            VibratorCtrl.instance.playSound("点击");
            // Nothing happens when chooseOne is not among the owned skins. An already-equipped
            // skin just returns home without re-initialising the game.
            for (int i = 0; i < PlayerData.GetHasBallSkin().Count; i++)
            {
                if (PlayerData.GetHasBallSkin()[i] == chooseOne)
                {
                    if (PlayerData.GetCurBallSkin() == chooseOne)
                    {
                        UIEvent.evtUICtrl.Invoke(UIProcess.begin);
                    }
                    else
                    {

                        PlayerData.SetCurBallSkin(chooseOne);
                        UIEvent.evtUICtrl.Invoke(UIProcess.begin);
                        GameEvent.evtGameCtrl.Invoke(GameProcess.init);
                    }
                }
            }


        });


    }

    void OnDestroy()
    {
        UIEvent.evtUICtrl.RemoveListener(UIType);
    }

    void Update()
    {

    }
    public void BeginDrog()
    {
        for (int i = 0; i < ballSkin.Count; i++)
        {
            ballSkin[i].transform.localScale = new Vector3(0.7f, 0.7f, 0.7f);
        }
    }
    public void Drog()
    {

        float gridX = gridLayoutPanel.transform.localPosition.x;
        // Uses the same slot formula as Roll. The slot nearest the current position is drawn at
        // full size and every other at 0.7, but chooseOne is updated only by Roll.
        float chooseBall = Mathf.Round(Mathf.Abs(gridX - beginX) / oneTimesX);



        for (int i = 0; i < ballSkin.Count; i++)
        {
            if (i == chooseBall)
            {
                ballSkin[i].transform.localScale = new Vector3(1f, 1f, 1f);



            }
            else
            {

                ballSkin[i].transform.localScale = new Vector3(0.7f, 0.7f, 0.7f);



            }
        }





    }
    public void EndDrog()
    {
        Roll();



    }

    void Roll()
    {

        float gridX = gridLayoutPanel.transform.localPosition.x;
        float chooseBall = Mathf.Round(Mathf.Abs(gridX - beginX) / oneTimesX);
        // Distance past the nearest slot, kept within half a slot because chooseBall is rounded.
        // With gridX 2200 the offset is 580, 580/282.1 rounds to 2, balldeltaX is 15.8, and the
        // grid is tweened to 2215.8, exactly two slots left of 2780.
        float balldeltaX = Mathf.Abs(gridX - beginX) - chooseBall * oneTimesX;


        if (Mathf.Abs(balldeltaX) < oneTimesX / 2)
        {
            gridLayoutPanel.transform.DOLocalMoveX(gridX + balldeltaX, 0.5f);
        }
        else if (Mathf.Abs(balldeltaX) > oneTimesX / 2)
        {
            gridLayoutPanel.transform.DOLocalMoveX(gridX - balldeltaX, 0.5f);
        }



        for (int i = 0; i < ballSkin.Count; i++)
        {
            if (i == chooseBall)
            {
                ballSkin[i].transform.localScale = new Vector3(1f, 1f, 1f);
                chooseOne = i;

            }
        }
    }

    void UIType(UIProcess type)
    {
        switch (type)
        {
            case UIProcess.ballSkin:

                //判断皮肤解锁状态
                List<int> skinList = PlayerData.GetHasBallSkin();
                for (int i = 0; i < skinList.Count; i++)
                {
                    // Id 0 is skipped, so its image and Lock child keep their scene state.
                    if (skinList[i] == 0) continue;
                    ballSkin[skinList[i]].color = Color.white;
                    ballSkin[skinList[i]].gameObject.transform.Find("Lock").gameObject.SetActive(false);
                }
                count.text = skinList.Count.ToString() + "/" + ballSkin.Count.ToString();

                canvasGroup.DOFade(1f, 0.5f);
                canvasGroup.blocksRaycasts = true;
                canvasGroup.interactable = true;
                break;
            default:
                canvasGroup.DOFade(0f, 0.5f);
                canvasGroup.blocksRaycasts = false;
                canvasGroup.interactable = false;
                break;
        }
    }
}
