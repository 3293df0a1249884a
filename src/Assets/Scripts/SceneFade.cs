using UnityEngine;

// 카메라 화면 전체를 덮는 페이드 (alpha 1 = 다 덮음)
public class SceneFade : MonoBehaviour
{
	public float StartAlpha = 1.0f;
	public float FadeDuration = 1.0f;
	Texture FadeTexture;	// 덮을 때 그릴 이미지
	float fAlpha = 0.0f;
	float fFromAlpha = 0.0f;
	float fTargetAlpha = 0.0f;
	float fDelay = 0.0f;
	float fTime = 0.0f;

	public void FadeBgTextureSetting(string szImage)
	{
		FadeTexture = Resources.Load(CFunc.SetString("Image/BG/", szImage), typeof(Texture)) as Texture;
	}

	// 덮인 화면을 걷어냄
	public void FadeIn()
	{
		Begin(StartAlpha, 0.0f, 0.0f);
	}

	// 화면을 덮음
	public void FadeOut()
	{
		Begin(StartAlpha, 1.0f, 0.0f);
	}

	// 덮인 채로 delay만큼 기다린 뒤 duration 동안 걷어냄
	public void DetailStart(float delay, float duration)
	{
		FadeDuration = duration;
		Begin(1.0f, 0.0f, delay);
	}

	void Begin(float from, float to, float delay)
	{
		fAlpha = fFromAlpha = from;
		fTargetAlpha = to;
		fDelay = delay;
		fTime = 0.0f;
		enabled = true;
	}

	void Update()
	{
		fTime += Time.deltaTime;
		if (fTime < fDelay)
			return;

		float t = FadeDuration > 0.0f ? (fTime - fDelay) / FadeDuration : 1.0f;
		fAlpha = Mathf.Lerp(fFromAlpha, fTargetAlpha, Mathf.Clamp(t, 0.0f, 1.0f));
		if (t >= 1.0f)
			enabled = false;
	}
}
