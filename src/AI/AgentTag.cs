/*
 * Names the kinds of AI agents, numbered from 1, so the default value 0 matches no member.
 */
namespace Galdelio.Assets.Code.Galdelio.AI
{
    public enum AgentTag
    {
        Player = 1,
        Marauder = 2,
        Tackety = 3,
        Cantankeri = 4,
        ScriveSpinster = 5,
        ChoristerBee = 6,
        Locomotive = 7,
        Organic = 8,
        Rammer = 9
    }
}
