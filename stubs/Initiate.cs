// Stands in for the Initiate scene-fade helper.
using System;
using UnityEngine;
using UnityEngine.SceneManagement;

public static class Initiate
{
    static Action step;

    static Initiate() => Host.Resetting += () => { Host.Frame -= step; step = null; };

    // loads the scene once the fade has run on engine time (unscaled, so a paused game still leaves);
    // a fade asked for while one runs is ignored
    public static void Fade(string scene, Color color, float seconds)
    {
        if (step != null) return;
        float end = Time.unscaledTime + seconds;
        step = () =>
        {
            if (Time.unscaledTime < end) return;
            Host.Frame -= step;
            step = null;
            SceneManager.LoadScene(scene);
        };
        Host.Frame += step;
    }
}
