namespace ClientServerCommuns.Code
{
    /// <summary>
    /// Negative values are server-side codes, zero is success, and positive values count down from
    /// 0x7FFF (32767).
    /// </summary>
    public enum PokerErrorCode : short
    {
        /// <summary>
        /// Negative codes cannot collide with the positive Photon range.
        /// </summary>
        OperationDenied = -3,               // not in Photon
        OperationInvalid = -2,              // not in Photon
        InternalServerError = -1,           // not in Photon

        #region Photon Error Codes

        /// <summary>(32767) Authentication failed. Possible cause: AppId is unknown to Photon (in cloud service).</summary>
        InvalidAuthentication = 0x7FFF,       // 32767
        /// <summary>(32766) GameId (name) already exists.</summary>
        GameIdAlreadyExists = 0x7FFF - 1,    // 32766
        /// <summary>(32765) Game is full.</summary>
        GameFull = 0x7FFF - 2,              // 32765
        /// <summary>(32764) Game is closed.</summary>
        GameClosed = 0x7FFF - 3,            // 32764
        /// <summary>
        /// 0x7FFF - 4 = 32763.
        /// </summary>
        AlreadyMatched = 0x7FFF - 4,        // 32763
        /// <summary>(32762) Not in use currently.</summary>
        ServerFull = 0x7FFF - 5,            // 32762
        /// <summary>(32761) User is blocked.</summary>
        UserBlocked = 0x7FFF - 6,           // 32761
        /// <summary>(32760) A random match could not be completed because no public room is currently available.</summary>
        NoMatchFound = 0x7FFF - 7,      // 32760
        /// <summary>
        /// 0x7FFF - 8 = 32759.
        /// </summary>
        RedirectRepeat = 0x7FFF - 8,        // 32759
        /// <summary>(32758) Join can fail if the room (name) is not existing (anymore).</summary>
        GameIdNotExists = 0x7FFF - 9,      // 32758
        /// <summary>(32757) Authorization on the Photon Cloud failed because the concurrent users (CCU) limit of the app's subscription is reached.</summary>
        MaxCcuReached = 0x7FFF - 10,         // 32757
        /// <summary>(32756) Authorization on the Photon Cloud failed because the app's subscription does not allow to use a particular region's server.</summary>
        InvalidRegion = 0x7FFF - 11,          // 32756

        #endregion

        /// <summary>
        /// Ok is zero, so it is the default value of an uninitialised PokerErrorCode.
        /// </summary>
        Ok = 0,

        /// <summary>
        /// The poker-specific codes resume at 0x7FFF - 13 (32754). 0x7FFF - 12 (32755) is not used
        /// by any member here.
        /// </summary>
        InvalidLoginRequest = 0x7FFF-13,          // 32754
        InvalidLogin = 0x7FFF-14,                 // 32753
        NoPokerUserId = 0x7FFF-15,                // 32752
        PokerUserIdNotFound = 0x7FFF-16,          // 32751
        NotEnoughMoney = 0x7FFF-17,               // 32750
        NoBindFound = 0x7FFF-18,                  // 32749
        WaitForRoomInWaitEvent = 0x7FFF-19,       // 32748
        PlayerNotFound = 0x7FFF-20,               // 32747
        OperationNeedLogin = 0x7FFF-21,           // 32746
        PositionInUse = 0x7FFF - 22,              // 32745
        RoomNotJoined = 0x7FFF - 23,              // 32744
        InsuffisanteAmount = 0x7FFF - 24,         // 32743
        NoCaveFound = 0x7FFF - 25,                // 32742
        CantSitWhenTournStarted = 0x7FFF - 26,    // 32741
        NoPlace = 0x7FFF - 27,                    // 32740
        WrongPassword = 0x7FFF - 28,              // 32739
        /// <summary>
        /// The lowest code so far is 32738, so a new code would take 0x7FFF - 30 (32737). Values
        /// must stay within the short range.
        /// </summary>
        PlayerAlreradyInRoom = 0x7FFF - 29,       // 32738

    }
}
