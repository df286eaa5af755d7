namespace Assets.Scripts.Utils
{
    public static class DisplayInfo
    {
        /// <summary>
        /// Whether the screen is large enough for four tables at once; it always is here.
        /// </summary>
        public static bool CanShowFourParty()
        {
            return true;
        }
    }
}
