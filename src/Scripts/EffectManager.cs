/*
 * Keeps a list of random-box reward entries and plays a random-box effect that shows five of them
 * at a time. Initialize creates the list and Delete empties it and sets it to null. Each
 * RandomBoxPlay call instantiates the "Effect/randombox" prefab and configures its EffectUIload
 * for the shop. It copies the MobIndex of the next five entries into the effect's ItemIndexs
 * slots, then advances the play counter. The list must already hold enough entries for the window
 * that the counter points at.
 */
using UnityEngine;
using System.Collections.Generic;
using EUtil;
public class EffectManager : MonoBehaviour
{
    public List<RandomBoxInfo> RandomBoxInfos;


    private int _RandomBoxMaxCount = 0;
    public int RandomBoxMaxCount { get { return _RandomBoxMaxCount; } set { _RandomBoxMaxCount = value; } }

    /// <summary>
    /// Counts finished plays and chooses which block of five entries the next play reads.
    /// </summary>
    private int _RandomBoxPlayCount = 0;
    public int RandomBoxPlayCount { get { return _RandomBoxPlayCount; } set { _RandomBoxPlayCount = value; } }

    public bool Is4Rating = false;

    // Use this for initialization
    void Start()
    {

    }

    public void Initialize()
    {
        RandomBoxInfos = new List<RandomBoxInfo>();
    }

    public void Delete()
    {
        if (RandomBoxInfos != null)
        {
            RandomBoxInfos.Clear();
            RandomBoxInfos = null;
        }

    }

    // Update is called once per frame
    void Update()
    {

    }

    public void RandomBoxPlay()
    {

        GameObject prefab = Resources.Load("Effect/randombox") as GameObject;

        // If the prefab cannot be loaded, the method returns before the play counter is touched.
        if (prefab == null)
            return;

        GameObject prefab_obj = Instantiate(prefab) as GameObject;
        prefab_obj.name = "StickerEffect";
        prefab_obj.GetComponent<EffectUIload>().ItemIndex = -1;
        prefab_obj.GetComponent<EffectUIload>().e = RandomBoxEffectType.Shop;
        prefab_obj.GetComponent<EffectUIload>().isRandomBox = true;
        prefab_obj.GetComponent<EffectUIload>().Is4Rating = Is4Rating;

        // The counter is read through the EffectMgr registered on the Managers singleton. With a
        // count of 2, entries 10 to 14 fill slots 0 to 4.
        int index = SingletonMono<Managers>.I.EffectMgr._RandomBoxPlayCount * 5;
        int i = 0;
        for (int icount = index; icount < index + 5; icount++)
        {
            // A null entry leaves its slot as the prefab had it, but slot i still advances so the
            // later entries stay aligned.
            if (RandomBoxInfos[icount] != null)
            {
                prefab_obj.GetComponent<EffectUIload>().ItemIndexs[i] = RandomBoxInfos[icount].MobIndex;
            }
            i += 1;
        }
        Renderer[] childs = prefab_obj.GetComponentsInChildren<Renderer>();
        foreach (Renderer r in childs)
        {
            // A lightmapIndex of -1 makes each renderer in the effect draw without a lightmap.
            r.renderer.lightmapIndex = -1;
        }

        SingletonMono<Managers>.I.EffectMgr._RandomBoxPlayCount++;
    }

    /// <summary>
    /// One reward entry. Only MobIndex is read here, and it defaults to -1 until it is set.
    /// </summary>
    public class RandomBoxInfo
    {
        public int index;
        public RewardType type;

        public int MobIndex;

        public RandomBoxInfo()
        {
            index = 0;
            type = RewardType.CardPackageItem1_3;
            MobIndex = -1;
        }
    }
}
