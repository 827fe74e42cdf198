/*
 * Pauses the game by setting Time.timeScale to 0 while at least one named caller holds a pause,
 * and restores it to 1 when the last caller releases it. Each caller ID counts once: repeated
 * Pause calls with the same ID are ignored, and UnPause with an ID that never paused does nothing.
 * For example, after pausing with "unirate" and "chartboost", releasing "unirate" keeps the game
 * paused until "chartboost" is released too.
 */
using System;
using System.Collections.Generic;
using MelriRia;
using UnityEngine;

public class PauseManager
{
    public const string PAUSE_CALLER_UNIRATE = "unirate";
    public const string PAUSE_CALLER_ONEXIT = "exit";
    public const string PAUSE_CALLER_CB = "chartboost";
    public const string PAUSE_CALLER_FB = "FacebookManager";

    List<string> pauseCallers = new List<string> ();
    private int _pause_count = 0;
    private Action _onPause;
    private Action _unPause;

    public event Action OnPause
    {
        add{_onPause+=value;}
        remove{_onPause-=value;}
    }

    public event Action OnUnPause
    {
        add{_unPause+=value;}
        remove{_unPause-=value;}
    }

    private bool _isPaused = false;
    public bool isPaused{
        get{return _isPaused;}
        private set{_isPaused = value;}
    }

    public PauseManager() {}
    /// <summary>
    /// The single instance is created eagerly with the class, so sharedManager never returns null.
    /// </summary>
    private static PauseManager _instance = new PauseManager();
    public static PauseManager sharedManager()
    {
        return _instance;
    }

    public void Pause(string pauserID)
    {
        lock (this)
        {
            if (!pauseCallers.Contains(pauserID))
            {
                pauseCallers.Add(pauserID);
                _pause_count++;
                if(0<_pause_count) {
                    if (!isPaused) {
                        LogManager.sharedManager.Log(pauserID+A.j.wg(77499));
                        Time.timeScale = 0f;
                        // Pause handlers run before isPaused becomes true, so they still read
                        // false; unpause handlers likewise still read true.
                        if (_onPause != null) { _onPause(); }
                        isPaused = true;
                    }
                }
            }
        }
    }

    public void UnPause(string pauserID)
    {
        lock (this)
        {
            if (pauseCallers.Contains(pauserID))
            {
                pauseCallers.Remove(pauserID);
                _pause_count--;
                if (_pause_count <= 0) {
                    if (isPaused) {
                        _pause_count = 0;
                        LogManager.sharedManager.Log(pauserID+A.j.wg(77542));
                        Time.timeScale = 1f;
                        if (_unPause != null) { _unPause(); }
                        isPaused = false;
                    }
                }
            }
        }
    }
}
