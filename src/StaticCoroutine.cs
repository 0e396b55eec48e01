using System.Collections;
using UnityEngine;

// Runs coroutines for static code, on a GameObject of its own
public class StaticCoroutine : MonoBehaviour
{
    private static StaticCoroutine instance;

    public static void DoCoroutine(IEnumerator coroutine)
    {
        if (instance == null)
        {
            instance = new GameObject("StaticCoroutine").AddComponent<StaticCoroutine>();
        }
        instance.StartCoroutine(coroutine);
    }
}
