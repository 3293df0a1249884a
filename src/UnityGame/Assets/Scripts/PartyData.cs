/*
 * Loads party definitions from XML text and matches mobs or whole teams against them. Each party
 * has four member slots, where -1 means empty, and four passive indexes. The party type says what
 * a slot value is compared with: the mob index, or its rating, property, main type or sub type
 * from MobData. The team lookups collect the parties a team fully satisfies and then gather those
 * parties' passive indexes.
 */
using System.Collections;
using System.Collections.Generic;

public class PartyData
{
	/// <summary>
	/// The numeric values are what the Type column of the data holds. PartyDataTable casts that
	/// integer straight to this enum.
	/// </summary>
	public enum PartyType
	{
		Index = 0,
		Rating,
		Property,
		MainType,
		SubType
	}

	private static PartyData i;
	public static string szData = string.Empty;

	public struct PartyInfo
	{
		public int memberCount;
		public int index;
		public string name;
		public PartyType type;
		public int[] partyMember;
		public int[] passiveIndex;
	}

	public List<PartyInfo> partyInfos = new List<PartyInfo>();

	public static PartyData I
	{
		get
		{
			// Built on first access only: the XML is parsed once and later reads return the cached
			// instance.
			if (i == null)
			{
				i = new PartyData();
				ArrayList pData = XMLMiniParser.ParseString(szData, EUtil.DataType.PartyData);
				i.PartyDataTable(pData);
				szData = string.Empty;
			}

			return i;
		}
	}

	public void Delete()
	{
		partyInfos.Clear();
		partyInfos = null;

		System.GC.Collect();
	}

	/// <summary>
	/// Returns every party that has at least one slot matching this mob under the party's type
	/// rule. For example, a Rating party with members [3,-1,-1,-1] is returned for a mob of rating
	/// 3. An unknown mob index gives an empty list.
	/// </summary>
	public List<PartyInfo> GetCanUserPartyInfo(int mobIndex)
	{
		List<PartyInfo> pList = new List<PartyInfo>();

		for (int i = 0; i < partyInfos.Count; i++)
		{
			PartyInfo pi = partyInfos[i];

			MobData.MobInfo? mInfo = MobData.I.GetMobInfo(mobIndex);

			if (mInfo.HasValue)
			{
				for (int j = 0; j < 4; j++)
				{
					bool bFind = false;
					switch (pi.type)
					{
						case PartyType.Rating: bFind = (pi.partyMember[j] == mInfo.Value.Rating); break;
						case PartyType.Index: bFind = (pi.partyMember[j] == mobIndex); break;
						case PartyType.MainType: bFind = (pi.partyMember[j] == (int)mInfo.Value.eMainType); break;
						case PartyType.Property: bFind = (pi.partyMember[j] == (int)mInfo.Value.eProperty); break;
						case PartyType.SubType: bFind = (pi.partyMember[j] == (int)mInfo.Value.eSubType); break;
					}

					// Stopping at the first matching slot adds each party at most once.
					if (bFind)
					{
						pList.Add(pi);
						break;
					}
				}
			}
		}

		return pList;
	}

	/// <summary>
	/// A party is returned only when every non-empty slot is filled by a distinct team mob. Team
	/// entries of -1 are skipped.
	/// </summary>
	public List<PartyInfo> GetPartyInfoByTeam(params int[] mobIndexs)
	{
		List<PartyInfo> pList = new List<PartyInfo>();
		
		for (int i = 0; i < partyInfos.Count; i++)
		{
			PartyInfo pi = partyInfos[i];

			int count = 0;
			for (int j = 0; j < 4; j++)
			{
				if (pi.partyMember[j] != -1)
					count++;
			}

			List<int> copyList = new List<int>();
			copyList.AddRange(mobIndexs);

			for (int k = 0; k < 4; k++)
			{
				int partyMemder = pi.partyMember[k];
				if (partyMemder == -1)
					continue;

				// Removing the matched mob from the copy stops one mob from filling two slots. For
				// example, an Index party [10,12,-1,-1] against team [10,12,5,-1] starts with
				// count 2. Matching 10 and then 12 brings it to 0, so the party is included.
				for (int l = copyList.Count - 1; l >= 0; l--)
				{
					int value = copyList[l];
					if (value != -1)
					{
						MobData.MobInfo? mInfo = MobData.I.GetMobInfo(value);

						bool bFind = false;
						switch (pi.type)
						{
							case PartyType.Rating: bFind = (partyMemder == mInfo.Value.Rating); break;
							case PartyType.Index: bFind = (partyMemder == value); break;
							case PartyType.MainType: bFind = (partyMemder == (int)mInfo.Value.eMainType); break;
							case PartyType.Property: bFind = (partyMemder == (int)mInfo.Value.eProperty); break;
							case PartyType.SubType: bFind = (partyMemder == (int)mInfo.Value.eSubType); break;
						}

						if (bFind)
						{
							copyList.RemoveAt(l);
							count--;
							break;
						}
					}
				}
			}

			copyList.Clear();
			copyList = null;

			if (count == 0)
			{
				pList.Add(pi);
			}

		}
		
		return pList;
	}

	/// <summary>
	/// Collects the four mob indexes of a team, with -1 where a slot has no hero. Hero teams come
	/// from the user's own deck, and other teams come from the other user's deck info indexed by
	/// team. deck is used only when isHero is true.
	/// </summary>
	public List<PartyInfo> GetPartyInfoByTeam(int deck, int team, bool isHero)
	{
		int[] mobList = new int[4];
		if (isHero)
		{
			for (int i = 0; i < 4; i++)
			{

				UserManager.HeroInfo hInfo = SingletonMono<Managers>.I.UserInfo.GetHero(deck, team, i);
				if (hInfo != null)
				{
					mobList[i] = hInfo.MobIndex;
				}
				else
				{
					mobList[i] = -1;
				}

			}
		}
		else
		{
			UserManager.OtherTeamInfo oInfo = SingletonMono<Managers>.I.UserInfo.OtherUserInfoData.deckInfos[team];
				
			for (int i = 0; i < 4; i++)
			{
                UserManager.HeroInfo hInfo = oInfo.heros[i];
				if (hInfo != null)
				{
					mobList[i] = hInfo.MobIndex;
				}
				else
				{
					mobList[i] = -1;
				}
			}
		}

		return GetPartyInfoByTeam(mobList);
	}

	/// <summary>
	/// Passive indexes of -1 are dropped. The same passive from two matched parties appears twice.
	/// </summary>
	public List<int> GetPassiveListInParty(int deck, int team, bool isHero)
	{
		List<PartyInfo> pList = GetPartyInfoByTeam(deck, team, isHero);

		List<int> pasList = new List<int>();
		for (int i = 0; i < pList.Count; i++)
		{
			for (int j = 0; j < pList[i].passiveIndex.Length; j++)
			{
				int passiveIndex = pList[i].passiveIndex[j];
				if (passiveIndex != -1)
				{
					pasList.Add(passiveIndex);
				}
			}
		}

		return pasList;
	}

	public void PartyDataTable(ArrayList pData)
	{
		// Row 0 of the parsed list is skipped. The remaining rows are Hashtables keyed by column
		// name.
		for (int i = 1; i < pData.Count; i++)
		{
			PartyInfo pi;
			pi = new PartyInfo();
			pi.partyMember = new int[4];
			pi.passiveIndex = new int[4];

			Hashtable dt = (System.Collections.Hashtable)pData[i];

			pi.index = int.Parse(dt["Index"].ToString());
			pi.name = dt["PartyName"].ToString();
			pi.type = (PartyType)(int.Parse(dt["Type"].ToString()));
			pi.memberCount = 0;
			for (int index = 0; index < 4; index++)
			{
				string memberName = string.Format("PartyMember{0}", index + 1);
				// Every PartyMemberN and PassiveIndexN column from 1 to 4 must hold an integer, or
				// int.Parse throws.
				pi.partyMember[index] = int.Parse(dt[memberName].ToString());


				if (pi.partyMember[index] != -1)
					pi.memberCount++;

				memberName = string.Format("PassiveIndex{0}", index + 1);
				pi.passiveIndex[index] = int.Parse(dt[memberName].ToString());
			}

			partyInfos.Add(pi);
		}
	}
}
