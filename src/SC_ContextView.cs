/*
 * Creates the SC_Context in Awake, starting StrangeIoC setup for this scene's context view.
 */
using strange.extensions.context.impl;
using UnityEngine;
using UnityEngine.SceneManagement;


public class SC_ContextView : ContextView
{
    private void Awake()
	{
		Debug.Log("start framework");

        context = new SC_Context(this);
	}
}
