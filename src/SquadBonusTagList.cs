/*
 * A serializable list of tags, all of which an actor must carry to match, plus an editor helper
 * that logs them separated by spaces.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class SquadBonusTagList
{
    public List<string> tags;

    public SquadBonusTagList()
    {
    }

    #region > ------------------------- Editor
    public void Log()
    {
        if (tags != null && tags.Count > 0)
        {
            string allTags = string.Empty;
            foreach (var item in tags)
            {
                allTags += item + " ";
            }

            Logger.Log(LogMode.Normal, LoggerLogType.None, allTags);
        }
    }
    #endregion

    #region > ---------------------------Interface
    /// <summary>
    /// Counts each tag found at least once among the actor's tags, stopping at the first hit so
    /// repeated actor tags count once. Tags [a,b] against actor tags [a,a,c] give 1 of 2 and fail.
    /// A null or empty tag list matches any actor.
    /// </summary>
    public bool IsMatchedTagsToActor(string[] _actorTags)
    {
        int localMatchCount = 0;
        if (tags != null && tags.Count > 0)
        {
            int tagsCountForCheck = tags.Count;
            for (int i = 0; i < tagsCountForCheck; i++)
            {
                string tagForCheck = tags[i];

                for (int j = 0; j < _actorTags.Length; j++)
                {
                    string currentActorTag = _actorTags[j];
                    if (currentActorTag == tagForCheck)
                    {
                        localMatchCount++;
                        break;
                    }
                }
            }

            if (localMatchCount != tagsCountForCheck)
            {
                return false;
            }
        }
        return true;
    }
    #endregion
}
