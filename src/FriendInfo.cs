using System.Collections.Generic;

/// <summary>
/// What the server tells of a friend: the best score of each level they played.
/// </summary>
public class FriendInfo
{
    public FriendInfoResponse friendInfoResponse;
    public string name;

    public string GetFullName()
    {
        return name;
    }
}

/// <summary>
/// The player's own info, known once the player has a name.
/// </summary>
public static class Friends
{
    private static FriendInfo myInfo;

    public static FriendInfo GetMyInfo()
    {
        return myInfo;
    }

    public static void SetPlayerInfo(string name)
    {
        if (myInfo == null)
        {
            myInfo = new FriendInfo();
        }
        myInfo.name = name;
    }
}

public class FriendInfoResponse
{
    public CampaignsResponse campaigns;
}

public class CampaignsResponse
{
    public Dictionary<Campaign, CampaignLevelsResponse> levels;
}

public class CampaignLevelsResponse
{
    public Dictionary<int, int> levelScores;
}
