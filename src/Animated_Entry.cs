using System.Collections;
using UnityEngine;

/// <summary>
/// A garage screen that plays an entry and an exit animation. It sits on an always active holder
/// and shows or hides its screen object, so a delayed entry can wait while the screen is hidden.
/// A later call wins over one still pending.
/// </summary>
public class Animated_Entry : MonoBehaviour
{
    public GameObject screen;
    public float maxPossibleAnimationTime = 0.5f;

    Coroutine pending;

    public void EnableObject(float delay)
    {
        StopPending();
        if (delay <= 0)
        {
            Show();
        }
        else
        {
            pending = StartCoroutine(ShowAfter(delay));
        }
    }

    public void DisableObject()
    {
        StopPending();
        if (screen.activeSelf)
        {
            Animator anim = screen.GetComponent<Animator>();
            if (anim != null)
            {
                anim.Play("Exit");
            }
            pending = StartCoroutine(HideAfter(maxPossibleAnimationTime));
        }
    }

    public void SetActive(bool flag)
    {
        StopPending();
        screen.SetActive(flag);
    }

    void StopPending()
    {
        if (pending != null)
        {
            StopCoroutine(pending);
            pending = null;
        }
    }

    void Show()
    {
        screen.SetActive(true);
        Animator anim = screen.GetComponent<Animator>();
        if (anim != null)
        {
            anim.Play("Entry");
        }
    }

    IEnumerator ShowAfter(float delay)
    {
        yield return new WaitForSeconds(delay);
        pending = null;
        Show();
    }

    IEnumerator HideAfter(float delay)
    {
        yield return new WaitForSeconds(delay);
        pending = null;
        screen.SetActive(false);
    }
}
