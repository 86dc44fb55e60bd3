// Stand-in for the video player plugin: there is no screen, so a movie is a blank clip that ends at
// once and its end callback runs on the next frame.
using System;
using System.Collections;
using UnityEngine;

public class moviePlayer : MonoBehaviour
{
    public void PlayMovie(string file, Action onEnd)
    {
        StartCoroutine(EndNextFrame(onEnd));
    }

    IEnumerator EndNextFrame(Action onEnd)
    {
        yield return null;
        onEnd();
    }
}
