/*
 * Describes one PvP battle action and serializes it to a JSON string. ActionCommand names the
 * acting slot and action type, holds one ActionTarget per hit target with its damage, critical and
 * miss lists, and lists the slots that get an added buff. ButtonOrderHero separately bundles a
 * hero index with a skill mode and mob state. Clear empties a command in place so it can be
 * refilled and reused.
 */
using System;
using System.Collections.Generic;

public class ButtonOrderHero
{
	public int Index;

	public EUtil.EMobState State;

	public EUtil.SkillModeType SkillMode;

	public ButtonOrderHero(int nIndex, EUtil.SkillModeType nSkillMode, EUtil.EMobState state)
	{
		this.Index = nIndex;
		this.SkillMode = nSkillMode;
		this.State = state;
	}
}
public class ActionTarget
{
	public EUtil.MobSlot targetSlot;

	public List<float> Damage;

	public List<bool> Cri;

	public List<bool> Miss;

	/// <summary>
	/// Starts with no slot and empty lists, so an unfilled target serializes as empty arrays.
	/// </summary>
	public ActionTarget()
	{
		this.targetSlot = EUtil.MobSlot.None;
		this.Damage = new List<float>();
		this.Cri = new List<bool>();
		this.Miss = new List<bool>();
	}
}
public class ActionCommand
{
	public EUtil.MobSlot attackerSlot;

	public EUtil.PvpActionType actionType;

	public bool targetEnemy;

	public bool attackBuffApply;

	public List<ActionTarget> targetSlotList;

	public bool addBuffApply;

	public bool addBuffTargetEnemy;

	public List<EUtil.MobSlot> addBuffTargetSlotList;

	public float syncHP;

	public float syncMP;

	public ActionCommand()
	{
		this.attackerSlot = EUtil.MobSlot.None;
		this.actionType = EUtil.PvpActionType.None;
		this.targetEnemy = false;
		this.targetSlotList = new List<ActionTarget>();
		this.addBuffApply = false;
		this.addBuffTargetEnemy = false;
		this.addBuffTargetSlotList = new List<EUtil.MobSlot>();
	}

	/// <summary>
	/// Lists are emptied, not replaced, so code holding them sees them cleared; attackBuffApply,
	/// syncHP and syncMP keep their values.
	/// </summary>
	public void Clear()
	{
		this.attackerSlot = EUtil.MobSlot.None;
		this.actionType = EUtil.PvpActionType.None;
		this.targetEnemy = false;
		this.targetSlotList.Clear();
		this.addBuffApply = false;
		this.addBuffTargetEnemy = false;
		this.addBuffTargetSlotList.Clear();
	}

	/// <summary>
	/// Enum fields are written as ints. Output shape:
	/// {"attackerSlot":n,"actionType":n,"targetEnemy":b,"addBuffApply":b,"addBuffTargetEnemy":b,"targetSlotList":[{"targetSlot":n,"Damage":[...],"Cri":[...],"Miss":[...]}],"addBuffTargetSlotList":[n,...]};
	/// attackBuffApply, syncHP and syncMP are not written.
	/// </summary>
	public override string ToString()
	{
		JSONObject socketJSONObject = new JSONObject(JSONObject.Type.OBJECT);
		socketJSONObject.AddField("attackerSlot", (int)this.attackerSlot);
		socketJSONObject.AddField("actionType", (int)this.actionType);
		socketJSONObject.AddField("targetEnemy", this.targetEnemy);
		socketJSONObject.AddField("addBuffApply", this.addBuffApply);
		socketJSONObject.AddField("addBuffTargetEnemy", this.addBuffTargetEnemy);
		JSONObject socketJSONObject2 = new JSONObject(JSONObject.Type.ARRAY);
		socketJSONObject.AddField("targetSlotList", socketJSONObject2);
		for (int i = 0; i < this.targetSlotList.Count; i++)
		{
			JSONObject socketJSONObject3 = new JSONObject(JSONObject.Type.OBJECT);
			ActionTarget actionTarget = this.targetSlotList[i];
			socketJSONObject3.AddField("targetSlot", (int)actionTarget.targetSlot);
			JSONObject socketJSONObject4 = new JSONObject(JSONObject.Type.ARRAY);
			socketJSONObject3.AddField("Damage", socketJSONObject4);
			// The three arrays are written separately, each at its own list's length.
			for (int j = 0; j < actionTarget.Damage.Count; j++)
			{
				socketJSONObject4.Add(actionTarget.Damage[j]);
			}
			JSONObject socketJSONObject5 = new JSONObject(JSONObject.Type.ARRAY);
			socketJSONObject3.AddField("Cri", socketJSONObject5);
			for (int j = 0; j < actionTarget.Cri.Count; j++)
			{
				socketJSONObject5.Add(actionTarget.Cri[j]);
			}
			JSONObject socketJSONObject6 = new JSONObject(JSONObject.Type.ARRAY);
			socketJSONObject3.AddField("Miss", socketJSONObject6);
			for (int j = 0; j < actionTarget.Miss.Count; j++)
			{
				socketJSONObject6.Add(actionTarget.Miss[j]);
			}
			socketJSONObject2.Add(socketJSONObject3);
		}
		JSONObject socketJSONObject7 = new JSONObject(JSONObject.Type.ARRAY);
		socketJSONObject.AddField("addBuffTargetSlotList", socketJSONObject7);
		for (int i = 0; i < this.addBuffTargetSlotList.Count; i++)
		{
			socketJSONObject7.Add((int)this.addBuffTargetSlotList[i]);
		}
		return socketJSONObject.ToString();
	}
}
