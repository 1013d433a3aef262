/*
 * Holds the logged-in player's account data, with helpers that turn its numeric flags into checks
 * for login, account block, bet lock and password change.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class PlayerGameDetails
{
    public string userId;
    public string playerId;
    public string userName;
    public string password;
    public bool isRememberMe;
    public int isBetBlock;
    public int status;
    public double totalWallet;
    public string email;
    public string userToken;
    public int isPasswordChanged;
    public List<int> availableRoomIds = new List<int>();
    public string lastRoomId;


    /// <summary>
    /// m_RoomId is always set to lastRoomId, even when the result is false; an empty id and "0"
    /// both count as no last room.
    /// </summary>
    public bool IsLastRoomIdFound(out string m_RoomId)
    {
        m_RoomId = lastRoomId;
        return !string.IsNullOrEmpty(lastRoomId) && lastRoomId!="0";
    }
    
    public string assignGames
    {
        set
        {
            // Each assignment replaces the list: "3,7" gives [3, 7], "5" gives [5], and null or
            // empty leaves it empty. A non-numeric entry makes int.Parse throw after any earlier
            // entries were added.
            availableRoomIds = new List<int>();
            if(!string.IsNullOrEmpty(value))
            {
              if(value.Contains(","))
              {
                  string[] splits = value.Split(',');
                  for(int i=0;i<splits.Length;i++)
                  {
                      availableRoomIds.Add(int.Parse(splits[i]));
                  }
              }
              else
              {
                  availableRoomIds.Add(int.Parse(value));
              }
            }
        }
    }

    public bool IsPasswordChanged()
    {
        // Only values above 1 count as changed, so 1 reads as not changed.
        return isPasswordChanged > 1;
    }
    
    public bool isBetLock
    {
        // Bets are locked at a flag of 2 or more, while the account is blocked only when status is
        // exactly 2.
        get { return isBetBlock >= 2; }
    }
    
    public bool isAccountBlock
    {
        get { return status == 2; }
    }

    public bool IsAccountOrBetBlock()
    {
        return isAccountBlock || isBetLock;
    }

    public bool ToggleRememberMe()
    {
        isRememberMe = !isRememberMe;
        return isRememberMe;
    }

    /// <summary>
    /// Checks Logged in status is maintained
    /// </summary>
    /// <returns>True if logedIn is successfull</returns>
    public bool IsLogedIn()
    {
        return !String.IsNullOrEmpty(userId);
    }

    public double GetTotalBalance()
    {
        return totalWallet;
    }

    /// <summary>
    /// Returns Player profile picture
    /// </summary>
    /// <returns> sprite of the players profile picture</returns>
    public Sprite GetProfilePicture()
    {
        return null;
    }
    
}
