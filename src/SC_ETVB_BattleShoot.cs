/*
 * Launches a freshly spawned bullet once, with an impulse that grows with its level. It then moves
 * the bullet from under its turret to the turret's parent, so it travels on its own. It is
 * destroyed when its vertical velocity stops or it enters a trigger tagged DestroyBattle.
 */
using UnityEngine;

public class SC_ETVB_BattleShoot : MonoBehaviour
{
    private int speed = 3000;
    private void Start()
    {
        string[] split = this.transform.name.Split('(');
        string levelText = split[0].Substring("battle".Length, split[0].Length - "battle".Length);
        // The force is 1300 plus ln(level) × 434.46. Level 1 gives 1300 and level 10 gives about
        // 2300.
        float log = Mathf.Log(float.Parse(levelText)) * 434.46f;
        speed = 1300 + (int)log;
        this.gameObject.GetComponent<Rigidbody2D>().AddForce(transform.up * speed, ForceMode2D.Impulse);
        // The force is applied first, then the bullet is reparented to its grandparent, which is
        // the object that fired it.
        this.gameObject.transform.SetParent(this.gameObject.transform.parent.parent);
    }
    private void FixedUpdate()
    {
        // Only an exact zero or the smallest positive or negative float matches, so a slow bullet
        // with any other velocity keeps flying.
        if (this.gameObject.GetComponent<Rigidbody2D>().velocity.y == 0 || this.gameObject.GetComponent<Rigidbody2D>().velocity.y == float.Epsilon || this.gameObject.GetComponent<Rigidbody2D>().velocity.y == -float.Epsilon)
        {
            Debug.Log("你太慢了 去死吧");
            Destroy(this.gameObject);
        }
    }
    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.gameObject.CompareTag("DestroyBattle"))
        {
            Destroy(this.gameObject);
        }
    }
}
