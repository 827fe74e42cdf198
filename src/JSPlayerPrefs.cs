/*
 * Declares a MonoBehaviour with no members, so attaching it adds no behaviour.
 */
using MelriRia;
using UnityEngine;
using UnityEngine.EventSystems;

public class JSPlayerPrefs : MonoBehaviour
{

}
