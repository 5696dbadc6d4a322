using System.Collections.Generic;

/// <summary>
/// What the server tells of a friend: the best score of each level they played.
/// </summary>
public class FriendInfo
{
    public FriendInfoResponse friendInfoResponse;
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
