/*
 * Times one interval with a Stopwatch and shows the elapsed milliseconds between prefix and suffix
 * in a tk2d text mesh.
 */
using UnityEngine;
using System.Diagnostics;

public class TimerLabel : MonoBehaviour
{
    public string prefix;
    public string suffix;
    public tk2dTextMesh textMesh;

    private Stopwatch stopwatch;

    // Use this for initialization
    void Start()
    {
        stopwatch = new Stopwatch();
    }

    // Update is called once per frame
    void Update()
    {

    }

    public void begin()
    {
        // Clears earlier runs so that each begin counts from zero.
        stopwatch.Reset();

        textMesh.text = prefix;
        stopwatch.Start();
    }

    public void stop()
    {
        stopwatch.Stop();
        textMesh.text = prefix + stopwatch.ElapsedMilliseconds + suffix;
    }
}
