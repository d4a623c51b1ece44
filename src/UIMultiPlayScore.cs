/*
 * Drives two UISinglePlayScore rows, one for the local player and one for the opponent, plus a
 * name label and a turn marker for each. Init builds both rows with the same frame count and
 * clears both markers. SetMeScore and SetOpponetScore redraw one row from its BowlingScore, and
 * SetMeTurn or SetOpponetTurn move the marker and the frame highlight together. Init must run
 * before the score and turn setters so the rows have their frame cells.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The match's score sheet: a row for each player with their name and a marker on the player
/// whose turn it is.
/// </summary>
public class UIMultiPlayScore : MonoBehaviour
{
    public UISinglePlayScore me;
    public UISinglePlayScore opponet;
    public Text meName;
    public Text opponetName;
    public GameObject meTurn;
    public GameObject opponetTurn;

    //-----------------------------------------------------------------------
    public void Init(int frameCount)
    {
        // Both rows get the same frame count so their cells line up column by column.
        me.Init(frameCount);
        opponet.Init(frameCount);
        // Neither marker shows until a turn setter picks a player.
        meTurn.SetActive(false);
        opponetTurn.SetActive(false);
    }

    //-----------------------------------------------------------------------
    public void SetActive(bool isActive)
    {
        gameObject.SetActive(isActive);
    }

    //-----------------------------------------------------------------------
    public void SetMe(UserInfo info)
    {
        meName.text = info.UserName;
    }

    //-----------------------------------------------------------------------
    public void SetMeScore(BowlingScore score)
    {
        me.SetScore(score);
    }

    //-----------------------------------------------------------------------
    public void SetOpponet(UserInfo info)
    {
        opponetName.text = info.UserName;
    }

    //-----------------------------------------------------------------------
    public void SetOpponetScore(BowlingScore score)
    {
        opponet.SetScore(score);
    }

    //-----------------------------------------------------------------------
    public void SetCurFrame(int frame)
    {
        // Unlike the turn setters, this highlights the same frame on both rows and leaves the
        // markers as they are.
        me.SetFrame(frame);
        opponet.SetFrame(frame);
    }

    /// <summary>
    /// The turn marker and the frame highlight go to the player about to roll.
    /// </summary>
    public void SetMeTurn(int frame)
    {
        meTurn.SetActive(true);
        opponetTurn.SetActive(false);
        me.SetFrame(frame);
        // Frame 0 makes SetFrame look for cell index -1, which matches no cell, so the waiting
        // player's row has no highlight.
        opponet.SetFrame(0);
    }

    //-----------------------------------------------------------------------
    public void SetOpponetTurn(int frame)
    {
        meTurn.SetActive(false);
        opponetTurn.SetActive(true);
        me.SetFrame(0);
        opponet.SetFrame(frame);
    }
}
