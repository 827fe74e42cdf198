/*
 * Text that can be set, exposing its Unity game object and transform.
 */
using UnityEngine;

public interface ILocalisedText
{
    void SetText(string text);
    GameObject gameObject { get; }
    Transform transform { get; }
}
