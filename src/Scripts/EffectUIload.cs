/*
 * Waits fEffectTime seconds after the object starts. For a random box it then spawns the scap_st5
 * card set and gives each PickEvent card its MobIndex, number and rating flag. Finally it opens
 * UIItemEffect with the item index and effect type.
 */
using UnityEngine;
using System.Collections;
using EUtil;

// 상자 열림 이펙트("StickerEffect")가 끝나면 결과 UI를 띄운다.
public class EffectUIload : MonoBehaviour
{
    public float fEffectTime = 1.5f;
    public int ItemIndex = -1;                 // 스티커 SerialNumber
    public int[] ItemIndexs = new int[5];      // 랜덤박스 카드 5장의 MobIndex
    public RandomBoxEffectType e = RandomBoxEffectType.Shop;
    public bool isRandomBox = false;
    public bool Is4Rating = false;

    IEnumerator Start()
    {
        yield return new WaitForSeconds(fEffectTime);

        if (isRandomBox)
        {
            // 뒤집을 카드 5장 (PickEvent)
            GameObject cards = (GameObject)Instantiate(Resources.Load("Effect/scap_st5", typeof(GameObject)));
            cards.name = "scap_st5";
            // Card objects are named card1 to card5, so ItemIndexs[0] goes to card1 with Num 1.
            for (int i = 0; i < ItemIndexs.Length; i++)
            {
                PickEvent pick = cards.transform.FindChild("card" + (i + 1)).GetComponent<PickEvent>();
                pick.ItemIndex = ItemIndexs[i];
                pick.Num = i + 1;
                pick.Is4Rating = Is4Rating;
            }
        }

        UIItemEffect.SetActive(true, isRandomBox, ItemIndex, e);
    }
}
