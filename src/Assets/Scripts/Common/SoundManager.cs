/*
 * Plays background music and sound effects, loading each clip from Resources by its CM_SOUND index
 * the first time it is asked for and caching it. Initialize must run before any playback, because
 * it creates the clip cache that every play call reads. Effects rotate through five AudioSource
 * channels so several can overlap, and a separate loop channel holds a repeating effect. Music
 * alternates between two sources: audio_music_main names the one being heard, FadeBgm starts the
 * next track on the other, and LateUpdate cross-fades between them and then promotes the new one
 * to main.
 */
using UnityEngine;
using System;

public class SoundManager : MonoBehaviour {
	/// <summary>
	/// Next effect channel, 0 to 4; EffectSoundPlay advances it after each play and wraps 5 back to
	/// 0.
	/// </summary>
	private int s_waitEffectSoundChannel = 0;
	public bool IsSound;
	public bool IsMusic;
	public AudioSource loop_audio_effect;
	public AudioSource audio_effect;
	public AudioSource audio_effect2;
	public AudioSource audio_effect3;
	public AudioSource audio_effect4;
	public AudioSource audio_effect5;
	public AudioSource audio_music;
	public AudioSource audio_music2;
	public AudioSource audio_music_main;
	public float EffectVolume = 1f;
	public float MusicVolume {
		get {return _MusicVolume;}
		set {_MusicVolume = value;}
	}

	/// <summary>
	/// CM_SOUND each effect source was last started with; SOUND_MAX means nothing is recorded,
	/// which lets StopEffectSound find the sources playing a given sound.
	/// </summary>
	private CM_SOUND loop_audio_effectindex = CM_SOUND.SOUND_MAX; 
	private CM_SOUND audio_effectindex = CM_SOUND.SOUND_MAX;
	private CM_SOUND audio_effectindex2 = CM_SOUND.SOUND_MAX;
	private CM_SOUND audio_effectindex3 = CM_SOUND.SOUND_MAX;
	private CM_SOUND audio_effectindex4 = CM_SOUND.SOUND_MAX;
	private CM_SOUND audio_effectindex5 = CM_SOUND.SOUND_MAX;

	private AudioClip[] audio_clips;
	/// <summary>
	/// Resource paths indexed by CM_SOUND value, so their order must match the enum; Initialize
	/// logs an error when the counts differ.
	/// </summary>
	String[] _audioClipNames = new string[] {
		"Sound/BGM/title"
		,"Sound/BGM/BGM_02_Run_Theme"
		,"Sound/BGM/BGM_03_Battle_Theme"
		,"Sound/BGM/village"
		,"Sound/BGM/opening"
		,"Sound/BGM/pvpbattle"
		,"Sound/BGM/bossraid"
		,"Sound/BGM/win"
		,"Sound/M_Hit"
		,"Sound/CardRatingUp"
		,"Sound/CardLevelUp"
		,"Sound/CardTranscendence"
		,"Sound/CardCompose"
		,"Sound/MaxLevel"
		,"Sound/Master_Start"
		,"Sound/Master_Basic_Buff"
		,"Sound/Master_Plus_Buff"
		,"Sound/Trophy"
		,"Sound/Reward_Effect"
		,"Sound/Popup"
		,"Sound/Quick_Win"
		,"Sound/BuyGoldOhoo"
		,"Sound/Gachya_Card"
		,"Sound/Gachya_Effect"
		,"Sound/Gachya_Effect_UP"
		,"Sound/Gachya_Good"
		,"Sound/Raid_Cry"
		,"Sound/skill_s_effect"
	};

	/// <summary>
	/// Only drops cached references; GetAudioClip loads them again on next use.
	/// </summary>
	public void Delete() {
		for (int i = 0; i < (int)CM_SOUND.SOUND_MAX; ++i) {
			audio_clips[i] = null;
		}
	}

	public virtual void Initialize() {
		IsMusic = true;
		IsSound = true;
		// Any source left unassigned falls back to audio, so several channels can end up sharing
		// one source.
		if(!loop_audio_effect && audio) loop_audio_effect = audio;
		if(!audio_effect && audio) audio_effect = audio;
		if(!audio_effect2 && audio) audio_effect2 = audio;
		if(!audio_effect3 && audio) audio_effect3 = audio;
		if(!audio_effect4 && audio) audio_effect4 = audio;
		if(!audio_effect5 && audio) audio_effect5 = audio;
		if(!audio_music && audio) audio_music = audio;
		if(!audio_music2 && audio) audio_music2 = audio;
		// Music starts on audio_music; FadeBgm flips which source is main.
		audio_music_main = audio_music;
		audio_clips = new AudioClip[(int)CM_SOUND.SOUND_MAX];
		for (int i = 0; i < (int)CM_SOUND.SOUND_MAX; ++i) {
			audio_clips[i] = null;
		}
		if((int)CM_SOUND.SOUND_MAX != _audioClipNames.Length) {
			Debug.LogError("CM_SOUND.SOUND_MAX != audioClipNames.Length");
		}
		// With _testSoundList set, every path is loaded once up front, and the first missing one
		// is logged before the check stops.
		if(_testSoundList) {
			for (int i = 0; i < (int)CM_SOUND.SOUND_MAX; ++i) {
				if(Resources.Load(_audioClipNames[i])==null) {
					Debug.LogError(_audioClipNames[i]+" - NULL");
					break;
				}
			}
		}
	}

	private float _fadeTime;
	private float _fadeDeltaTime;
	private bool _fadeBgm = false;
	private float _MusicVolume = 1f;

	/// <summary>
	/// Timed with unscaled delta, so the fade keeps moving when timeScale is paused or slowed.
	/// Example: fadeTime 0.5 and MusicVolume 1; after 0.25 s delta is 0.5, so the old source plays
	/// at 0.5 and the new one at 0.5.
	/// </summary>
	void LateUpdate() {
		if(_fadeBgm) {
			_fadeDeltaTime += Time.unscaledDeltaTime;
			float delta = _fadeDeltaTime / _fadeTime;
			if(delta >= _MusicVolume) {
				delta = _MusicVolume;
				_fadeBgm = false;
			}
			// With music off the fade still runs to its end, but both sources are held at zero and
			// the stored volume becomes 0.
			if(!IsMusic) {
				_MusicVolume = 0f;
				delta = 0f;
			}
			if(audio_music_main==audio_music) {
				audio_music.volume = _MusicVolume - delta;
				if(!IsMusic) audio_music2.volume = 0f;
				else audio_music2.volume = delta;
			} else {
				audio_music2.volume = _MusicVolume - delta;
				if(!IsMusic) audio_music.volume = 0f;
				else audio_music.volume = delta;
			}
			// Once the fade ends, the faded-in source becomes main and the old one is stopped.
			if(!_fadeBgm) {
				if(audio_music_main==audio_music) {
					audio_music_main = audio_music2;
					audio_music.Stop();
				} else {
					audio_music_main = audio_music;
					audio_music2.Stop();
				}
			}
		} else {
			// Outside a fade, the main source follows MusicVolume every frame.
			audio_music_main.volume = _MusicVolume;
		}
	}

	/// <summary>
	/// A null slot triggers Resources.Load and caches the result; index must lie from 0 to
	/// SOUND_MAX-1, or the array access throws.
	/// </summary>
	public AudioClip GetAudioClip(int index) {
		AudioClip clip = audio_clips[index];
		if(clip == null) {
			clip = (AudioClip)Resources.Load(_audioClipNames[index]);
			audio_clips[index] = clip;
		}
		return clip;
	}

	/// <summary>
	/// Starts nextBgm silent and looping on whichever music source is not main, and LateUpdate then
	/// raises it over fadeTime seconds.
	/// </summary>
	public void FadeBgm(float fadeTime, CM_SOUND nextBgm) {
		_fadeTime = fadeTime;
		_fadeDeltaTime = 0f;
		_fadeBgm = true;
		if(audio_music_main==audio_music) {
			audio_music2.volume = 0f;
			Play_Music(nextBgm, true, audio_music2);
		} else {
			audio_music.volume = 0f;
			Play_Music(nextBgm, true, audio_music);
		}
	}

	public void Loop_Play_Sound( CM_SOUND _index) {
		if(!IsSound) { return; }
		loop_audio_effectindex = _index;
		AudioClip clip = GetAudioClip((int)_index);
		loop_audio_effect.loop = true;
		loop_audio_effect.clip = clip;
		loop_audio_effect.Play();
	}

	/// <summary>
	/// Records the sound against its channel before playing; a channel outside 0 to 4 records
	/// nothing and the overload finds no source to play on.
	/// </summary>
	private void Play_Sound( int channel, CM_SOUND sIndex, bool _isloop) {
		if(!IsSound) { return; }
		AudioClip clip = GetAudioClip((int)sIndex);
		switch (channel) {
		case 0: audio_effectindex = sIndex; break;
		case 1: audio_effectindex2 = sIndex; break;
		case 2: audio_effectindex3 = sIndex; break;
		case 3: audio_effectindex4 = sIndex; break;
		case 4: audio_effectindex5 = sIndex; break;
		default: break;
		}
		Play_Sound(channel, clip, _isloop);
	}
	
	private void Play_Sound( int channel, AudioClip _sound, bool _isloop) {
		if(!IsSound) { return; }
		AudioSource source = null;
		switch (channel) {
		case 0:   source= audio_effect; break;
		case 1:   source= audio_effect2; break;
		case 2:   source= audio_effect3; break;
		case 3:   source= audio_effect4; break;
		case 4:   source= audio_effect5; break;
		}
		if (source!=null) {
			source.volume = EffectVolume;
			source.loop = _isloop;
			source.clip = _sound;
			// Pitch follows Time.timeScale, so effects speed up or slow down with game time.
			source.pitch= Time.timeScale;
			source.Play();
		}
	}

	private void Play_Music( CM_SOUND _index, bool _isloop, AudioSource source) {
		AudioClip clip = GetAudioClip((int)_index);
		if(!IsMusic) {
			source.volume = 0f;
		}
		source.loop = _isloop;
		source.clip = clip;
		source.Play();
	}

	public void Play_Music( CM_SOUND _index, bool _isloop) {
		Play_Music(_index, _isloop, audio_music_main);
	}

	/// <summary>
	/// Checks only the main source, so a track still fading in on the other source does not count
	/// as playing.
	/// </summary>
	public bool Play_MusicIsPlaying( CM_SOUND _index) {
		AudioClip clip = GetAudioClip((int)_index);
		if(audio_music_main.isPlaying && audio_music_main.clip==clip) {
			return true;
		}
		return false;
	}

	/// <summary>
	/// Seconds left in the main track when it is playing the given sound, else 0.
	/// </summary>
	public float GetLifeTime(CM_SOUND _index) {
		AudioClip clip = GetAudioClip((int)_index);
		if(audio_music_main.isPlaying && audio_music_main.clip==clip) {
			return audio_music_main.clip.length - audio_music_main.time;
		}
		return 0f;
	}
	
	public void Play_MusicOn () {
		audio_music_main.volume = 1.0f;
		IsMusic = true;
	}
	
	public void Play_MusicOff () {
		audio_music_main.volume = 0;
		IsMusic = false;
	}
	
	
	public void Play_SoundOn () {
		IsSound = true;
	}
	
	public void Play_SoundOff () {
		Stop_Sound ();
		IsSound = false;
	}
	
	public void Stop_Sound() {
		audio_effect.Stop();
	}

	public void Stop_Sound2() {
		audio_effect2.Stop();
	}
	
	public void Stop_Music() {
		audio_music_main.Stop();
	}

	public void Pause_Play() {
		audio_effect.Pause();
		audio_music_main.Pause();
	}
	
	public void Stop_ALLPlay() {
		audio_effect.Stop();
		audio_music_main.Stop();
	}

	public bool _testSoundList = false;

	/// <summary>
	/// Cross-fades over half a second to index unless the main source already plays it.
	/// </summary>
	public void BgmSoundPlay(CM_SOUND index) {
		if(!Play_MusicIsPlaying(index)) {
			FadeBgm(0.5f, index);
		}
	}

	/// <summary>
	/// Each call uses the next of the five channels in turn, so a sixth overlapping sound replaces
	/// the one started five calls earlier.
	/// </summary>
	public void EffectSoundPlay(CM_SOUND index) {
		Play_Sound(s_waitEffectSoundChannel, index, false);
		s_waitEffectSoundChannel++;
		if(s_waitEffectSoundChannel==5) s_waitEffectSoundChannel = 0;
	}

	/// <summary>
	/// Unlike the CM_SOUND overload, this records no index, so the channel keeps whatever index it
	/// last had.
	/// </summary>
	public void EffectSoundPlay(AudioClip sound) {
		Play_Sound(s_waitEffectSoundChannel, sound, false);
		s_waitEffectSoundChannel++;
		if(s_waitEffectSoundChannel==5) s_waitEffectSoundChannel = 0;
	}

	/// <summary>
	/// Stops every channel, including the loop channel, whose recorded sound equals index, then
	/// clears that record to SOUND_MAX.
	/// </summary>
	public void StopEffectSound(CM_SOUND index) {
		if(audio_effectindex == index) {
			if(audio_effect) audio_effect.Stop();
			audio_effectindex = CM_SOUND.SOUND_MAX;
		}
		if(audio_effectindex2 == index) {
			if(audio_effect2) audio_effect2.Stop();
			audio_effectindex2 = CM_SOUND.SOUND_MAX;
		}
		if(audio_effectindex3 == index) {
			if(audio_effect3) audio_effect3.Stop();
			audio_effectindex3 = CM_SOUND.SOUND_MAX;
		}
		if(audio_effectindex4 == index) {
			if(audio_effect4) audio_effect4.Stop();
			audio_effectindex4 = CM_SOUND.SOUND_MAX;
		}
		if(audio_effectindex5 == index) {
			if(audio_effect5) audio_effect5.Stop();
			audio_effectindex5 = CM_SOUND.SOUND_MAX;
		}
		if(loop_audio_effectindex == index) {
			if(loop_audio_effect) loop_audio_effect.Stop();
			loop_audio_effectindex = CM_SOUND.SOUND_MAX;
		}
	}

	/// <summary>
	/// Loads the clip if needed and returns its length in seconds.
	/// </summary>
	public float SoundLength(CM_SOUND _index) {
		AudioClip clip = GetAudioClip((int)_index);
		return clip.length;
	}
}
