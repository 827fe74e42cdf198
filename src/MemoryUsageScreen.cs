/*
 * Shows on a screen how many objects of each of seven Unity types FindObjectsOfType returns. The
 * counts are taken on Start and again each time the sample button is pressed. Awake caches one
 * text component for each entry of statsTextsObj. sample writes the count for type i into text i,
 * so the list needs at least seven entries in the same order as typeTracked.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(MelriRia.Screen))]
public class MemoryUsageScreen : MonoBehaviour
{
	public tk2dUIItem exitButton;
	public tk2dUIItem sampleAgainButton;
	private MelriRia.Screen screen;

	public List<GameObject> statsTextsObj;
	private List<ITextComponent> statsTexts = new List<ITextComponent>() { };

	private List<Type> typeTracked = new List<Type>() {
		typeof (UnityEngine.Object), typeof (UnityEngine.Texture),
		typeof (UnityEngine.AudioClip), typeof (UnityEngine.Mesh),
		typeof (UnityEngine.Material), typeof (UnityEngine.GameObject), 
		typeof (UnityEngine.Component)
	};

	private void Awake()
	{
		screen = GetComponent<MelriRia.Screen>();
		exitButton.OnClick += () => { screen.Close(); };
		sampleAgainButton.OnClick += () => { sample(); };
		foreach (GameObject statsTextObj in statsTextsObj)
		{
			statsTexts.Add((ITextComponent)statsTextObj.GetComponent(typeof(ITextComponent)));
		}
	}

	private void Start()
	{
		sample();
	}

	private void sample()
	{
		for (int i = 0; i < typeTracked.Count; i++)
		{
			statsTexts[i].text = typeTracked[i].Name + ": " + UnityEngine.Object.FindObjectsOfType(typeTracked[i]).Length;
		}
	}

	public static void instantiateMemoryUsageScreen()
	{
		var prefab = ResourceManager.sharedManager.LoadPrefab("Prefabs/MemoryUsageScreen");
		UnityEngine.Object.Instantiate(prefab);
	}
}
