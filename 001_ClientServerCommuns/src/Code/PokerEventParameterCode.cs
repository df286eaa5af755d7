namespace ClientServerCommuns.Code
{
    public enum PokerEventParameterCode : byte
    {
        GameAmount = 235,
        Card0 = 233,
        Card1 = 232,
        PokerGame = 204,
        Players = 202,
        WinnersId = 201,
        WinOnDrop = 200,
        WinAnimDuration = 199,
        PlayersCards = 198,
        Rank = 197,
        Amount = 196,
        ActorsNum = 195,
        PlayersProperties = 194,

        /// <summary>
        /// EventProperties Id du jeu 
        /// </summary>
        GameId = 193,

        BindId = 192,

        CreateGame = 191,

        CaveId = 190,

        GameType = 189,

        UserId = 188,

        PokerUserId = 187,

        GameOperation = 186,

        AllIn = 185,

        Message = 184,
    }
}
