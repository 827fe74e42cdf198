/*
 * Shows the figure sprite and flashes three lightning sprites in turn, each visible for 0.1
 * seconds with the given pause between flashes. Start hides all three, and StrikeWithLightnings
 * launches the sequence as a coroutine by its method name.
 */
using UnityEngine;
using System.Collections;

public class Zeus : MonoBehaviour {

    public tk2dSprite lightning1;
    public tk2dSprite lightning2;
    public tk2dSprite lightning3;
    public tk2dSprite zeusSprite;

    void Start () {
		this.lightning1.GetComponent<Renderer>().enabled = false;
		this.lightning2.GetComponent<Renderer>().enabled = false;
		this.lightning3.GetComponent<Renderer>().enabled = false;
		this.zeusSprite.GetComponent<Renderer>().enabled = true;
    }

	public void StrikeWithLightnings(float withPeriodBetween) {
		// The coroutine is started by its string name, so it must stay named strikeWithLightnings.
		// Calling this again while a sequence runs overlaps two sequences.
		StartCoroutine("strikeWithLightnings", withPeriodBetween);
	}

    /// <summary>
    /// With a period of 0.5, the flashes start at 0, 0.6 and 1.2 seconds, and the last one ends at
    /// 1.3.
    /// </summary>
    IEnumerator strikeWithLightnings(float withPeriodBetween)
    {
        lightning1.GetComponent<Renderer>().enabled = true;
        yield return new WaitForSeconds(0.1f);
        lightning1.GetComponent<Renderer>().enabled = false;
        yield return new WaitForSeconds(withPeriodBetween);
        lightning2.GetComponent<Renderer>().enabled = true;
        yield return new WaitForSeconds(0.1f);
        lightning2.GetComponent<Renderer>().enabled = false;
        yield return new WaitForSeconds(withPeriodBetween);
        lightning3.GetComponent<Renderer>().enabled = true;
        yield return new WaitForSeconds(0.1f);
        lightning3.GetComponent<Renderer>().enabled = false;
    }
}
