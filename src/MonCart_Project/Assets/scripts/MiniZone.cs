/*
 * Shows zone progress: ZoneSetting activates children 0 to zoneCount-1, clears their Clear marks
 * and moves the Now marker to zone 0, where ZoneMove and ZoneEnd update it.
 */
using UnityEngine;

// 전투 HUD의 존 진행 표시 (자식 "0".."n": 각 존, 그 아래 "Now", "Clear")
public class MiniZone : MonoBehaviour
{
	int nZoneCount = 0;

	public void ZoneSetting(int zoneCount)
	{
		nZoneCount = zoneCount;
		// Every child's name must parse as an int; with zoneCount 3, children 0, 1 and 2 stay
		// active.
		foreach (Transform zone in transform)
			zone.gameObject.SetActive(int.Parse(zone.name) < zoneCount);
		for (int i = 0; i < zoneCount; i++)
			transform.FindChild(i.ToString()).FindChild("Clear").gameObject.SetActive(false);
		ZoneMove(0);
	}

	public void ZoneMove(int index)
	{
		for (int i = 0; i < nZoneCount; i++)
			transform.FindChild(i.ToString()).FindChild("Now").gameObject.SetActive(i == index);
	}

	public void ZoneEnd(int index)
	{
		transform.FindChild(index.ToString()).FindChild("Clear").gameObject.SetActive(true);
	}
}
