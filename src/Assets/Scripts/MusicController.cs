/*
 * Drives one AudioSource that plays background music and switches clips when other code calls the
 * public methods. Each frame, Update steps the volume by fadeSpeed per second while the main theme
 * is loaded or a boss track is ending, and clamps it to 0–1. The sign of fadeSpeed sets the
 * direction: FadeOut and BossDefeated make it negative, and FadeIn makes it positive. After the
 * non-looping egg clip finishes, Update clears the clip and calls the player's LevelComplete.
 */
using UnityEngine;

public class MusicController : MonoBehaviour
{
    [SerializeField] AudioClip mainTheme;
    [SerializeField] AudioClip bossFight;
    [SerializeField] AudioClip eggGet;
    [SerializeField] AudioClip gameOver;
    AudioSource musicPlayer;
    [SerializeField] private float fadeSpeed = 0.25f;
    private bool endBossMusic;
    private TestMovement playerController;
    // Start is called before the first frame update
    void Start()
    {
        musicPlayer = GetComponent<AudioSource>();
        playerController = FindObjectOfType<TestMovement>();
    }

    // Update is called once per frame
    void Update()
    {
        if (musicPlayer.clip == mainTheme || endBossMusic)
        {
            // The guard stops stepping once the target end is reached; at 0.25 per second, a full
            // fade from 1 to 0 takes 4 seconds.
            if ((fadeSpeed > 0 && musicPlayer.volume < 1) || (fadeSpeed < 0 && musicPlayer.volume > 0))
            {
                musicPlayer.volume += Time.deltaTime * fadeSpeed;
                if (musicPlayer.volume < 0)
                {
                    musicPlayer.volume = 0;
                    // Reaching silence ends the boss fade, so FadeIn can raise the volume again.
                    endBossMusic = false;
                }
                if (musicPlayer.volume > 1)
                {
                    musicPlayer.volume = 1;
                }
            }
        }
        if (musicPlayer.clip == eggGet && !musicPlayer.isPlaying)
        {
            // Clearing the clip keeps LevelComplete from being called again on later frames.
            musicPlayer.clip = null;
            playerController.LevelComplete();
        }
    }
    public void FadeOut()
    {
        fadeSpeed = Mathf.Abs(fadeSpeed) * -1;
    }
    public void FadeIn()
    {
        if (!endBossMusic)
        {
            fadeSpeed = Mathf.Abs(fadeSpeed);
        }
    }
    public void BossMusic()
    {
        musicPlayer.volume = 1;
        musicPlayer.clip = bossFight;
        musicPlayer.Play();
    }
    public void BossDefeated()
    {
        fadeSpeed = Mathf.Abs(fadeSpeed) * -1;
        endBossMusic = true;
    }
    public void EggMusic()
    {
        musicPlayer.volume = 1;
        musicPlayer.clip = eggGet;
        musicPlayer.Play();
        musicPlayer.loop = false;
        endBossMusic = false;
    }
    public void DeathMusic()
    {
        fadeSpeed = 0f;
        musicPlayer.volume = 1;
        musicPlayer.clip = gameOver;
        musicPlayer.Play();
    }
}
