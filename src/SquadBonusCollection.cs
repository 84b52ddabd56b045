/*
 * Stores squad bonus definitions and finds which ones a selected group of characters activates.
 * Bonuses are kept in a list and indexed by ID on request. Matching asks each bonus for its match
 * element and keeps the strong matches. In partial mode it also pairs bonuses that fit
 * complementary halves of a four-bit slot mask into combined models. The non-partial mode feeds
 * GetCharactersThatIncreaseSquadBonusMatching, which finds the best current match count and
 * returns the candidates that would raise it by one.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class SquadBonusCollection
{
    /// <summary>
    /// Match count that qualifies a bonus in non-partial mode, alongside counts of 3 or more.
    /// </summary>
    private const int MIN_MATCHES_TO_ADD_SQUAD_BONUS = 2;

    public List<SquadBonusModel> ListOfSquadBonus;
	
	/// <summary>
	/// Null until ConvertListToDictionary runs, so any lookup before that returns null.
	/// </summary>
	private Dictionary<int, SquadBonusModel> parsedDictionary;
	
	public SquadBonusCollection()
	{
		ListOfSquadBonus = new List<SquadBonusModel>();
	}
	
	public void ConvertListToDictionary()
	{
		parsedDictionary = new Dictionary<int, SquadBonusModel>();
		foreach (var bonus in ListOfSquadBonus)
		{
			// A duplicate ID keeps the later entry in list order and logs an error instead of
			// throwing.
			if (parsedDictionary.ContainsKey(bonus.ID))
			{
				Logger.Log(LogMode.Error, LoggerLogType.Parsing, "same ID for squad bonus = ", bonus.ID, " override");
				parsedDictionary[bonus.ID] = bonus;
			}
			else
			{
				parsedDictionary.Add(bonus.ID, bonus);
			}
		}
	}
	
	public SquadBonusModel GetSquadBonusById(int id)
	{
		if (parsedDictionary == null)
		{
			Logger.Log(LogMode.Error, LoggerLogType.Parsing, "dictionary is not converted from list");
			return null;
		}
		if (parsedDictionary.ContainsKey(id))
			return parsedDictionary[id];
		else
		{
			Logger.Log(LogMode.Error, LoggerLogType.Parsing, "dictionary has not squad bonus with ID = ", id);
			return null;
		}
	}
	
	public void Log()
	{
		if (ListOfSquadBonus != null)
		{
			if (ListOfSquadBonus.Count > 0)
			{
				Debug.Log ("ListOfSquadBonus:" + ListOfSquadBonus.Count);
				foreach (var squadBonus in ListOfSquadBonus)
				{
					squadBonus.Log ();
				}
			}
		}
	}

    public List<SquadBonusMatchModel> FindAllCompatibleBonusForSquad(List<CharacterModel> _selectedCharacters)
    {
        var result = FindAllCompatibleSquadBonusForSquadAndSquadBonusList(_selectedCharacters, ListOfSquadBonus);
        // Negating the enum value sorts by descending rarity; OrderBy is stable, so equal rarities
        // keep their match order.
        return result.OrderBy(x => -(int)x.Rarity).ToList();
    }

    /// <summary>
    /// Returns single-bonus models for strong matches and, when _partial is true, combined models
    /// for bonuses that split the slots between them; each result has a distinct model ID.
    /// </summary>
    private List<SquadBonusMatchModel> FindAllCompatibleSquadBonusForSquadAndSquadBonusList(List<CharacterModel> _selectedCharacters, List<SquadBonusModel> _squadBonusList, bool _partial = true)
    {
        Dictionary<int, List<SquadBonusMatchElementModel>> partMatchingResult = new Dictionary<int, List<SquadBonusMatchElementModel>>();
        
        // Creates one empty candidate list per mask in the table, six in all.
        for (int i = 0; i < partSquadBonusMatches.GetLength(0); i++)
        {
            for (int j = 0; j < partSquadBonusMatches.GetLength(1); j++)
            {
                int part = partSquadBonusMatches[i, j];
                partMatchingResult.Add(part, new List<SquadBonusMatchElementModel>());
            }
        }

        List<SquadBonusMatchModel> matchModelsList = new List<SquadBonusMatchModel>();
        Dictionary<string, SquadBonusMatchModel> matchModelsDictionary = new Dictionary<string, SquadBonusMatchModel>();
        for (int i = 0; i < _squadBonusList.Count; i++)
        {
            SquadBonusMatchElementModel resultModel = _squadBonusList[i].GetSquadBonusMatchModelForSquadActorList(_selectedCharacters);
            // Three or more matches earn a single-bonus model in either mode;
            // matchModelsDictionary.Add throws if two bonuses in the list share an ID.
            if (resultModel.MaxMatchFound >= 3)
            {
                SquadBonusMatchModel model = new SquadBonusMatchModel(resultModel.SquadBonusModel, resultModel.MaxMatchFound);
                matchModelsList.Add(model);
                matchModelsDictionary.Add(model.ID, model);
            }
            if (_partial)
            {
                for (int j = 0; j < partSquadBonusMatches.GetLength(0); j++)
                {
                    for (int k = 0; k < partSquadBonusMatches.GetLength(1); k++)
                    {
                        int part = partSquadBonusMatches[j, k];										
                        // A bonus joins a mask's list when one of its match combinations covers
                        // every bit of that mask, and the same bonus can join several lists.
                        if (resultModel.CanFitInSlots(part))
                        {							
                            partMatchingResult[part].Add(resultModel);
                        }
                    }
                }
            }
            else
            {
                // Exactly 2 matches also counts here, so non-partial results hold every bonus with
                // 2 or more matches.
                if (resultModel.MaxMatchFound == MIN_MATCHES_TO_ADD_SQUAD_BONUS)
                {
                    SquadBonusMatchModel model = new SquadBonusMatchModel(resultModel.SquadBonusModel, resultModel.MaxMatchFound);
                    matchModelsList.Add(model);
                    matchModelsDictionary.Add(model.ID, model);
                }
            }
        }

        if (_partial)
        {
            // Each row holds two disjoint masks that together cover four bits, such as 3 (0011)
            // and 12 (1100).
            for (int j = 0; j < partSquadBonusMatches.GetLength(0); j++)
            {
                int firstPart = partSquadBonusMatches[j, 0];
                int secondPart = partSquadBonusMatches[j, 1];
                // If either half has no candidate, no pair is possible, so the candidates of the
                // other half are added alone with their own match count and rarity.
                if (partMatchingResult[firstPart].Count == 0 || partMatchingResult[secondPart].Count == 0)
                {
                    for (int i = 0; i < partMatchingResult[firstPart].Count; i++)
                    {
                        var resultModel = partMatchingResult[firstPart][i];
                        SquadBonusMatchModel model = new SquadBonusMatchModel(resultModel.SquadBonusModel, resultModel.MaxMatchFound);
                        // Skips bonuses already added by the three-match pass, since their model
                        // ID is the same bonus ID.
                        if (!matchModelsDictionary.ContainsKey(model.ID))
                        {
                            matchModelsList.Add(model);
                            matchModelsDictionary.Add(model.ID, model);
                        }
                    }
                    
                    for (int i = 0; i < partMatchingResult[secondPart].Count; i++)
                    {
                        var resultModel = partMatchingResult[secondPart][i];
                        SquadBonusMatchModel model = new SquadBonusMatchModel(resultModel.SquadBonusModel, resultModel.MaxMatchFound);
                        if (!matchModelsDictionary.ContainsKey(model.ID))
                        {
                            matchModelsList.Add(model);
                            matchModelsDictionary.Add(model.ID, model);
                        }
                    }
                }
                else
                {
                    for (int l = 0; l < partMatchingResult[firstPart].Count; l++)
                    {
                        var resultModel1 = partMatchingResult[firstPart][l];
                        for (int k = 0; k < partMatchingResult[secondPart].Count; k++)
                        {
                            var resultModel2 = partMatchingResult[secondPart][k];
                            // A bonus that fits both halves is not paired with itself.
                            if (resultModel1.SquadBonusModel.ID != resultModel2.SquadBonusModel.ID)
                            {
                                // Bonus A in the first half and bonus B in the second give the ID
                                // "A_B" after sorting, so when another row finds the same pair the
                                // ID check drops it.
                                SquadBonusMatchModel model = new SquadBonusMatchModel(resultModel1.SquadBonusModel, resultModel2.SquadBonusModel);
                                if (!matchModelsDictionary.ContainsKey(model.ID))
                                {
                                    matchModelsList.Add(model);
                                    matchModelsDictionary.Add(model.ID, model);
                                }
                            }
                        }
                    }
                }
            }
        }
        return matchModelsList;
    }

    public List<CharacterModel> GetCharactersThatIncreaseSquadBonusMatching(List<CharacterModel> _currentCharacterList, List<CharacterModel> _selectedCharacters)
    {
        List <CharacterModel> characterList = new List<CharacterModel>();
        //find all squad bonus condition
        List<SquadBonusMatchModel> result = FindAllCompatibleSquadBonusForSquadAndSquadBonusList(_selectedCharacters, ListOfSquadBonus, false);
        int maxSquadBonusMatchCount = 0;
        for (int i = 0; i < result.Count; i++)
        {
            if (result[i].MaxMatches > maxSquadBonusMatchCount)
            {
                maxSquadBonusMatchCount = result[i].MaxMatches;
            }
        }
        // If the best match is 2, reached by bonus X, the method returns the candidates that bring
        // X to 3 when added to the selection.
        if (maxSquadBonusMatchCount >= 2)
        {
            List<SquadBonusModel> matchedSquadBonusModels = new List<SquadBonusModel>();
            for (int i = 0; i < result.Count; i++)
            {
                if (result[i].MaxMatches == maxSquadBonusMatchCount)
                {
                    // Null for combined models, so they are skipped.
                    SquadBonusModel sbModel = result[i].UniqueSquadBonusModel;
                    if (sbModel != null)
                    {
                        matchedSquadBonusModels.Add(sbModel);
                    }
                }
            }
            // Reused for each candidate so that only one temporary list is allocated.
            List <CharacterModel> tmpSquadCharacteList = new List<CharacterModel>();
            for (int i = 0; i < _currentCharacterList.Count; i++)
            {
                var character = _currentCharacterList[i];
                tmpSquadCharacteList.Clear();
                tmpSquadCharacteList.AddRange(_selectedCharacters);
                tmpSquadCharacteList.Add(character);
                // Requires max + 1 matches only for the bonuses tied at the current best, so
                // raising a weaker bonus does not count.
                if (IsHasCompatibleSquadBonusForSquadAndSquadBonusList(tmpSquadCharacteList, matchedSquadBonusModels, maxSquadBonusMatchCount + 1))
                {
                    characterList.Add(character);
                }
            }
        }
        return characterList;
    }

    private bool IsHasCompatibleSquadBonusForSquadAndSquadBonusList(List<CharacterModel> _selectedCharacters, List<SquadBonusModel> _squadBonusList, int _squadMatchCountMinFilter)
    {
        for (int i = 0; i < _squadBonusList.Count; i++)
        {
            SquadBonusMatchElementModel resultModel = _squadBonusList[i].GetSquadBonusMatchModelForSquadActorList(_selectedCharacters);
            // Stops at the first bonus that reaches the filter; an empty bonus list gives false.
            if (resultModel.MaxMatchFound >= _squadMatchCountMinFilter)
            {
                return true;
            }
        }
        return false;
    }

    private static readonly int[,] partSquadBonusMatches = new int[,]
    {
        {3 , 12},
        {5 , 10},
        {9 , 6}
    }; // possible parts combination
}
