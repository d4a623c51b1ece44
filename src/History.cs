/*
 * Holds the player's saved play records (online-match results and stage spare and strike counts),
 * a flag for the 100-pin notice, and id lists of multi-table notices already shown and packages
 * owned. The Add methods check membership before adding, so each id appears at most once in its
 * list.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// Play records, notices already shown and owned packages (1 = remove ads, 2 = start package).
/// </summary>
[Serializable]
public class History
{
    [Serializable]
    public class Multi
    {
        public int win;
        public int lose;
        public int draw;
        public int winStreak;
        public long rewardTotal;
        public int averageScore;
        public int spareCount;
        public int strikeCount;
    }

    [Serializable]
    public class Stage
    {
        public int spareCount;
        public int strikeCount;
    }

    public Multi multi = new Multi();
    public Stage stage = new Stage();
    public bool noticePin100 = false;
    // While true the level-up bonus reward needs a watched ad.
    public bool showReview = true;
    /// <summary>
    /// Ids of multi tables whose notice has already been shown.
    /// </summary>
    public List<int> noticeMultis = new List<int>();
    public List<int> ownPackages = new List<int>();

    //-----------------------------------------------------------------------
    public bool IsNoticeMulti(int multiId)
    {
        return noticeMultis.Contains(multiId);
    }

    //-----------------------------------------------------------------------
    public void AddNoticeMulti(int multiId)
    {
        // Adding an id that is already present leaves the list unchanged; for example,
        // AddNoticeMulti(3) when 3 is listed does nothing.
        if (IsNoticeMulti(multiId) == false)
        {
            noticeMultis.Add(multiId);
        }
    }

    //-----------------------------------------------------------------------
    public bool IsOwnPackage(int packageId)
    {
        return ownPackages.Contains(packageId);
    }

    //-----------------------------------------------------------------------
    public void AddOwnPackage(int packageId)
    {
        // A package id is stored once however many times AddOwnPackage is called with it.
        if (IsOwnPackage(packageId) == false)
        {
            ownPackages.Add(packageId);
        }
    }
}
