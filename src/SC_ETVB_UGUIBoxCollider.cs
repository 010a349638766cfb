/*
 * Keeps a BoxCollider2D the same size as this UI element's RectTransform rect, every frame, while
 * AdjustBoxCollider is set. This lets the 2D triggers follow layout changes.
 */
using UnityEngine;

public class SC_ETVB_UGUIBoxCollider : MonoBehaviour
{
    public bool AdjustBoxCollider;

    private BoxCollider2D  boxCollider2D;
    /// <summary>
    /// This field holds the RectTransform.
    /// </summary>
    private RectTransform rectTransform;
    private void Start()
    {
        rectTransform = this.GetComponent<RectTransform>();
        boxCollider2D = this.GetComponent<BoxCollider2D>();
    }
    //Try at every frame
    void Update()
    {
        if (boxCollider2D == null)
        {
            Debug.Log("can't find collider");
            return;
        }

        if (AdjustBoxCollider)
        {
            // rect.center is measured from the pivot, which is the same frame the collider offset
            // uses.
            boxCollider2D.offset = rectTransform.rect.center;
            boxCollider2D.size = new Vector2(rectTransform.rect.width, rectTransform.rect.height);
        }
    }
}
