using UnityEngine;

public class PandaSlotsLobbyPersistentData : MonoBehaviour
{
    public string featuredMachine = "aladdin";
    public string defaultFeaturedMachine = "aladdin";

    public float _lastScrollAreaPosition = 0.0f;
    public int m_currentPage;

    // Use this for initialization
    void Start()
    {
        // Start resets the scroll position to zero, overriding any value set before Start runs.
        _lastScrollAreaPosition = 0.0f;
    }

    // Update is called once per frame
    void Update()
    {

    }
}
