// SoundManager._audioClipNames 순서
public enum CM_SOUND
{
	/// <summary>
	/// Explicit values leave gaps at 2, 14–16 and 23–24, so SOUND_MAX is 28, not the count of its
	/// 22 named sounds.
	/// </summary>
	BGM_01_TITLE_THEME, BGM_02_RUN_THEME, BGM_VILLAGE_THEME = 3, BGM_OPENING, BGM_PVP_BATTLE, BGM_BOSSRAID, BGM_WIN,
	SFX_M_hit, SFX_CardRatingUp, SFX_CardLevelUp, SFX_CardTranscendence, SFX_CardCompose, SFX_MaxLevel,
	SFX_Trophy = 17, SFX_Reward_Effect, SFX_Popup, SFX_Quick_Win, SFX_BuyGoldOhoo, SFX_Gachya_Card,
	SFX_Gachya_Good = 25, SFX_Raid_Cry, SFX_SKILL_START, SOUND_MAX
}
