using System.Collections.Generic;

/// <summary>
/// The campaigns in the order they are played.
/// </summary>
public enum Campaign
{
    Summer, Winter
}

/// <summary>
/// One campaign: the race its levels are played against and how many levels it has.
/// </summary>
public class CampaignConfig
{
    public Race Race;
    public int levelCount;
}

public class CampaignSetup
{
    public Dictionary<Campaign, CampaignConfig> campaigns = new Dictionary<Campaign, CampaignConfig>
    {
        { Campaign.Summer, new CampaignConfig { Race = Race.Cats, levelCount = 30 } },
        { Campaign.Winter, new CampaignConfig { Race = Race.Dogs, levelCount = 30 } },
    };

    public CampaignConfig GetCampaign(Campaign campaign)
    {
        return campaigns[campaign];
    }
}

public static class CampaignLevelIndex
{
    /// <summary>
    /// The level's number counted over all campaigns: index 3 of the second campaign, after one of
    /// 30 levels, is 33.
    /// </summary>
    public static int GetLevelNumber(Campaign campaign, int index)
    {
        int number = index;
        for (Campaign c = 0; c < campaign; c++)
        {
            number += The.campaignSetup.GetCampaign(c).levelCount;
        }
        return number;
    }
}
