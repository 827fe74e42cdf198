/*
 * Shows a bucket's preset items one by one: Start hides them all, and each addItemToBucket call
 * reveals the next one with a pop-up tween and replays the particles.
 */
using System.Collections.Generic;
using UnityEngine;

public class ItemSelectionBucket : MonoBehaviour {
    private int currentItemCount = 0;
    public List<GameObject> bucketItems;
    public ParticleSystem particleSystem;
    float ITEM_SCALE_TWEEN_DURATION = 0.5f;

    // Use this for initialization
    void Start () {
        foreach (GameObject item in this.bucketItems) {
            item.SetActive(false);    
        }
    }

    public void addItemToBucket() {
        // From the second item on, the running effect is stopped so that Play restarts it; calls
        // beyond bucketItems.Count throw.
        if (currentItemCount != 0) {
            this.particleSystem.Stop();
        }   
        
        this.bucketItems[this.currentItemCount].SetActive(true);
        var tween = new GoTweenChain();
        tween.append(this.bucketItems[this.currentItemCount].transform.scaleTo(ITEM_SCALE_TWEEN_DURATION, 1.15f));
        tween.append(this.bucketItems[this.currentItemCount].transform.scaleTo(ITEM_SCALE_TWEEN_DURATION, 1f));
        tween.play();
        this.particleSystem.Play();
        this.currentItemCount = this.currentItemCount + 1;
        
        return;
    }
}
