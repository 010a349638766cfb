/*
 * Drives one enemy. On start it reads its number, picks a random size and, depending on mode, a
 * drift or limb animations. Each collision lowers the number by the current bullet damage. At zero
 * or below it pays coins, spawns an effect, advances segment progress and may split into two
 * weaker copies. Touching a DestoryEnemy trigger instead clears every sibling enemy and banks
 * twice their summed numbers.
 */
using UnityEngine;
using UnityEngine.UI;
using strange.extensions.mediation.impl;
using strange.extensions.context.api;
using strange.extensions.dispatcher.eventdispatcher.api;
using System;
using DG.Tweening;

public class rawTest : View
{
    public Sprite[] enemySkins;
    public Sprite[] enemyBody;
    public Sprite[] enemyHead;
    public GameObject body1;
    public GameObject body2;
    public GameObject Head;
    /// <summary>
    /// Starting number, read once in Start; rewards and split values use it, not the number shown
    /// after hits.
    /// </summary>
    int currentNum;
    /// <summary>
    /// Damage per hit; stays at 10 until a Battle collision sets it, then keeps the last value for
    /// later collisions.
    /// </summary>
    int battleHurt = 10;

    [Inject(ContextKeys.CONTEXT_DISPATCHER)]
    public IEventDispatcher dispatcher { get; set; }

    //注入Audio
    [Inject]
    public AudioManager audioManager { get; set; }

    protected override void Start()
    {
        base.Start();
        if (gameObject.GetComponentInChildren<Text>() != null)
        {
            currentNum = int.Parse(gameObject.GetComponentInChildren<Text>().text);
        }
        float rand = UnityEngine.Random.Range(1.5f, 2.3f);
        gameObject.transform.localScale = new Vector3(rand, rand, 1);
        if (SC_EVTB_Global.enemyState == SC_EVTB_Global.ENEMYSTATE.Random)
        {
            // Int bounds exclude the maximum, so horizontal speed is -200 to 199; the tween then
            // carries the enemy down to local Y -600 over 25 seconds at a constant pace.
            int randNum = UnityEngine.Random.Range(-200, 200);
            gameObject.GetComponent<Rigidbody2D>().velocity = new Vector2(randNum, 0);
            gameObject.transform.DOLocalMoveY(-600, 25).SetEase(Ease.Linear);
        }
        //萌新模式移动代码
        if (body1 != null && body2 != null)
        {
            float randTime = UnityEngine.Random.Range(0.25f, 0.5f);
            Head.transform.localScale = new Vector3(0.8f, 0.8f, 0.8f);
            Head.transform.DOScale(new Vector3(1f, 1f, 1f), randTime).SetEase(Ease.InOutCubic).SetLoops(-1, LoopType.Yoyo);
            int randRotate = UnityEngine.Random.Range(-180, 180);
            // Incremental loops add the same random angle every second, so both bodies spin
            // steadily in one direction.
            body1.transform.DOLocalRotate(new Vector3(0, 0, randRotate), 1, RotateMode.Fast).SetEase(Ease.Linear).SetLoops(-1, LoopType.Incremental);
            body2.transform.DOLocalRotate(new Vector3(0, 0, randRotate), 1, RotateMode.Fast).SetEase(Ease.Linear).SetLoops(-1, LoopType.Incremental); ;
        }
    }

    private void OnCollisionEnter2D(Collision2D collision)
    {
        if(collision.gameObject.tag.Equals("Battle"))
        {
            // A name such as battle3(Clone) splits to battle3, and the text after battle gives
            // level 3.
            string[] names = collision.gameObject.name.Split('(');
            int bufflv = int.Parse(names[0].Substring("battle".Length, names[0].Length - "battle".Length));
            if(bufflv == 1)
            {
                //基础伤害加成计算 10*（等级-1）*0.1+5%*10
                int hurt = 10;
                float buff = 0;
                if(SC_EVTB_Global.strengethenLevel > 0)
                {
                    // Strengthen level 3 gives (0.2+0.05)*10 = 2.5, truncated to 2, so damage is
                    // 12; level 0 adds nothing.
                    buff = ((SC_EVTB_Global.strengethenLevel - 1) * 0.1f + 0.05f) * hurt;
                }
                battleHurt = (int)buff + 10;
            }else {
                //基础伤害加成计算 10*（等级-1）*0.1+5%*10
                int hurt = 10 + 20 * bufflv;
                float buff = 0;
                if (SC_EVTB_Global.strengethenLevel > 0)
                {
                    buff = ((SC_EVTB_Global.strengethenLevel - 1) * 0.1f + 0.05f) * hurt;
                }
                battleHurt = 10 + 20 * bufflv + (int)buff;
            }
        }

        // Any collision reaches here, not only Battle ones, and subtracts the latest battleHurt.
        if (gameObject.GetComponentInChildren<Text>() != null)
        {
            int enemyNum = int.Parse(gameObject.GetComponentInChildren<Text>().text);
            if ((enemyNum - battleHurt) <= 0)
            {
                if(SC_EVTB_Global.ufoMoney == 1)
                {
                    // The reward uses the starting number, times five when ufoMoney is 1, so a 20
                    // enemy pays 100.
                    SC_EVTB_Global.playerCoin += (currentNum * 5);
                }else
                {
                    SC_EVTB_Global.playerCoin += currentNum;
                }
                
                GameObject effect = Instantiate(Resources.Load("Perfabs/DestroyEffect")) as GameObject;
                effect.transform.SetParent(gameObject.transform.parent.parent, false);
                effect.transform.localPosition = gameObject.transform.localPosition;
                // Destroy takes effect at the end of the frame, so the dispatches and the split
                // below still run with this object's data.
                Destroy(gameObject);
                // Segment progress only grows while the quotient is below 1; each growth raises
                // UpgradeSugment.
                if(SC_EVTB_Global.currentSegmentNum / SC_EVTB_Global.currentSegmentUpgradeNum < 1)
                {
                    SC_EVTB_Global.currentSegmentNum += currentNum;
                    dispatcher.Dispatch(IOCMediator_ETVB_EVENT.UpgradeSugment);
                }
                dispatcher.Dispatch(IOCMediator_ETVB_EVENT.UpgradeHomeUICoin);
                // Split rule: level 1 needs a starting number of 6 or more; higher levels need
                // (level-1)*90, so level 3 needs 180.
                if (SC_EVTB_Global.playerSegmentLevel == 1&&currentNum >= 6)
                {
                    DoubleEnemy();
                }else if(SC_EVTB_Global.playerSegmentLevel > 1 && currentNum >= ((SC_EVTB_Global.playerSegmentLevel - 1)*0.6*150))
                {
                    DoubleEnemy();
                }
            }
            else
            {
                gameObject.GetComponentInChildren<Text>().text = (enemyNum - battleHurt).ToString();
            }
        }
        else
        {
            Debug.Log("敌人预制体出现问题");
        }
    }
    /// <summary>
    /// Spawns two EnemyNew copies at this spot, each showing 80% of the starting number rounded (7
    /// gives 5.6, shown as 6), with a random skin index that also picks the body (child 0) and head
    /// (child 2) sprites.
    /// </summary>
    void DoubleEnemy()
    {
        GameObject copy1 = Instantiate(Resources.Load("Perfabs/EnemyNew")) as GameObject;
        copy1.transform.SetParent(gameObject.transform.parent);
        copy1.transform.localPosition = gameObject.transform.localPosition;
        copy1.transform.GetComponentInChildren<Text>().text = ((currentNum*0.8)).ToString("0");
        SC_EVTB_Global.enemies.Add(copy1);
        int skin1 = UnityEngine.Random.Range(0, enemySkins.Length);
        copy1.transform.GetComponent<Image>().sprite = enemySkins[skin1];
        copy1.transform.GetChild(0).GetComponent<Image>().sprite = enemyBody[skin1];
        copy1.transform.GetChild(2).GetComponent<Image>().sprite = enemyHead[skin1];
        GameObject copy2 = Instantiate(Resources.Load("Perfabs/EnemyNew")) as GameObject;
        copy2.transform.SetParent(gameObject.transform.parent);
        copy2.transform.localPosition = gameObject.transform.localPosition;
        copy2.transform.GetComponentInChildren<Text>().text = ((currentNum * 0.8)).ToString("0");
        SC_EVTB_Global.enemies.Add(copy2);
        int skin2 = UnityEngine.Random.Range(0, enemySkins.Length);
        copy2.transform.GetComponent<Image>().sprite = enemySkins[skin2];
        copy2.transform.GetChild(0).GetComponent<Image>().sprite = enemyBody[skin2];
        copy2.transform.GetChild(2).GetComponent<Image>().sprite = enemyHead[skin2];
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.gameObject.CompareTag("DestoryEnemy"))
        {
            if(SC_EVTB_Global.audioSwitch == 1)
            {
                audioManager.Play("Boom");
            }
            SC_EVTB_Global.enemies.Clear();
            double keepCoin = 0;
            // Includes this enemy itself; Destroy is deferred, so childCount stays fixed while the
            // loop runs.
            for(int i = 0; i < gameObject.transform.parent.childCount; i++)
            {
                int siblingNum = int.Parse(gameObject.transform.parent.GetChild(i).GetComponentInChildren<Text>().text);
                // Each sibling's current number counts double: siblings showing 10 and 15 bank 50.
                keepCoin = keepCoin+(siblingNum*2);
                Destroy(gameObject.transform.parent.GetChild(i).gameObject);
            }
            dispatcher.Dispatch(IOCMediator_ETVB_EVENT.SaveMoneyPig,(int)keepCoin);
        }
    }

}
