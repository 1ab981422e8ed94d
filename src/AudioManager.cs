/*
 * Plays the game's sounds from one place, and other scripts reach it through the main camera. Each
 * frame it writes the optional slider's value into the mixer's exposed "volume" parameter.
 * PlaySound matches a name string to one of the clip fields and plays it as a one-shot on the
 * shared AudioSource, so overlapping sounds do not cut each other off.
 */
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.UI;

public class AudioManager : MonoBehaviour
{
    public Slider slider;
    public AudioSource audioSource;
    public AudioMixer mixer;
    public AudioClip arrow_shot, attak, button, coin, enemy_kill, explosion, fire, hurt, jump, smb3_final_boss, toiletpaper_throw, treasurechest_open, you_died;

    private void Update()
    {
        if (slider != null)
        {
            // The value is passed as-is, so the slider's range must already be in the exposed
            // parameter's units.
            mixer.SetFloat("volume", slider.value);
        }
    }

    /// <summary>
    /// Names match case-sensitively; an unknown name plays nothing, and a null name throws on
    /// Equals.
    /// </summary>
    public void PlaySound(string sound)
    {
        if (sound.Equals("arrow_shot"))
        {
            audioSource.PlayOneShot(arrow_shot);
            return;
        }

        if (sound.Equals("attak"))
        {
            audioSource.PlayOneShot(attak);
            return;
        }

        if (sound.Equals("button"))
        {
            audioSource.PlayOneShot(button);
            return;
        }

        if (sound.Equals("coin"))
        {
            audioSource.PlayOneShot(coin);
            return;
        }

        if (sound.Equals("enemy_kill"))
        {
            audioSource.PlayOneShot(enemy_kill);
            return;
        }

        if (sound.Equals("explosion"))
        {
            audioSource.PlayOneShot(explosion);
            return;
        }

        if (sound.Equals("fire"))
        {
            audioSource.PlayOneShot(fire);
            return;
        }

        if (sound.Equals("hurt"))
        {
            audioSource.PlayOneShot(hurt);
            return;
        }

        if (sound.Equals("jump"))
        {
            audioSource.PlayOneShot(jump);
            return;
        }

        if (sound.Equals("smb3_final_boss"))
        {
            audioSource.PlayOneShot(smb3_final_boss);
            return;
        }

        if (sound.Equals("toiletpaper_throw"))
        {
            audioSource.PlayOneShot(toiletpaper_throw);
            return;
        }

        if (sound.Equals("treasurechest_open"))
        {
            audioSource.PlayOneShot(treasurechest_open);
            return;
        }

        if (sound.Equals("you_died"))
        {
            audioSource.PlayOneShot(you_died);
            return;
        }
    }

    public void StopAllSounds()
    {
        audioSource.Stop();
    }
}
