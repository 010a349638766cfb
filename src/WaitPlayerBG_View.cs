/*
 * Renders the waiting-room slots that the mediator fills by slot index. Each playerList entry is
 * one slot, with a name text, a team text and a head image. Head icons are downloaded into both
 * the slot image and the matching shared player model. A slider slides up once a player has
 * joined, and dragging it to the end raises the scene-change event with the start scene.
 */
using System.Collections;
using System.Collections.Generic;
using strange.extensions.context.api;
using strange.extensions.dispatcher.eventdispatcher.api;
using strange.extensions.mediation.impl;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
public class WaitPlayerBG_View : View
{
    /// <summary>
    /// Indexed by zero-based slot, the same index the mediator uses. A swap in OnChangePlayerPos
    /// changes which object a later index refers to.
    /// </summary>
    public List<GameObject> playerList;
    public GameObject startBGScene;
    public GameObject unLockNextBtn;
    public GameObject lastBgUnLock;
    public Sprite temp;
    [HideInInspector]
    public bool isShowNextUnLock;
    [Inject(ContextKeys.CONTEXT_DISPATCHER)]
    public IEventDispatcher dispatcher { get; set; }
    [Inject]
    public AudioManager audioManager { get; set; }

    public void BackToCreateBG()
    {
        audioManager.Play("ButtonClick");
        lastBgUnLock.SetActive(true);
    }

    /// <summary>
    /// 初始化数据
    /// </summary>
    public void OnInitPlayerListInfo()
    {
        unLockNextBtn.SetActive(false);
        // Moves the unlock slider to y = -690 over 0.3 seconds. OnShowNextUnLock moves it to -407.
        DOTween.To(() => { return unLockNextBtn.transform.localPosition; },
            x => unLockNextBtn.transform.localPosition = x,
            new Vector3(0, -690, 0), 0.3f);
        isShowNextUnLock = false;
        for (int i = 0; i < playerList.Count; i++)
        {
            playerList[i].transform.GetChild(0).GetComponent<Text>().text = "";
            playerList[i].transform.GetChild(1).GetComponent<Text>().text = "";
            // Child 2/0/0 holds the head image. It is reset to the placeholder sprite temp, while
            // the fill on child 4 is cleared and child 5 is hidden.
            playerList[i].transform.GetChild(2).GetChild(0).GetChild(0).GetComponentInChildren<Image>().sprite = temp;
            playerList[i].transform.GetChild(4).GetComponent<Image>().fillAmount = 0;
            playerList[i].transform.GetChild(5).gameObject.SetActive(false);
        }
    }
    /// <summary>
    /// 显示选手信息
    /// </summary>
    /// <param name="name"></param>
    /// <param name="team"></param>
    /// <param name="headicon"></param>
    public void OnShowPlayerInfo(string name, string team, string headicon,int index)
    {
        audioManager.Play("PlayerInit");
        // The download finishes on a later frame, while the name and team text change at once.
        StartCoroutine(GetHeadIcon(index, headicon, playerList[index].transform.GetChild(2).GetChild(0).GetChild(0).GetComponentInChildren<Image>()));
        playerList[index].transform.GetChild(0).GetComponent<Text>().text = name;
        playerList[index].transform.GetChild(1).GetComponent<Text>().text = team;
    }

    /// <summary>
    /// 解锁下一步
    /// </summary>
    public void OnShowNextUnLock()
    {
        audioManager.Play("Show");
        unLockNextBtn.SetActive(true);
        DOTween.To(() => { return unLockNextBtn.transform.localPosition; },
            x => unLockNextBtn.transform.localPosition = x,
            new Vector3(0, -407, 0), 0.3f);
        isShowNextUnLock = true;
    }
    /// <summary>
    /// 滑动拖动跳转场景
    /// </summary>
    /// <param name="value"></param>
    public void OnValueChange(float value)
    {
        if (value >= .95)
        {
            audioManager.Play("PanelOpen");
            unLockNextBtn.GetComponent<Slider>().value = 0;
            dispatcher.Dispatch(IocMediator_Event.OnChangeSceneToStart, startBGScene);
            unLockNextBtn.SetActive(false);
        }
    }
    IEnumerator GetHeadIcon(int index, string headicon, Image headimg)
    {
        using WWW www = new WWW("http://" + headicon);
        yield return www;
        if (www.isDone && www.error == null)
        {
            Texture2D texture = www.texture;
            Sprite headSprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f));
            headimg.sprite = headSprite;
            for (int i = 0; i < SC_Global.players.Count; i++)
            {
                // Matches the model by handle ID, which is the slot index plus one, so the sprite
                // goes to whichever player holds that slot when the download finishes.
                if (SC_Global.players[i].playerHandleID == index + 1)
                {
                    SC_Global.players[i].playerHeadIconSprite = headSprite;
                }
            }
        }
    }

    /// <summary>
    /// 移除玩家信息
    /// </summary>
    public void OnDelectPlayerView(int index)
    {
        // Takes a one-based handle ID. The slot's text and image are cleared only when a shared
        // model still has that handle, so this must be called before the model is removed.
        for (int i = 0; i < SC_Global.players.Count; i++)
        {
            if (SC_Global.players[i].playerHandleID == index)
            {
                playerList[index - 1].transform.GetChild(0).GetComponent<Text>().text = "";
                playerList[index - 1].transform.GetChild(1).GetComponent<Text>().text = "";
                playerList[index - 1].transform.GetChild(2).GetChild(0).GetChild(0).GetComponentInChildren<Image>().sprite = temp;
            }
        }
    }
    /// <summary>
    /// 当玩家位置互换
    /// </summary>
    /// <param name="drag"></param>
    /// <param name="bedrag"></param>
    public void OnChangePlayerPos(int drag, int bedrag)
    {
        // Only swaps the two references in playerList, so later calls by index reach the other
        // slot object.
        var temp = playerList[drag];
        playerList[drag] = playerList[bedrag];
        playerList[bedrag] = temp;
    }
}
