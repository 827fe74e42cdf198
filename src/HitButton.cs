using System;
using UnityEngine;

/// <summary>
/// HitButton script
/// This script adds Click event for a tk2d button
/// </summary>
public class HitButton : MonoBehaviour 
{
    public EventHandler OnClick;
	
	void Start ()
	{
	    tk2dUIItem button = GetComponent<tk2dUIItem>();
        button.OnDown += OnButtonDown;
            
	}
	
	void Update ()
	{
	    
	}

    /// <summary>
    /// Subscribed to OnDown, so this fires on press, not release.
    /// </summary>
    void OnButtonDown()
    {
        if(OnClick != null)
            OnClick(this, EventArgs.Empty);
    }
}
