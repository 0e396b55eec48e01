using UnityEngine;

// This script is only attached to "Loading Cam"
public class LoadingScript : MonoBehaviour
{
    private static GameObject loadingCam;
    private static GUIText percentText;

    private void Awake()
    {
        loadingCam = gameObject;
        percentText = GameObject.Find("Percent").GetComponent<GUIText>();
        loadingCam.SetActive(false);
    }

    /// <summary>
    /// Called by FaderScript
    /// </summary>
    public static void ShowLoadingUI(bool show)
    {
        loadingCam.SetActive(show);
    }

    /// <summary>
    /// Called when building level. Sets "NN%" information accordingly
    /// </summary>
    public static void SetProgress(int percent)
    {
        percentText.text = percent + "%";
    }
}
