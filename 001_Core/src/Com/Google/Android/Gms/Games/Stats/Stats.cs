/*
 * Declares read-only access to per-player statistics and a way to load them. PlayerStats exposes
 * session, purchase, spend and churn figures as plain getters. Stats.loadPlayerStats takes a
 * GoogleApiClient and a bool and returns a PendingResult wrapping
 * Stats_LoadPlayerStatsResultObject. Stats_LoadPlayerStatsResult is a Result that also hands back
 * the loaded PlayerStats.
 */
using UnityEngine;

namespace Com.Google.Android.Gms.Games.Stats
{
    public interface PlayerStats
    {
        float getAverageSessionLength();

        float getChurnProbability();

        int getDaysSinceLastPlayed();
        
        int getNumberOfPurchases();
        
        int getNumberOfSessions();
        
        float getSessionPercentile();
        
        float getSpendPercentile();
        
        float getSpendProbability();

        float getHighSpenderProbability();

        float getTotalSpendNext28Days();
    }




    public interface Stats
    {
        Com.Google.Android.Gms.Common.Api.PendingResult<Com.Google.Android.Gms.Games.Stats.Stats_LoadPlayerStatsResultObject> loadPlayerStats(global::Com.Google.Android.Gms.Common.Api.GoogleApiClient arg_GoogleApiClient_1, bool arg_bool_2);
    }



    public interface Stats_LoadPlayerStatsResult : Com.Google.Android.Gms.Common.Api.Result
    {
       PlayerStats getPlayerStats();
    }
}
