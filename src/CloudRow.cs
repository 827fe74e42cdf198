/*
 * Gathers the Cloud components under this object into one row. Pressing any cloud locks the whole
 * row, stores the pressed cloud as the selection and reports the row through onCloudSelect; Enable
 * opens the row to presses again.
 */
using UnityEngine;

public class CloudRow : MonoBehaviour
{

    private Cloud[] clouds;

    public System.Action<CloudRow> onCloudSelect;

    private Cloud selectedCloud;

    public CloudRow()
    {
    }

    // Use this for initialization
    void Awake()
    {
        clouds = GetComponentsInChildren<Cloud>();
        foreach (Cloud cloud in clouds)
        {
            // Clouds are found and subscribed only once, so children added after Awake are neither
            // listed nor wired.
            cloud.onCloudPress += OnCloudPressed;
        }
    }

    void OnCloudPressed(Cloud pressedCloud)
    {
        foreach (Cloud cloud in clouds)
        {
            if (cloud != pressedCloud)
            {
                cloud.Disable();
            }
        }

        // The pressed cloud is disabled too, so the row takes no further presses until Enable
        // runs.
        pressedCloud.Disable();
        selectedCloud = pressedCloud;

        onCloudSelect(this);
    }

    public void Display(int win)
    {
        // Needs a prior press, since selectedCloud stays unset until OnCloudPressed runs.
        selectedCloud.Display(win);
    }

    public void Enable()
    {
        foreach (Cloud cloud in clouds)
        {
            cloud.Enable();
        }
    }

    public void Disable()
    {
        foreach (Cloud cloud in clouds)
        {
            cloud.Disable();
        }
    }

    public Cloud GetSelectedCloud()
    {
        return selectedCloud;
    }

    public Cloud[] getAllClouds()
    {
        // Returns the row's own array, so changes made by a caller affect the row.
        return clouds;
    }

    public void ShowSelected(bool isEnabled)
    {
        foreach (var cloud in clouds)
            cloud.ShowSelected(isEnabled);
    }

    // Update is called once per frame
    void Update()
    {

    }
}
