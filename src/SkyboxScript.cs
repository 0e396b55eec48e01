using UnityEngine;

// This script is attached to "ScreenAndGUI" and changes the skybox
public class SkyboxScript : MonoBehaviour
{
    // The skyboxes to take turns with
    public Material[] Skyboxes;

    private int current = 0;

    //
    // Called from FaderScript after every ride: puts the next skybox on
    //
    public void SetNewSkyBox()
    {
        current = (current + 1) % Skyboxes.Length;
        RenderSettings.skybox = Skyboxes[current];
    }
}
