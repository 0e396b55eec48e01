using UnityEngine;

public class DeathScript : MonoBehaviour
{
    // These transforms are being used to show GUItext on the screen (scoring)
    private static Transform finalScore;
    private static Transform highScore;

    // Animator components of "Points scored" and "New high score", to animate their appearance
    private static Animator finalScoreAnim;
    private static Animator highScoreAnim;

    // Animator of the player, holding the death animation
    private static Animator deathAnim;

    // To play sound when the vehicle dies
    private static SoundFXScript soundFX;

    // GUItexture that toggles to the settings menu
    private static GUITexture settings;

    private void Awake()
    {
        // Each of the following statements is executed only once, to set the variables
        finalScore = gameObject.transform.FindChild("FinalScore").transform; 
        highScore = gameObject.transform.FindChild("HighScore").transform; 
        deathAnim = GameObject.FindGameObjectWithTag("Player").GetComponentInChildren<Animator>();
        soundFX = GameObject.Find("FX").GetComponent<SoundFXScript>();

        finalScoreAnim = finalScore.GetComponent<Animator>();
        highScoreAnim = highScore.GetComponent<Animator>();

        settings = GameObject.Find("Settings").GetComponent<GUITexture>();
    }

    //
    // Tells whether the death animation of the vehicle is running
    //
    public static bool DeathAnimationRunning()
    {
        return deathAnim.GetBool("Death");
    }

    // Function being called everytime the vehicle dies
    public static void Die()
    {
        settings.enabled = false;   // The settings button should not be visible anyways
        DoScoreAnimations();        // The score text that appears from above
        FaderScript.FadeToSpeedScreen();
    }

    //
    // Starts the death animation of the vehicle
    //
    public static void DoDeathAnimation()
    {
        deathAnim.SetBool("Death", true);
    }


    //
    // Resets the death animation state
    //
    public static void StopDeathAnimation()
    {
        deathAnim.SetBool("Death", false);
    }

    //
    // Called from Die() - Start. 
    // Ends in ResetDeathTexts(). These two functions are the only ones using the
    // two score texts.
    //
    public static void DoScoreAnimations()
    {
        // Prepare the Points scored - text
        finalScore.gameObject.SetActive(true);                          // This is turned off again in ResetDeathTexts()
        finalScore.GetComponent<GUIText>().text = "You scored " + Data.Score + " points!";
        finalScoreAnim.SetTrigger("Death");                             // Run the animation


        // Prepare the New high score - text, if your score is higher than your previous high score
        if (Data.Score > PlayerPrefs.GetFloat("HighScore"))
        {
            highScore.gameObject.SetActive(true);                       // Same story as above
            highScoreAnim.SetTrigger("Death");
            PlayerPrefs.SetFloat("HighScore", Data.Score);
        }
    }

    //
    // Called at the end of FadeToSpeedScreen(), to disable the score texts again
    //
    public static void ResetDeathTexts()
    {
        finalScore.gameObject.SetActive(false);
        highScore.gameObject.SetActive(false);
    }
}
