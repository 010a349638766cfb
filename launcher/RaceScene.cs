/*
 * The race scene (race-track timing screens). Placeholder: only the common objects for now.
 */
using UnityEngine;

public static class RaceScene
{
    public static void Build()
    {
        GameObject root = SceneKit.Root("Race", typeof(SC_ContextView));
        Scenes.Common(root.transform);
        SceneKit.Start(root);
    }
}
