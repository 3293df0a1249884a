using UnityEngine;
using System;
using System.Collections.Generic;

// 크로스 프로모션(CrossShock) 광고 목록 : 광고 서비스의 대역이다. 이 기기에는 광고 서비스가 없어 목록이 비어 있고, 서비스 호출은 아무 일도 하지 않는다.
public class CrossShockManager : MonoBehaviour
{
	public class AdItem
	{
		public string AppKey;
		public string Name;
		public string Introduce;
		public Texture Texture;
	}

	public List<AdItem> AdList = new List<AdItem>();
	public event Action OnLoadComplite;

	public void Initialize()
	{
		AdList.Clear();
	}

	public void Delete()
	{
		AdList.Clear();
		OnLoadComplite = null;
	}

	// 게임 시작 알림
	public void Get_GameStart()
	{
	}

	// 광고 목록을 받고 나면 알린다.
	public void Get_GetList()
	{
		if (OnLoadComplite != null)
		{
			OnLoadComplite();
		}
	}

	// 광고 앱 설치 클릭
	public void Get_Click(string appKey)
	{
	}

	// 설치 보상 확인
	public void Get_RewardCheck(int type)
	{
	}
}
