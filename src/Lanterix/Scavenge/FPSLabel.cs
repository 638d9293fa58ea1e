/*
 * Shows a smoothed frame time and frame rate on a text label, and rewrites the text only when the
 * rounded-up rate changes.
 */
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace RG.Lanterix.Scavenge
{
  public class FPSLabel : MonoBehaviour
  {
    public TextMeshProUGUI label;
    private int _fps;
    private float deltaTime;

    private void Awake()
    {
      Destroy(gameObject);
    }

    void Start()
    {
      label.text = _fps.ToString();
    }
    void Update()
    {
      // Moves the estimate 10% toward each new frame time, so going from 0.016 s to a 0.033 s
      // frame gives 0.0177 s.
      deltaTime += (Time.deltaTime - deltaTime) * 0.1f;
      float msec = deltaTime * 1000.0f;
      float fps = 1.0f / deltaTime;
      int cFPS = Mathf.CeilToInt(fps);
      if (cFPS != _fps)
      {
        _fps = cFPS;
        label.text = string.Format("{0:0.0} ms    {1:0.} fps", msec, cFPS);
      }
    }
  }
}
