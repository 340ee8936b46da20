/*
 * Names the states a visitor can be in.
 */
namespace GameResources.Scripts.Unit.Visitor
{
    public enum VisitorState
    {
        Drinking,
        Saying,
        GettingHit
    }
}
