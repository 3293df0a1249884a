/*
 * Finishes the startup resource step and initializes language text for the language chosen in the
 * game options. It also has a coroutine chain that preloads prefabs from the Effect and Mob
 * resource folders one at a time. Each prefab is instantiated far from the scene and destroyed
 * after a short lifetime. Progress is reported per folder and per prefab.
 */
using UnityEngine;
using System.Collections;

public class ResLoadManager : MonoBehaviour 
{
	/// <summary>
	/// This indexes _strName for the folder being loaded. _currentCount and _maxCount count prefabs
	/// within that folder.
	/// </summary>
	private int					_loadIndex = 0;
	private int					_loadIndexMax = 0;
	private int 				_currentCount = 0;
	private int					_maxCount = 0;
	private bool				_bLoadedResource = false;
	
	private string[]			_strName = new string[]{"Effect","Mob"};
	private ArrayList			resourceList;
	
	public bool LoadedResource
	{
		get{ return _bLoadedResource;}
	}
	
	public void Initialize()
	{
		resourceList = new ArrayList();
	}
	
	public void Delete()
	{
		resourceList.Clear();
		resourceList = null;
	}
	
	public void StartLoadResouces()
	{
		// This sets the loaded flag and initializes LangData at once, without running the prefab
		// coroutines.
		_bLoadedResource = true;
		LangData.Init(CFunc.GetOption().gameOption.Language);
	}
	
	private IEnumerator StartResouce()
	{
		yield return new WaitForFixedUpdate();
		
		_loadIndexMax = _strName.Length;

		resourceList.AddRange(Resources.LoadAll<GameObject>(_strName[    _loadIndex]));
		
		_maxCount = resourceList.Count;
		
		// An empty folder finishes loading here and marks resources loaded.
		if (resourceList.Count > 0)
		{
			GameObject go = resourceList[0] as GameObject;
			StartCoroutine(LoadResouce(go));	
		}
		else
		{
			LangData.Init(CFunc.GetOption().gameOption.Language);
			_bLoadedResource = true;
		}
		
		yield break;
	}
	
	private void LoadSuccessResource()
	{
		_currentCount++;
		// Each folder covers an equal share of the bar. For example, with 2 folders, _loadIndex 1
		// and 3 of 4 prefabs done, the value is 0.5 + 3/4/2 = 0.875.
		float explint = ((1f / (float)_loadIndexMax) * _loadIndex);
		float percent = ((float)_currentCount / (float)_maxCount / (float)_loadIndexMax)  + explint;
		UITitleLoading.SetProgressValue(percent, UITitleLoading.LoadingType.Resouce);
		
		if (_currentCount < _maxCount)
		{
			GameObject go = resourceList[_currentCount] as GameObject;
			StartCoroutine(LoadResouce(go));	
		}
		else
		{
			// When a folder is finished, its list is cleared and unused assets are released before
			// the next folder's prefabs are loaded into the same list.
			Resources.UnloadUnusedAssets();
			resourceList.Clear();
		    System.GC.Collect();
			_loadIndex++;
			
			if (_loadIndex < _loadIndexMax)
			{
				StartCoroutine(StartResouce());
			}
			else
			{
				LangData.Init(CFunc.GetOption().gameOption.Language);
				_bLoadedResource = true;
			}
		}
	}
	
	private IEnumerator LoadResouce(GameObject gameObject)
	{
		yield return new WaitForFixedUpdate();
	
		if (gameObject != null)
		{
			GameObject effect = Instantiate(gameObject) as GameObject;
			// The copy is placed at a far-off position and removed by DeleteTime after 0.1
			// seconds. A null prefab is skipped but still counted as loaded.
			effect.transform.localPosition = new Vector3(10000f,1000000f,100000f);
			effect.AddComponent<DeleteTime>();
			effect.GetComponent<DeleteTime>().m_fLifeTime = 0.1f;
			effect.GetComponent<DeleteTime>().destroyImmediate = true;
		}
		
		LoadSuccessResource();
		yield break;
	}
}
