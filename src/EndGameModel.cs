/*
 * Carries end-of-round results: state, parcels, coin and gem counts, character lists and collected
 * tickets.
 */
using System.Collections.Generic;

public class EndGameModel
{
    public EndGameState endGameState;
    public List<ParcelModel> parcels;
    public int coinsCount;
    public int gemsCount;
    public List<string> deadCharacters;
    public List<string> usedCharacters;
    public ColectedLootInfo colectedLootInfo;
}
