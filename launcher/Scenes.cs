/*
 * The scenes the launcher can load: each builds its objects under an inactive root holding
 * SC_ContextView, then activates it (SceneKit.Start), as Unity loads a scene and wakes it.
 */
using System;
using UnityEngine;

public static class Scenes
{
    public static void Build(string name)
    {
        switch (name)
        {
            case "fort":
                FortScene.Build();
                break;
            case "race":
                RaceScene.Build();
                break;
            case "shop":
                ShopScene.Build();
                break;
            default:
                throw new ArgumentException("unknown scene " + name + " (fort, race or shop)");
        }
    }

    // The objects every scene has: Aries_Tools, SC_TimeUtil and Aries_ChangeScene (the caller sets
    // its currentScene to the first panel).
    public static Aries_ChangeScene Common(Transform root)
    {
        SceneKit.Node("Aries_Tools", root, 0, typeof(Aries_Tools));
        SceneKit.Node("SC_TimeUtil", root, 0, typeof(SC_TimeUtil));
        return SceneKit.Node("Aries_ChangeScene", root, 0, typeof(Aries_ChangeScene)).GetComponent<Aries_ChangeScene>();
    }
}
