/*
 * Loads a named leaderboard through PlayfabWrapper, turns its entries into LeaderboardItemModel
 * rows, and caches the result per statistic name in a static dictionary shared by all instances. A
 * cached model is reused for 90 seconds if it was built for the same player on the same UTC day of
 * year. When the player is not among the returned top rows, a second request fetches the player's
 * own entry and appends it. Both failure paths call _onFail and leave the cache unchanged.
 */
using System;
using System.Collections.Generic;
using PlayFab;
using PlayFab.ClientModels;

public class LeaderboardModel
{
    public string Name;
    public string PlayfabID;
    public DateTime LastRefreshTime;
    public List<LeaderboardItemModel> Places;
}

public class Leaderboard
{
    const float CACHE_TIME_SECONDS = 90f;
    /// <summary>
    /// Static and created by the first constructor call, so every Leaderboard shares one cache, and
    /// ResetCache empties it for all of them. The same model instance that is cached is also handed
    /// to the success callback.
    /// </summary>
    static Dictionary<string, LeaderboardModel> leaderboards;

    public Leaderboard()
    {
        if (leaderboards == null)
        {
            leaderboards = new Dictionary<string, LeaderboardModel>();
        }
    }

    public void GetLeaderboard(string _statisticName, Action<LeaderboardModel> _onGetLeaderboardSuccess, Callbacks.EmptyCallback _onFail)
    {
        // Captured before the request, so the asynchronous callbacks mark rows and tag the cached
        // model with the player who was signed in when the call started.
        string currentPlayerPlayfabId = AccountManager.PlayFabId;
        if (IsCacheValid(_statisticName, AccountManager.PlayFabId))
        {
            _onGetLeaderboardSuccess(leaderboards[_statisticName]);
            return;
        }
        PlayfabWrapper.GetLeaderboardRequest(
          _statisticName,
          (result) =>
          {
              bool playerInTop = false;
              List<LeaderboardItemModel> places = new List<LeaderboardItemModel>();
              for (int i = 0; i < result.Leaderboard.Count; i++)
              {
                  PlayerLeaderboardEntry reslutEntry = result.Leaderboard[i];
                  // Position is shifted by one, so an entry at position 0 is displayed as 1.
                  LeaderboardItemModel model = new LeaderboardItemModel()
                  {
                      Name = reslutEntry.DisplayName,
                      Position = reslutEntry.Position + 1,
                      Score = reslutEntry.StatValue
                  };
                  if (reslutEntry.PlayFabId == currentPlayerPlayfabId)
                  {
                      playerInTop = true;
                      model.IsCurrentPlayer = true;
                      // Hides the separator line on the row just above the current player.
                      if (i > 0)
                      {
                          places[i - 1].ShowLine = false;
                      }
                  }
                  places.Add(model);
              }

              LeaderboardModel returnModel = new LeaderboardModel
              {
                  LastRefreshTime = DateTime.UtcNow,
                  Name = _statisticName,
                  PlayfabID = currentPlayerPlayfabId,
                  Places = places
              };

              // No second request is needed if the player was found, the board came back empty, or
              // no player is signed in. In the remaining case places is non-empty, so the
              // around-player branch can safely index its last row.
              if (playerInTop || result.Leaderboard.Count == 0 || AccountManager.PlayFabId == string.Empty)
              {
                  if (places.Count > 0)
                  {
                      places[places.Count - 1].ShowLine = false;
                  }
                  AddToCacheLeaderboardModel(returnModel);
                  _onGetLeaderboardSuccess(returnModel);
              }
              else
              {
                  PlayfabWrapper.GetLeaderboardAroundPlayer(
              _statisticName,
              currentPlayerPlayfabId,
              (aroundResult) =>
              {
                  // The extra row is used only when exactly one entry comes back and its score is
                  // above zero. Adding it moves the hidden line from the former last row; in every
                  // case the model is then cached and returned.
                  if (aroundResult.Leaderboard.Count == 1)
                  {
                      PlayerLeaderboardEntry reslutEntry = aroundResult.Leaderboard[0];
                      LeaderboardItemModel model = new LeaderboardItemModel()
                      {
                          Name = reslutEntry.DisplayName,
                          Position = reslutEntry.Position + 1,
                          Score = reslutEntry.StatValue,
                          ShowLine = true
                      };
                      if (reslutEntry.PlayFabId == currentPlayerPlayfabId)
                      {
                          model.IsCurrentPlayer = true;
                      }
                      if (reslutEntry.StatValue > 0)
                      {
                          places[places.Count - 1].ShowLine = false;
                          places.Add(model);
                      }
                  }
                  AddToCacheLeaderboardModel(returnModel);
                  _onGetLeaderboardSuccess(returnModel);
              },
             (arroundError) =>
             {
                 _onFail();
             });
              }
          }, (error) =>
          {
              _onFail();
          }
      );
    }
    public void ResetCache()
    {
        leaderboards.Clear();
    }

    void AddToCacheLeaderboardModel(LeaderboardModel _leaderboardModel)
    {
        if (leaderboards.ContainsKey(_leaderboardModel.Name))
        {
            leaderboards[_leaderboardModel.Name] = _leaderboardModel;
        }
        else
        {
            leaderboards.Add(_leaderboardModel.Name, _leaderboardModel);
        }
    }

    /// <summary>
    /// Returns false when nothing or null is cached, when the cached model belongs to another
    /// player id, or when it was refreshed on a different UTC day of year. Otherwise it is valid
    /// while under 90 seconds old: a refresh 60 s ago gives true, and one 100 s ago gives false. A
    /// refresh at 23:59:30 becomes stale after midnight even inside the window.
    /// </summary>
    bool IsCacheValid(string _statisticName, string _playfabID)
    {
        if (leaderboards.ContainsKey(_statisticName))
        {
            var cachedLeaderboard = leaderboards[_statisticName];
            if (cachedLeaderboard == null)
            {
                return false;
            }
            if (cachedLeaderboard.PlayfabID != _playfabID)
            {
                return false;
            }
            if (DateTime.UtcNow.DayOfYear != cachedLeaderboard.LastRefreshTime.DayOfYear)
            {
                return false;
            }
            if ((DateTime.UtcNow - cachedLeaderboard.LastRefreshTime).TotalSeconds < CACHE_TIME_SECONDS)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Joins the two enum names with an underscore; for example, values Foo and Bar give "Foo_Bar".
    /// </summary>
    public static string GetLeaderboardName(LeaderboardTabEnum _leaderboardTabEnum, LeaderboardType _leaderboardType)
    {
        return string.Format("{0}_{1}", _leaderboardTabEnum.ToString(), _leaderboardType.ToString());
    }
}
