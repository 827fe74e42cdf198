/*
 * Scrolls a shine texture by setting the material's _ScrollX from elapsed time on every frame.
 */
using UnityEngine;

[RequireComponent(typeof(SpriteRenderer))]
public class ShineAnimationController : MonoBehaviour
{
    const string SCROLL_X = "_ScrollX";
    public float speedMult = 1;
    public float animationTime = 6;
    private Renderer renderer;


    void Awake()
    {
        renderer = GetComponent<Renderer>();

    }

    void Update()
    {
        // (Time.time * speedMult) % 4 lies in [0, 4), so the value sweeps from 1 down toward -3
        // and jumps back, repeating every 4 / speedMult seconds.
        renderer.material.SetFloat(SCROLL_X, -((Time.time * speedMult) % 4 - 1));
    }
}
