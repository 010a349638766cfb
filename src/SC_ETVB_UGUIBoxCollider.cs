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
    /// This field hides the inherited gameObject property and holds the RectTransform.
    /// </summary>
    private RectTransform gameObject;
    private void Start()
    {
        gameObject = this.GetComponent<RectTransform>();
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
            boxCollider2D.offset = gameObject.rect.center;
            boxCollider2D.size = new Vector2(gameObject.rect.width, gameObject.rect.height);
        }
    }
}
