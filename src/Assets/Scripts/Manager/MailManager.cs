/*
 * Keeps the client's mailbox in four typed lists: friendship, random-box, gift and notice posts.
 * Friendship, random-box and gift posts each carry one MailGift, and a notice carries a list of
 * them. Initialize creates the lists and Start does not, so Initialize has to run before any
 * lookup, delete or IsHaveGiftPost call. MailClear empties whichever lists exist, while Delete
 * clears and then nulls all four. Lookups and single deletes match on a post's Index by linear
 * scan and act on the first match. The four LastIndex fields are public values that nothing in
 * this class writes.
 */
using UnityEngine;
using System.Collections.Generic;

public class MailManager : MonoBehaviour
{
    #region GiftMailBox
    /// <summary>
    /// A single reward. It starts as RewardType.None with a sub-index and value of 0.
    /// </summary>
    public class MailGift
    {
        public EUtil.RewardType rewardType;
        public int RewardSubIndex;
        public int RewardValue;

        public MailGift()
        {
            rewardType = EUtil.RewardType.None;
            RewardSubIndex = 0;
            RewardValue = 0;
        }

    }
    public class FriendShipPost
    {
        public int Index;
        public EUtil.MailPostType PostType;
        public EUtil.MailTitleType TitleType;
        public string Title;
        public int RemainTime;
        public int Nation;
        public int SelectMasterIndex;
        public int IsGuild;
        public string Name;
        public int MarkA;
        public int MarkB;
        public int League;
        public MailGift Gift;
        public int IsUnLimitPost;
        public FriendShipPost()
        {
            // Unset fields use -1, and RemainTime starts at -1 here but at 0 in the other post
            // types. Every post type's constructor sets PostType to FriendShipPoint unless it is
            // changed afterwards.
            Index = -1;
            PostType = EUtil.MailPostType.FriendShipPoint;
            TitleType = EUtil.MailTitleType.None;
            Title = string.Empty;
            RemainTime = -1;
            Nation = -1;
            SelectMasterIndex = -1;
            IsGuild = -1;
            Name = string.Empty;
            MarkA = -1;
            MarkB = -1;
            League = -1;
            IsUnLimitPost = 0;
            Gift = new MailGift();
        }
    }
    public class RandomBoxPost
    {
        public int Index;
        public EUtil.MailPostType PostType;
        public EUtil.MailTitleType TitleType;
        public string Title;
        public int RemainTime;
        public int IsUnLimitPost;
        public MailGift Gift;

        public RandomBoxPost()
        {
            Index = -1;
            PostType = EUtil.MailPostType.FriendShipPoint;
            TitleType = EUtil.MailTitleType.None;
            Title = string.Empty;
            RemainTime = 0;
            IsUnLimitPost = 0;
            Gift = new MailGift();
        }

    }
    public class GiftPost
    {
        public int Index;
        public EUtil.MailPostType PostType;
        public EUtil.MailTitleType TitleType;
        public string Title;
        public int RemainTime;
        public int IsUnLimitPost;
        public MailGift Gift;

        public GiftPost()
        {
            Index = -1;
            PostType = EUtil.MailPostType.FriendShipPoint;
            TitleType = EUtil.MailTitleType.None;
            Title = string.Empty;
            RemainTime = 0;
            IsUnLimitPost = 0;
            Gift = new MailGift();
        }
    }
    public class NoticePost
    {
        public int Index;
        public EUtil.MailPostType PostType;
        public EUtil.MailTitleType TitleType;
        public string Title;
        public string Note;
        public bool IsGetGift;
        public int RemainTime;
        public int IsUnLimitPost;
        /// <summary>
        /// Unlike the other post types, a notice holds several gifts. DeleteAllTypePost empties
        /// each notice's Gifts list before removing the notices.
        /// </summary>
        public List<MailGift> Gifts;

        public NoticePost()
        {
            Index = -1;
            PostType = EUtil.MailPostType.FriendShipPoint;
            TitleType = EUtil.MailTitleType.None;
            Title = string.Empty;
            Note = string.Empty;
            RemainTime = 0;
            IsGetGift = false;
            IsUnLimitPost = 0;
            Gifts = new List<MailGift>();
        }

    }
    #endregion

    //우편함 인덱스
    public int FriendShipMailLastIndex;
    public int RandomMailLastIndex;
    public int GiftMailLastIndex;
    public int NoticeMailLastIndex;

    public List<FriendShipPost> friendShipPost;
    public List<RandomBoxPost> randomBoxPost;
    public List<GiftPost> giftPost;
    public List<NoticePost> noticePost;

    public virtual void Initialize()
    {
        // Replaces each list with a new empty one. Calling it again drops any posts already held.
        friendShipPost = new List<FriendShipPost>();
        randomBoxPost = new List<RandomBoxPost>(); 
        giftPost = new List<GiftPost>(); 
        noticePost = new List<NoticePost>();
    }

    void Start()
    {

	}

    public void MailClear()
    {
        // A list that is still null is skipped, so this can run before Initialize without effect.
        if (friendShipPost != null)
            friendShipPost.Clear();
        if (randomBoxPost != null)
            randomBoxPost.Clear();
        if (giftPost != null)
            giftPost.Clear();
        if (noticePost != null)
            noticePost.Clear();
    }


    public virtual void Delete()
    {
        // No null checks. After this, every method except MailClear and Initialize finds null
        // lists until Initialize runs again.
        friendShipPost.Clear();
        friendShipPost = null;
        randomBoxPost.Clear();
        randomBoxPost = null;
        giftPost.Clear();
        giftPost = null;
        noticePost.Clear();
        noticePost = null;
    }

    // 전체 메일 삭제 (우편 박스 포스트 타입 기준)
    public void DeleteAllTypePost(EUtil.MailPostType pType)
    {
        // A post type other than the four handled here does nothing. For notices, each gift list
        // is cleared before the notice list.
        switch (pType)
        {
            case EUtil.MailPostType.FriendShipPoint:
                friendShipPost.Clear();
                break;
            case EUtil.MailPostType.Random:
                randomBoxPost.Clear();
                break;
            case EUtil.MailPostType.Gift:
                giftPost.Clear();
                break;
            case EUtil.MailPostType.Notice:
                for (int i = 0; i < noticePost.Count; i++)
                {
                    noticePost[i].Gifts.Clear();
                }
                noticePost.Clear();
                break;
            default:
                break;
        }
    }
    
    //받을 우편이 있는지 체크
    public bool IsHaveGiftPost()
    {
        // Any friendship, random-box or gift post counts as unclaimed mail. Notices count only
        // when IsGetGift is true. So with the first three lists empty and one notice with
        // IsGetGift false, the result is false.
        if (friendShipPost.Count > 0)
        {
            return true;
        }
        if (randomBoxPost.Count > 0)
        {
            return true;
        }
        if (giftPost.Count > 0)
        {
            return true;
        }
        for (int i = 0; i < noticePost.Count; i++)
        {
            if (noticePost[i].IsGetGift)
            {
                return true;
            }
        }
        return false;
    }

    // 메일 타입별 (Index) 별 삭제
    public void DeleteTypeMail(EUtil.MailPostType pType, int index)
    {
        // Removes only the first post of that type with the given Index and returns right away. If
        // no post matches, the list is unchanged.
        switch (pType)
        {
            case EUtil.MailPostType.FriendShipPoint:
                for (int i = 0; i < friendShipPost.Count; i++)
                {
                    if (friendShipPost[i].Index == index)
                    {
                        friendShipPost.Remove(friendShipPost[i]);
                        return;
                    }
                }
                break;
            case EUtil.MailPostType.Random:
                for (int i = 0; i < randomBoxPost.Count; i++)
                {
                    if (randomBoxPost[i].Index == index)
                    {
                        randomBoxPost.Remove(randomBoxPost[i]);
                        return;
                    }
                }
                break;
            case EUtil.MailPostType.Gift:
                for (int i = 0; i < giftPost.Count; i++)
                {
                    if (giftPost[i].Index == index)
                    {
                        giftPost.Remove(giftPost[i]);
                        return;
                    }
                }
                break;
            case EUtil.MailPostType.Notice:
                for (int i = 0; i < noticePost.Count; i++)
                {
                    if (noticePost[i].Index == index)
                    {
                        noticePost.Remove(noticePost[i]);
                        return;
                    }
                }
                break;
            default:
                break;
        }
    }
	
    #region 우편함 정보 가져오기
    //친선경기메일의 정보
    public FriendShipPost GetFriendShipPost(int Index)
    {
        // This and the three getters below return the first post with the matching Index, or null.
        for (int i = 0; i < friendShipPost.Count; i++)
        {
            if (friendShipPost[i].Index == Index)
            {
                return friendShipPost[i];
            }
        }
        return null;
    }
    //랜덤보상메일의 정보
    public RandomBoxPost GetRandomBoxPost(int Index)
    {
        for(int i = 0; i < randomBoxPost.Count; i ++)
        {
            if (randomBoxPost[i].Index == Index)
            {
                return randomBoxPost[i];
            }
        }
        return null;
    }
    //우편선물의 정보
    public GiftPost GetGiftPost(int Index)
    {
        for (int i = 0; i < giftPost.Count; i++)
        {
            if (giftPost[i].Index == Index)
            {
                return giftPost[i];
            }
        }
        return null;
    }
    //공지사항의 정보
    public NoticePost GetNoticePost(int Index)
    {
        for (int i = 0; i < noticePost.Count; i++)
        {
            if (noticePost[i].Index == Index)
            {
                return noticePost[i];
            }
        }
        return null;
    }
    #endregion

    // Update is called once per frame
    void Update()
    {

    }
}
