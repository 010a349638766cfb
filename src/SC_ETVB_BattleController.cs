/*
 * Fires bullets on a repeating timer for each child of this object whose name contains "player",
 * with the level read from that child's name. The level and the saved speed-double flag set the
 * interval between shots. StartShoot reads the interval once and schedules OnShoot, so SpeedDouble
 * must cancel the old schedule before starting a new one. Otherwise two repeats would run at once.
 * OnShoot spawns one bullet prefab per player child on every tick.
 */
using UnityEngine;

public class SC_ETVB_BattleController : strange.extensions.mediation.impl.View
{ 
    float spacing = 0.2f;
    private bool isShoot;
    [Inject]
    public AudioManager audioManager { get; set; }
    private void Start()
    {
        if (this.gameObject.transform.childCount > 0)
        {
            for(int i=0;i< this.gameObject.transform.childCount; i++)
            {
                if (this.gameObject.transform.GetChild(i).name.Contains("player"))
                {
                    // StartShoot is called once, for the first matching child: one repeat of OnShoot
                    // fires for every player child.
                    StartShoot();
                    break;
                }
            }
        }
       
    }


    private void StartShoot()
    {
        if (this.gameObject.transform.childCount > 0)
        {
            for (int i = 0; i < this.gameObject.transform.childCount; i++)
            {
                if (this.gameObject.transform.GetChild(i).name.Contains("player"))
                {
                    string[] split = this.gameObject.transform.GetChild(i).name.Split('(');
                    // The level is the text between "player" and the first '('. For example,
                    // "player12(Clone)" splits to "player12", which gives "12".
                    string levelText = split[0].Substring("player".Length, split[0].Length - "player".Length);
                    if (SC_EVTB_Global.speedDouble == 1)
                    {
                        // Doubled speed halves the interval. At level 12 this is (1 - 0.204) * 0.5
                        // = 0.398 s, compared with 0.796 s at normal speed.
                        spacing = (1 - 0.017f * int.Parse(levelText)) * 0.5f;
                    }
                    else
                    {
                        spacing = (1 - 0.017f * int.Parse(levelText));
                    }
                }
            }
        }

        // When there are several player children, spacing holds the value computed for the last
        // one. The first shot comes after 0.1 s.
        InvokeRepeating("OnShoot", 0.1f, spacing);
    }

    private void StopShoot()
    {
        CancelInvoke("OnShoot");
    }

    private void OnShoot()
    {
        for (int i = 0; i < this.gameObject.transform.childCount; i++)
        {
            if (this.gameObject.transform.GetChild(i).name.Contains("player"))
            {
                if (SC_EVTB_Global.audioSwitch == 1)
                {
                    audioManager.Play("Shoot");
                }
                string[] split = this.gameObject.transform.GetChild(i).name.Split('(');
                string levelText = split[0].Substring("player".Length, split[0].Length - "player".Length);
                // The prefab path is built from the same level text, so a level-12 turret loads
                // "Perfabs/Battle12".
                GameObject battle = Instantiate(Resources.Load("Perfabs/Battle" + levelText)) as GameObject;
                // The false argument keeps the prefab's local layout, so the bullet starts at the
                // turret's origin and is then raised 10 units.
                battle.transform.SetParent(this.gameObject.transform.GetChild(i), false);
                battle.transform.localPosition += new Vector3(0, 10, 0);
            }
        }
    }

    public void SpeedDouble()
    {
        StopShoot();
        StartShoot();
    }
}
