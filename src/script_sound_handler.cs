using UnityEngine;

// i'll slowly write up all the audio here, i guess
[System.Serializable]
public class script_sound_handler : MonoBehaviour // script name is usually gameObject name + "_handler"
{
	// dependencies?
	public script_skater_handler gScript; // name of required handler script

	// different types of audiosources
	public AudioSource as_sfx;
	public AudioSource as_roll;
	public AudioSource as_grind;
	public AudioSource as_bgm;
	public AudioSource as_misc;

	// different types of audioclips
	public AudioClip sfx_roll;
	public AudioClip sfx_push;
	public AudioClip sfx_ollie;
	public AudioClip sfx_land;
	public AudioClip sfx_bail;
	public AudioClip sfx_brake;
	public AudioClip sfx_railHit;
	public AudioClip sfx_railGrind;
	public AudioClip sfx_railSlide;
	public AudioClip sfx_gameend;
	public AudioClip sfx_beep;

    public virtual void Awake()
    {
    }
    
    // Update is called once per frame
	public virtual void Update()
	{
		// Every branch sets both volumes each frame, so none carries over between states.
		if(gScript.inAir == false)
		{
			if(gScript.isGrind == true)
			{
				as_grind.volume = 1; // volume of grinding have a constant volume
				as_roll.volume = 0; // volume = volume of skater's speed, or just set 0 while grinding
			}
			else if(gScript.isGrind == false)
			{
				if(gScript.myStat != "bail")
				{
					// Unity clamps volume to 0..1, so speed 1 plays at 0.5 and speed 2 or more
					// plays at full volume.
					as_roll.volume = gScript.mySpeed/2; // volume = volume of skater's speed
				}
				else
				{
					as_roll.volume = 0;
				}
				as_grind.volume = 0; // volume of grinding have a constant volume
			}
		}
		// checks if skater is in the air
		else if(gScript.inAir == true)
		{
			as_roll.volume = 0; // volume = volume of skater's speed, or just set 0 while grinding
			as_grind.volume = 0; // volume of grinding have a constant volume
		}
	}

	public virtual void play_audio(string whichSound)
	{
		// Names not listed here play nothing.
		switch(whichSound) // whichSound is a bucket that audio clip names are thrown into.
		{
			// All skating effects share as_sfx, so starting one cuts off any effect still playing.
			case "push":
				as_sfx.clip=sfx_push;
				as_sfx.Play();
				break;
			case "brake":
				as_sfx.clip=sfx_brake;
				as_sfx.Play();
				break;
			case "ollie":
				as_sfx.clip=sfx_ollie;
				as_sfx.Play();
				break;
			case "land":
				as_sfx.clip=sfx_land;
				as_sfx.Play();
				break;
			case "bail":
				as_sfx.clip=sfx_bail;
				as_sfx.Play();
				break;
			case "rHit":
				as_sfx.clip=sfx_railHit;
				as_sfx.Play();
				break;
			// beep and end use as_misc so they never cut off a skating effect.
			case "beep":
				as_misc.clip=sfx_beep;
				as_misc.Play();
				break;
			case "end":
				as_misc.clip=sfx_gameend;
				as_misc.Play();
				break;
		}
	}
}
