namespace ClientServerCommuns.Code
{
    /// <summary>
    /// The poker operations. The codes stay below those that the load balancing layer uses for
    /// its own operations, since the client switches on every response it gets.
    /// </summary>
    public enum OperationCode : byte
    {
        Login = 1,
        GetLastLoginMode = 2,
        LoginPlayer = 3,
        GetListBinds = 4,
        GetStore = 5,
        JoinGame = 6,
        SetPosition = 7,
        Drop = 8,
        Call = 9,
        Raise = 10,
        SetAvatarId = 11,
        SetPlayerName = 12,
        Buy = 13,
    }
}
