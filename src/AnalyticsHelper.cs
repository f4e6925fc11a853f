/*
 * Wraps Unity Analytics calls in static methods for game moments. Level start, fail and completion
 * go through the standard AnalyticsEvent calls under a name built from the level number. Prompt
 * results and button clicks go through CustomEvent with a fixed event name and at most two
 * parameters in a string-keyed dictionary.
 */
using System.Collections.Generic;
using UnityEngine.Analytics;

public static class AnalyticsHelper
{
    public static void EnableTestMode()
    {
    }

    public static void LevelStart(int number)
    {
        // The level name is the word Level followed directly by the number, so level 3 is reported
        // as Level3. The fail and complete events below use the same name.
        AnalyticsEvent.LevelStart("Level"+number);
    }
    
    public static void LevelFail(int number, int wave, int lives)
    {
        var dict = new Dictionary<string, object>();
        dict.Add("wave", wave);
        dict.Add("lives", lives);
        AnalyticsEvent.LevelFail("Level"+number, dict);
    }

    public static void LevelComplete(int number, int lives, int gold)
    {
        var dict = new Dictionary<string, object>();
        dict.Add("lives", lives);
        dict.Add("gold", gold);
        AnalyticsEvent.LevelComplete("Level"+number, dict);
    }

    public static void DeveloperRateUsDone(bool result)
    {
        var dict = new Dictionary<string, object>();
        dict.Add("success", result);
        Analytics.CustomEvent("developer_rate_us_done", dict);
    }
    
    public static void DeveloperCommunityScreenDone(bool result)
    {
        var dict = new Dictionary<string, object>();
        dict.Add("success", result);
        Analytics.CustomEvent("developer_community_done", dict);
    }
    
    public static void RateUsClicked(int levelProgress)
    {
        var dict = new Dictionary<string, object>();
        dict.Add("level_progress", levelProgress);
        Analytics.CustomEvent("rate_us_clicked", dict);
    }

    public static void ShareClicked(int levelProgress)
    {
        var dict = new Dictionary<string, object>();
        dict.Add("level_progress", levelProgress);
        Analytics.CustomEvent("share_clicked", dict);
    }

    public static void VKButtonClicked()
    {
        Analytics.CustomEvent("vk_button_clicked");
    }

    public static void InstagramButtonClicked()
    {
        Analytics.CustomEvent("instagram_button_clicked");
    }
}
