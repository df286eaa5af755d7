/*
 * Empty public class with no members; it carries no data.
 */
namespace ClientServerCommuns.Code
{
    public class ActorProperiesKey
    {
    }
}
