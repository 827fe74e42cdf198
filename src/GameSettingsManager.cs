/*
 * Keeps the player's mute choice and applies it to the global AudioListener volume: 0 when muted,
 * 1 otherwise. The lazily created shared instance loads the saved settings once when it is
 * constructed. toggleMute flips the flag, updates the volume and saves at once.
 */
using MelriRia;
using UnityEngine;

public class GameSettingsManager
{
    public static GameSettingsManager instance;
    SettingsData _settings;

    #region Autoamtic Connection

    public GameSettingsManager()
    {
        _settings = new SettingsData();
        _settings.load();
        if (_settings.mute)
            AudioListener.volume = 0f;
        else
            AudioListener.volume = 1f;
    }

    #endregion

    #region Static Getters

    public static GameSettingsManager sharedManager()
    {
        if (instance == null)
        {
            instance = new GameSettingsManager();
        }

        return instance;
    }


    #endregion

    #region Public Methods

    public void toggleMute()
    {
        _settings.mute = !_settings.mute;
        if (_settings.mute)
            AudioListener.volume = 0f;
        else
            AudioListener.volume = 1f;

        // Saving on every toggle keeps the stored flag in step with the live volume for the next
        // launch.
        _settings.save();
    }

    public bool getMuteSetting()
    {
        return _settings.mute;
    }


    #endregion

    #region Private Methods/Coroutines



    #endregion

}
