// MobaScoring, PermadeathScoring, SoccerScoring, TeamFlagScoring and Unicorn import Chainsaw but use
// nothing from it; the namespace only has to exist.
namespace Chainsaw
{
}
