/*
 * String keys for the custom game property entry and its bind and cave ids.
 */
namespace ClientServerCommuns.Code
{
    public class PokerGameProperties
    {
        public const string PokerGameCustomProperties = "PokerGameProperty";
        public const string BindId = "BindId";
        public const string CaveId = "CaveId";
    }
}
