/*
 * Plays music, looping background audio and one-shot effects through three AudioSources on one
 * persistent object, reached through static methods on a single instance. Clips are looked up by
 * name in the musics or sounds arrays. The music and sound switches are static flags saved in
 * PlayerPrefs that many static entry points check first, and LateUpdate fades music volume while
 * fadeOutSound or fadeInSound is set.
 */
using UnityEngine;


public class SoundManager : MonoBehaviour {
	public AudioClip[] musics;

	public AudioClip[] sounds;

	public static SoundManager instance;

	[HideInInspector]

	public AudioSource musicAudio;

	[HideInInspector]

	public AudioSource bgAudio;

	[HideInInspector]

	public AudioSource soundFx;

	public const string startingMusicName 			= 		"level_starting";

	public const string loadingMusicName			=		"loading_complete";

	public const string musicName					=		"BgMusic4";

	const string SOUND_PREF_KEY						= 		"SoundPreference";

	const int SOUND_OFF								= 		0;

	const int SOUND_ON								=		1;

	const string MUSIC_PREF_KEY 					=		"MusicPreference";

	const int MUSIC_OFF								=		0;

	const int MUSIC_ON								=		1;

	static bool isSoundOff;

	static bool isMusicOff;

	[Space]

	public AudioClip commonButtonSound;

	[HideInInspector]

	public bool fadeOutSound;

	[HideInInspector]

	public bool fadeInSound;

	float bgMusicValue;

	public static float BgAudioVolume{
		get {
			return instance.bgAudio.volume;} 
		set {
		 instance.bgAudio.volume = value;}
	}

	public static float MusicVolume{
		get {
			return instance.musicAudio.volume;} 
		set {
		 instance.musicAudio.volume = value;}
	}

	public static float SoundVolume{
		get {
			return instance.soundFx.volume;} 
		set {
		 instance.soundFx.volume = value;}
	}

	void Awake()
	{
		// A second copy destroys itself and returns before adding sources, so the first instance
		// and its settings persist across scene loads.
		if (instance == null) {
			instance = this;
			DontDestroyOnLoad(gameObject);
		}
		else {
			Destroy(gameObject);
			return;
		}

		// bgAudio and musicAudio loop at 0.65 and soundFx plays at 1; the saved switches below
		// then override these.
		bgMusicValue = 0.65f;

		bgAudio = gameObject.AddComponent<AudioSource> ();
		bgAudio.loop = true;
		bgAudio.volume = bgMusicValue;

		musicAudio = gameObject.AddComponent<AudioSource> ();
		musicAudio.loop = true;
		musicAudio.volume = bgMusicValue;

		soundFx = gameObject.AddComponent<AudioSource> ();
		soundFx.volume = 1;

		// The saved settings come back on each launch.
		isMusicOff = PlayerPrefs.GetInt (MUSIC_PREF_KEY, MUSIC_ON) == MUSIC_OFF;
		isSoundOff = PlayerPrefs.GetInt (SOUND_PREF_KEY, SOUND_ON) == SOUND_OFF;
		// The music switch affects only musicAudio, while the sound switch zeroes both bgAudio and
		// soundFx.
		if (IsMusicOff())
		{
			musicAudio.volume = 0;
		}
		else
		{
			musicAudio.volume = bgMusicValue;
		}

		if (IsSoundOff())
		{
			bgAudio.volume = 0;
			soundFx.volume = 0;
		}
		else
		{
			bgAudio.volume = bgMusicValue;
			soundFx.volume = 1;
		}
	}

	void Start()
	{
		fadeInSound = false;
        fadeOutSound = false;
	}

	/// <summary>
	/// The clip overloads skip the instance and sound-off checks that the name overloads make.
	/// </summary>
	public static void PlaySfx (AudioClip clip) {
		instance.PlaySound (clip, instance.soundFx);
	}

	public static void PlaySfx (AudioClip clip, float volume) {
		instance.PlaySound (clip, instance.soundFx, volume);
	}


	public static void PlaySfx (string nameSound) {
		if (instance == null) {
			Debug.Log ("No SoundManager found");
			return;
		}

		if (IsSoundOff()) {
			return;
		}
        // soundFx volume goes back to 1 before each named effect; since SoundVolume also scales
        // every one-shot, this sets their base level.
        SoundVolume = 1;
		instance.PlaySound (nameSound, instance.sounds, instance.soundFx);
	}

	public static void PlaySfx (string nameSound, float volume) {
		if (instance == null) {
			Debug.Log ("No SoundManager found");
			return;
		}

		if (IsSoundOff()) {
			return;
		}
        SoundVolume = 1;
		instance.PlaySound (nameSound, instance.sounds, instance.soundFx, volume);
	}


	public static void StopBgAudio(string nameBgAudio) {
		if (instance == null) {
			Debug.Log ("No SoundManager Found");
			return;
		}

		// Not gated by either switch; it stops bgAudio if any clip in musics has this name.
		instance.StopMusic(nameBgAudio, instance.musics, instance.bgAudio);
	}

	public static void StopSfx(string nameSound) {
		if (instance == null) {
			Debug.Log ("No SoundManager Found");
			return;
		}

		instance.StopMusic(nameSound, instance.sounds, instance.soundFx);
	}

	public static void StopMusic(string nameMusic) {
		if (instance == null) {
			Debug.Log ("No SoundManager Found");
			return;
		}

		if (IsMusicOff()) {
			return;
		}

		instance.StopMusic (nameMusic, instance.musics, instance.musicAudio);
	}

	public static void StopMusic() {
		if (instance == null) {
			Debug.Log ("No SoundManager Found");
			return;
		}

		if (IsMusicOff()) {
			return;
		}

		// Looks up the playing clip's name in musics, so a clip not in that array is left playing.
		if (instance.musicAudio.clip != null) {
			instance.StopMusic (instance.musicAudio.clip.name, instance.musics, instance.musicAudio);
		} else {
			Debug.Log ("No Music Playing");
		}
	}

	public static void PlayMusic(string nameMusic) {
		if (instance == null) {
			Debug.Log ("No SoundManager found");
			return;
		}

		if (IsMusicOff()) {
			return;
		}

		instance.PlayMusic(nameMusic, instance.musics, instance.musicAudio);
	}

	public static void PlayBgAudio(string nameMusic) {
		if (instance == null) {
			Debug.Log ("No SoundManager found");
			return;
		}

		instance.PlayMusic(nameMusic, instance.musics, instance.bgAudio);
	}

	public static void PlayBgAudioOneShot(string nameMusic, float volume) {
		if (instance == null) {
			Debug.Log ("No SoundManager found");
			return;
		}

		if (IsSoundOff()) {
			return;
		}

		instance.PlaySound(nameMusic, instance.sounds, instance.bgAudio, volume);
	}

	public static void PlayBgAudioOneShot(string nameMusic) {
		if (instance == null) {
			Debug.Log ("No SoundManager found");
			return;
		}

		if (IsSoundOff()) {
			return;
		}

		instance.PlaySound(nameMusic, instance.sounds, instance.bgAudio);
	}

	/// <summary>
	/// Linear search by clip name; the first match plays and a miss only logs.
	/// </summary>
	private void PlaySound(string name, AudioClip[] pool, AudioSource audio) {
		foreach (AudioClip clip in pool) {
			if (clip.name == name) {
				PlaySound(clip, audio);
				return;
			}
		}
		Debug.Log ("No audio found, check the name correctly");
	}


	private void PlaySound(string name, AudioClip[] pool, AudioSource audio, float volume) {
		foreach (AudioClip clip in pool) {
			if (clip.name == name) {
				PlaySound(clip, audio, volume);
				return;
			}
		}
		Debug.Log ("No audio found, check the name correctly");
	}

	/// <summary>
	/// Every name match calls Stop, and a match stops the whole source whatever it is playing; a
	/// miss does nothing.
	/// </summary>
	private void StopMusic(string name, AudioClip[] pool, AudioSource audio) {
		foreach (AudioClip clip in pool) {
			if (clip.name == name) {
				StopMusic(clip, audio);
			}
		}
	}

	private void PlayMusic(string name, AudioClip[] pool, AudioSource audio) {
		foreach (AudioClip clip in pool) {
			if (clip.name == name) {
				PlayMusic(clip, audio);
				return;
			}
		}
		Debug.Log ("No audio found, check the name correctly");
	}

	private void StopMusic(AudioClip clip, AudioSource audioOut) {
		if (audioOut.isPlaying) {
			audioOut.Stop();
		}
	}

	private void PlayMusic(AudioClip clip, AudioSource audioOut) {
		// Play restarts the source from the beginning, even when the same clip was already
		// playing.
		audioOut.clip = clip;
		audioOut.Play(); 
	}

	private void PlaySound(AudioClip clip, AudioSource audioOut) {
		// The scale is soundFx's volume even for bgAudio, and PlayOneShot also multiplies by the
		// source's own volume: bgAudio at 0.65 with SoundVolume 1 plays at 0.65.
		audioOut.PlayOneShot(clip, SoundVolume);
	}

	private void PlaySound(AudioClip clip, AudioSource audioOut, float volume) {
		audioOut.PlayOneShot(clip, SoundVolume * volume);
	}

	public void ButtonSound() {

		if (IsSoundOff()) {
			return;
		}
		
		// Plays on bgAudio, so button clicks follow its volume and mute state.
		PlaySound (commonButtonSound, instance.bgAudio);
		
	}

	void LateUpdate()
    {
		// Fades use unscaled time so they keep their pace whatever Time.timeScale is; if both
		// flags are set, fade-out runs and clears fadeInSound.
		if(fadeOutSound && !IsMusicOff()){
			fadeInSound = false;
			MusicVolume = Mathf.Lerp(MusicVolume,0.01f,0.5f * Time.unscaledDeltaTime);
			// The lerp aims at 0.01, so the 0.05 threshold is reached and the volume then snaps to
			// 0.
			if(MusicVolume<0.05f){
				fadeOutSound = false;
				MusicVolume = 0;
			}
		}
		if(!IsMusicOff() && fadeInSound){
			fadeOutSound = false;
			// Fade-in aims at 1, above the 0.65 set in Awake; at 60 fps each frame closes about
			// 0.4% of the gap until it passes 0.95.
			MusicVolume = Mathf.Lerp(MusicVolume,1f,0.25f * Time.unscaledDeltaTime);
			if(MusicVolume>0.95f){
				fadeInSound = false;
				MusicVolume = 1;
			}
		}
	}

	public static bool IsSoundOff()  {
		return isSoundOff;
	}

	public static bool IsMusicOff()  {
		return isMusicOff;
	}

	/// <summary>
	/// Music is paused or resumed rather than re-volumed, so the track keeps its place and its
	/// volume stays as it was.
	/// </summary>
	public void ToggleMusic()  {
		if(IsMusicOff()) {
			isMusicOff = false;
			PlayerPrefs.SetInt (MUSIC_PREF_KEY, MUSIC_ON);
			musicAudio.UnPause();
		} else {
			isMusicOff = true;
			PlayerPrefs.SetInt (MUSIC_PREF_KEY, MUSIC_OFF);
			musicAudio.Pause();
		}
	}

	/// <summary>
	/// Sound is switched by mute on both sources plus soundFx volume; bgAudio's volume is not
	/// changed.
	/// </summary>
	public void ToggleSound()  {
		if(IsSoundOff()) {
			isSoundOff = false;
			PlayerPrefs.SetInt (SOUND_PREF_KEY, SOUND_ON);
            SoundVolume = 1;
			SetMuteSound(false);
		} else {
			isSoundOff = true;
			PlayerPrefs.SetInt (SOUND_PREF_KEY, SOUND_OFF);
            SoundVolume = 0;
			SetMuteSound(true);
		}
	}

	void SetMuteSound(bool muteStatus)
	{
		bgAudio.mute = muteStatus;
		soundFx.mute = muteStatus;
	}
}
