/*
 * Draws a skill charge gauge for one or two skills. InitSkillGauge picks the layout: two segments
 * when both maxima are positive, one long bar when only the first is, otherwise none. SetValue
 * sets each back sprite to its target at once. On a drop it also sets the front sprite at once,
 * and on a rise it lets a coroutine raise the front sprite in steps. The second maximum works as a
 * cumulative threshold, so the second segment covers values from nSkill1Max to nSkill2Max. Dead
 * empties every bar and swaps the frame sprite.
 */
using UnityEngine;
using System.Collections;

public class UISkillGauge : MonoBehaviour
{
	/// <summary>
	/// Holds 2, 1 or 0 for the layout InitSkillGauge chose, and every other method branches on it.
	/// </summary>
	private int nHavekillCount;
	public GameObject skillBar0;
	public GameObject skillBar1;
	
	public GameObject skillEffect0;
	public GameObject skillEffect1;
	
	private UISprite back			= null;
	private UISprite skillGauge1		= null;
	private UISprite skillGauge1Back	= null;
	private UISprite skillGauge2		= null;
	private UISprite skillGauge2Back	= null;
	
	private int nSkill1Max = 0;
	private int nSkill2Max = 0;
	/// <summary>
	/// Keeps the last value, so SetValue can tell a rise from a drop.
	/// </summary>
	private float fCurrentValue = 0.0f;
	
	public void InitSkillGauge(int skill1Max , int skill2Max)
	{
		skillEffect0.SetActive(false);
		skillEffect1.SetActive(false);
		
		nSkill1Max = skill1Max;
		nSkill2Max = skill2Max;
		
		if( skill1Max > 0 && skill2Max > 0 )
		{
			// The two-segment layout starts with the first segment full and the stored value equal
			// to nSkill1Max, so a SetValue with that same value returns early.
			fCurrentValue = skill1Max;
			nHavekillCount = 2;
			
			skillBar0.SetActive(false);
			skillBar1.SetActive(true);
			
			//back
			back = skillBar1.transform.FindChild("Back").GetComponent<UISprite>();
			back.spriteName = "skill_bar_shot00";
			
			skillGauge1 = skillBar1.transform.FindChild("Skill1").GetComponent<UISprite>();
			skillGauge1.fillAmount = 1.0f;
			skillGauge1Back = skillBar1.transform.FindChild("Skill1Back").GetComponent<UISprite>();
			skillGauge1Back.fillAmount = 0.0f;
			
			skillGauge2 = skillBar1.transform.FindChild("Skill2").GetComponent<UISprite>();
			skillGauge2.fillAmount = 0.0f;
			skillGauge2Back = skillBar1.transform.FindChild("Skill2Back").GetComponent<UISprite>();
			skillGauge2Back.fillAmount = 0.0f;
			
			if(skillEffect0.activeSelf == false)
				skillEffect0.SetActive(true);
		}
		else if( skill1Max > 0 )
		{
			fCurrentValue = skill1Max;
			nHavekillCount = 1;
			
			skillBar0.SetActive(true);
			skillBar1.SetActive(false);
			
			//back
			back = skillBar0.transform.FindChild("Back").GetComponent<UISprite>();
			back.spriteName = "skill_bar_Long00";
			
			skillGauge1 = skillBar0.transform.FindChild("Skill1").GetComponent<UISprite>();
			skillGauge1.fillAmount = 1.0f;
			skillGauge1Back = skillBar0.transform.FindChild("Skill1Back").GetComponent<UISprite>();
			skillGauge1Back.fillAmount = 1.0f;
			
			skillGauge2 = null;
			skillGauge2Back = null;
			
			if(skillEffect0.activeSelf == false)
				skillEffect0.SetActive(true);
		}
		else
		{
			fCurrentValue = 0;
			
			nHavekillCount = 0;
			
			skillBar0.SetActive(false);
			skillBar1.SetActive(false);
			
			back = null;
			skillGauge1 = null;
			skillGauge1Back = null;
			skillGauge2 = null;
			skillGauge2Back = null;
		}
		
	}
	
	public void SetValue(float value)
	{
		// An unchanged value returns before any sprite or effect is touched.
		if( fCurrentValue == value)
			return;
		
		if( 2 == nHavekillCount )
		{
			// With maxima 100 and 250 and a value of 175, the ratio is 1.75, so segment 1 is full
			// and effect 0 is on. The second segment then gets (175-100)/(250-100) = 0.5.
			float temp = value / (float)nSkill1Max;
			
			if( temp >= 1.0f )
			{
				if( skillEffect0.activeSelf == false)
					skillEffect0.SetActive(true);
				
				skillGauge1Back.fillAmount = 1.0f;
				// The front sprite is set directly only when the value drops. A rise is animated
				// later by FillGaugeSkill.
				if( fCurrentValue > value)
					skillGauge1.fillAmount = 1.0f;
			}
			else
			{
				if( skillEffect0.activeSelf == true)
					skillEffect0.SetActive(false);
				
				skillGauge1Back.fillAmount = temp;
				if( fCurrentValue > value)
					skillGauge1.fillAmount = temp;
			}
			
			float temp2 = value - nSkill1Max;
			float temp3 = nSkill2Max - nSkill1Max;
			temp = temp2 / temp3;
			
			skillGauge2Back.fillAmount = temp;
			if( fCurrentValue > value)
				skillGauge2.fillAmount = temp;
			
			if( temp >= 1.0f )
			{
				if( skillEffect1.activeSelf == false)
					skillEffect1.SetActive(true);
			}
			else
			{
				if( skillEffect1.activeSelf == true)
					skillEffect1.SetActive(false);
			}
		}
		else if( 1 == nHavekillCount )
		{
			float temp = value / (float)nSkill1Max;
			
			skillGauge1Back.fillAmount = temp;
			if( fCurrentValue > value)
				skillGauge1.fillAmount = temp;
			
			// This uses exact equality, unlike the >= test in the two-skill branch, so the effect
			// is on only when the ratio is exactly 1.
			if( temp == 1.0f )
			{
				if( skillEffect0.activeSelf == false)
					skillEffect0.SetActive(true);
			}
			else
			{
				if( skillEffect0.activeSelf == true)
					skillEffect0.SetActive(false);
			}
		}
		
		// This must run before fCurrentValue is overwritten, because the comparison needs the
		// previous value.
		if(fCurrentValue < value )
			FillGaugeSkill(value);
		
		fCurrentValue = value;
	}
	
	public void Dead()
	{
		if( skillGauge1 != null)	skillGauge1.fillAmount = 0.0f;
		if( skillGauge2 != null)	skillGauge2.fillAmount = 0.0f;
		
		if( skillGauge1Back != null)	skillGauge1Back.fillAmount = 0.0f;
		if( skillGauge2Back != null)	skillGauge2Back.fillAmount = 0.0f;
		
		if( skillEffect0.activeSelf == true)
			skillEffect0.SetActive(false);
		if( skillEffect1.activeSelf == true)
			skillEffect1.SetActive(false);
		
		// Layout 0 has no frame sprite (back is null), so it has no case.
		switch(nHavekillCount)
		{
		case 2 :
			back.spriteName = "skill_bar_shot01";
			break;
		case 1 :
			back.spriteName = "skill_bar_Long01";
			break;
		}
		
	}
	
	private void FillGaugeSkill(float Value) {
		// StartCoroutine needs an active object. While inactive the front sprites keep their old
		// fill, even though the back sprites are already updated.
		if(this.gameObject.activeSelf == false)
			return;

		StartCoroutine(FillGaugeSkillEffect(Value));
	}
	
	private IEnumerator FillGaugeSkillEffect(float Value) {
		if(nHavekillCount == 2)
		{
			float temp = Value / (float)nSkill1Max;
			
			if(temp >= 1.0f)
			{
				// Clamping to 1 lets the loop end on a full first segment.
				temp = 1.0f;
			}
			
			while( true )
			{
				// The fill rises 0.02 every 0.02 seconds. Float steps rarely hit the target
				// exactly, so the loop usually ends on the else break after passing it: going from
				// 0.5 to 0.75 takes 13 steps and stops at 0.76.
				if( skillGauge1.fillAmount == temp)
					break;
				
				if( skillGauge1.fillAmount < temp )
					skillGauge1.fillAmount += 0.02f;
				else
					break;
				
				yield return new WaitForSeconds(0.02f);
			}
			
			
			float temp2 = Value - nSkill1Max;
			float temp3 = nSkill2Max - nSkill1Max;
			// This target is not clamped. A value below nSkill1Max gives a negative target, and
			// the loop then breaks on its first check.
			temp = temp2 / temp3;
			
			while( true )
			{
				if( skillGauge2.fillAmount == temp)
					break;
				
				if( skillGauge2.fillAmount < temp )
					skillGauge2.fillAmount += 0.02f;
				else
					break;
				
				yield return new WaitForSeconds(0.02f);
			}
		}
		else if(nHavekillCount == 1)
		{
			float temp = Value / (float)nSkill1Max;
			
			while( true )
			{
				if( skillGauge1.fillAmount == temp)
					break;
				
				if( skillGauge1.fillAmount < temp )
					skillGauge1.fillAmount += 0.02f;
				else
					break;
				
				yield return new WaitForSeconds(0.02f);
			}
		}
	}
}
