/*
 * Byte keys for the parameters carried by poker events and operations. They fall in two separate
 * ranges, 184–235 and 1–26, so a new code must not reuse a value from either range.
 */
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

        /// <summary>
        /// This lower block runs 1 to 26 in alphabetical order of name. Message (184) and Messages
        /// (20) are different keys.
        /// </summary>
        ActorNumber = 1,
        AvatarID = 2,
        BaseGame = 3,
        BasePlayers = 4,
        BetAmount = 5,
        CurencyPacks = 6,
        CustomGameProperty = 7,
        CustomProperty = 8,
        DeviceId = 9,
        Extra = 10,
        FaceBookId = 11,
        FirstName = 12,
        GainRate = 13,
        GetMessages = 14,
        Gifts = 15,
        ItemId = 16,
        ListBind = 17,
        ListCave = 18,
        LoginMode = 19,
        Messages = 20,
        NameChanged = 21,
        NbRoundPerTournamentSitNGo = 22,
        PlayerProperties = 23,
        Position = 24,
        SitAuto = 25,
        VirtualCurrencyPacks = 26,
    }
}
