/*
 * Plays a burst effect in which the first five children are coins and the rest are chips. All of
 * them are collapsed to the centre in Awake and spread back to their layout positions in Start. In
 * Update the coins then fly to the "DestroyEffectTarget" object while the chips shrink away. Tween
 * completion callbacks only raise flags, and Update starts the next stage.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

public class DestroyEffect : MonoBehaviour {

    public Sprite[] chipColors;

    private Transform target;
    private Vector3[] coinsVec;
    private Vector3[] chipVec;

    private bool isMove;
    private bool isActive;
    private const int CoinsNum = 5;
    private const float MinScale = 0.3f, MaxScale = 1.5f;
	private void Awake()
    {
        target = GameObject.Find("DestroyEffectTarget").transform;
        coinsVec = new Vector3[CoinsNum];
        // Needs at least CoinsNum children; every child after the first five is treated as a chip.
        chipVec = new Vector3[transform.childCount - CoinsNum];

        // One colour is picked for the whole burst, so all chips share a sprite.
        int colorIndex = Random.Range(0, chipColors.Length);

        for (int i = 0; i < CoinsNum; i++)
        {
            coinsVec[i] = transform.GetChild(i).localPosition;
            transform.GetChild(i).localPosition = Vector3.zero;
        }
        for (int i = CoinsNum; i < transform.childCount; i++)
        {
            chipVec[i - CoinsNum] = transform.GetChild(i).localPosition;
            float scale = Random.Range(MinScale, MaxScale);
            transform.GetChild(i).localScale = new Vector3(scale, scale, 1f);

            transform.GetChild(i).GetComponent<Image>().sprite = chipColors[colorIndex];
            transform.GetChild(i).localPosition = Vector3.zero;
        }

        RandomNum();
    }
    private void Start()
    {
        for (int i = 0; i < CoinsNum; i++)
        {
            transform.GetChild(i).DOLocalMove(coinsVec[i], 0.3f).SetEase(Ease.InOutCirc).OnComplete(() => { isMove = true; });
        }
        for (int i = CoinsNum; i < transform.childCount; i++)
        {
            transform.GetChild(i).DOLocalMove(chipVec[i - CoinsNum], 0.2f).SetEase(Ease.InOutCirc).OnComplete(()=> { isActive = true; });
        }
    }

    void Update () {

        if (isMove)
        {
            isMove = false;
            for (int i = 0; i < CoinsNum; i++)
            {
                float duration = Random.Range(0.4f, 0.8f);

                transform.GetChild(i).DOMove(target.position, duration).OnComplete(()=>
                {
                    // Each coin destroys the whole effect when it arrives, so the effect lasts
                    // until the fastest coin lands, 0.4 to 0.8 seconds after the spread.
                    Destroy(gameObject);
                });
            }
        }

        if (isActive)
        {
            isActive = false;
            for (int i = CoinsNum; i < transform.childCount; i++)
            {
                transform.GetChild(i).DOScale(0f, 0.1f);
            }
        }
	}

    private void RandomNum()
    {
        // Example: with 15 chips and num 6, nine random picks are hidden; picks can repeat, so
        // more than num chips may stay visible.
        int num = Random.Range(3, 11);
        
        for (int i = 0; i < transform.childCount - CoinsNum - num; i++)
        {
            int index = Random.Range(CoinsNum, transform.childCount);
            transform.GetChild(index).gameObject.SetActive(false);
        }
    }

}
