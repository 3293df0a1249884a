/*
 * Shows a time-event info box while the attached widget is held down, filling it with the event
 * text and a countdown, and hides the box on release.
 */
using UnityEngine;

public class UITimeEventListener : MonoBehaviour 
{
	public GameObject infobox;

	void Start()
	{
	
	}
	
	void Update()
	{
	
	}

	public void OnPress(bool isDown)
	{
		if( isDown)
		{
			infobox.SetActive( true);
			infobox.transform.FindChild("Label0").GetComponent<UILabel>().text = SingletonMono<Managers>.I.TimeEvent.TimeEvents.GetEventText();
			int time = 0;
			// Counts down to the start while one is pending and otherwise to the end, showing 0
			// when neither is pending.
			if(SingletonMono<Managers>.I.TimeEvent.TimeEvents.startRemainTime > 0)
				time = (int)SingletonMono<Managers>.I.TimeEvent.TimeEvents.startRemainTime;
			else if(SingletonMono<Managers>.I.TimeEvent.TimeEvents.endRemainTime > 0)
				time = (int)SingletonMono<Managers>.I.TimeEvent.TimeEvents.endRemainTime;
			infobox.transform.FindChild("Label1").GetComponent<UILabel>().text = LangData.Get("Text_29") + ": " + CFunc.SecToFullTime4(time);
		}
		else
			infobox.SetActive( false);
	}
}
