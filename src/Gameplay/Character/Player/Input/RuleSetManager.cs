using Rewired;
using Utility;

namespace Gameplay.Character.Player.Input
{
    /// <summary>
    /// Switches the Rewired rule set, so only the actions of the enabled rule set reach the game.
    /// </summary>
    public class RuleSetManager : MonoBehaviourSingleton<RuleSetManager>
    {
        /// <summary>
        /// Makes the given rule set the only one player 0 obeys; the rule set is found by its name.
        /// </summary>
        public void EnableRuleSet(RuleSet ruleSet)
        {
            var mapEnabler = ReInput.players.GetPlayer(0).controllers.maps.mapEnabler;
            mapEnabler.ruleSets.Clear();
            mapEnabler.ruleSets.Add(ReInput.mapping.GetMapEnablerRuleSetInstance($"{ruleSet}"));
            mapEnabler.Apply();
        }
    }
}
