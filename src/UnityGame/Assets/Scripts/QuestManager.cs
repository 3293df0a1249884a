/*
 * Tracks quest progress for the game: the current quest index, where -1 means none, the
 * extra-quest state and an event state. SetQuest records the quest and opens the talk UI for it.
 * ClearInit resets all three values.
 */
using UnityEngine;

public class QuestManager : MonoBehaviour
{
	private int _currentQuestIndex = -1;
	private EUtil.ExtraQuestType _isProcessQuest;

	public EUtil.EventState	eEventState = EUtil.EventState.None;

	public int CurrentQuestIndex
	{
		get { return _currentQuestIndex; }
		set { _currentQuestIndex = value; }
	}

	public EUtil.ExtraQuestType IsProcessQuest
	{
		get { return this._isProcessQuest; }
		set { _isProcessQuest = value; }
	}

	private void Start()
	{

	}

	// Update is called once per frame
	private void Update()
	{

	}

	public virtual void Initialize()
	{ 
		_isProcessQuest = EUtil.ExtraQuestType.None;
	}

	public virtual void Delete()
	{
	}

    public bool NotBattleQuest()
    {
		// The current quest index must refer to an existing quest, because .Value is read
		// directly. Only quests whose type string is exactly "Friend" count as non-battle.
		QuestData.QuestInfo info = QuestData.I.GetQuest(_currentQuestIndex).Value;
        if(info.type.Equals("Friend"))
        {
            return true;
        }
        
        return false;
    }

	public void SetQuest(int QuestIndex, bool isReturn = false)
	{
		_currentQuestIndex = QuestIndex;

		Debug.Log("SetQuest =>" + QuestIndex);

		UITalk.SetActive(true, QuestIndex, isReturn);
	}
	
	public bool CheckProcessExtraQuest()
	{
		if(_isProcessQuest == EUtil.ExtraQuestType.Process)		return true; 
		else	return false;
	}
	
	public bool CheckEndExtraQuest()
	{
		if(_isProcessQuest == EUtil.ExtraQuestType.End)		return true;
		else	return false;
	}
	
	public void ClearInit()
	{
		CurrentQuestIndex = -1;
		eEventState = EUtil.EventState.None;
		_isProcessQuest = EUtil.ExtraQuestType.None;
	}
}
