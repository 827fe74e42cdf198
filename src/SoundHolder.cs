/*
 * Holds a single AudioClip reference as a serialized field.
 */
using UnityEngine;
using MelriRia;

public class SoundHolder : MonoBehaviour
{
	public AudioClip sound;
}
