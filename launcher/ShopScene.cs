/*
 * The shop scene (race-track shop screens). Placeholder: only the common objects for now.
 */
using UnityEngine;

public static class ShopScene
{
    public static void Build()
    {
        GameObject root = SceneKit.Root("Shop", typeof(SC_ContextView));
        Scenes.Common(root.transform);
        SceneKit.Start(root);
    }
}
