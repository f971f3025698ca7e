/*
 * Each Update adds the frame time, and once a tenth of a second has built up it resets the timer,
 * advances one sprite and sets it on the projector's material. A missing or empty array does
 * nothing.
 */
using UnityEngine;

/// <summary>
/// Plays an animated decal: while enabled, cycles the projector's "_ShadowTex" through sprites.
/// </summary>
[RequireComponent(typeof(Projector))]
public class Animate_Projector : MonoBehaviour
{
    public Texture[] sprites;
    const float framesPerSecond = 10f;

    Projector theProjector;
    float timer;
    int frame;

    void Awake()
    {
        theProjector = GetComponent<Projector>();
    }

    void Update()
    {
        if (sprites == null || sprites.Length == 0)
        {
            return;
        }
        timer += Time.deltaTime;
        if (timer >= 1f / framesPerSecond)
        {
            timer = 0;
            // With four sprites, frame runs 1, 2, 3, 0 and then repeats.
            frame = (frame + 1) % sprites.Length;
            theProjector.material.SetTexture("_ShadowTex", sprites[frame]);
        }
    }
}
