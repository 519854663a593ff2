/*
 * Animator trigger and state names used for the fish cube animations, kept as string constants
 * grouped by purpose: fish cues, normal fish states, collect directions, conversion to each bomb
 * kind, bomb explosions, combo bombs, item collect and return to the active state.
 */
using UnityEngine;

/// <summary>
/// The constants are compiled into every place that uses them, so changing a value takes effect
/// only after those callers are rebuilt.
/// </summary>
public class DCCubeAnimTriggers {
	public const string NAME_FISH_DROP = "vcue_fish_drop";
	public const string NAME_FISH_CRY = "vcue_fish_crying";
	public const string NAME_FISH_ACTIVE = "active";

	public const string NORMAL_FISH_ACTIVE = "FishActiveTrigger";
	public const string NORMAL_FISH_IDLE = "FishIdleTrigger";
	public const string NORMAL_FISH_HINT = "FishHintTrigger";

	public const string NORMAL_FISH_COLLECT_RIGHT = "FishCollectRight";
	public const string NORMAL_FISH_COLLECT_LEFT = "FishCollectLeft";

	public const string TRANSITION_FISH_TO_BOMB = "FishToBombTransition";

	public const string CONVERT_AREA_BOMB = "FishToAreaBomb";
	public const string CONVERT_COLOR_BOMB = "FishToColorBomb";
	public const string CONVERT_HLINE_BOMB = "FishToHLineBomb";
	public const string CONVERT_VLINE_BOMB = "FishToVLineBomb";

	public const string EXPLODE_AREA_BOMB = "AreaBombExplode";
	public const string EXPLODE_COLOR_BOMB = "ColorBombExplode";
	public const string EXPLODE_HLINE_BOMB = "HLineBombExplode";
	public const string EXPLODE_VLINE_BOMB = "VLineBombExplode";

	public const string COMBO_TRIPLE_HLINE_BOMB = "TripleHLineBomb";
	public const string COMBO_TRIPLE_VLINE_BOMB = "TripleVLineBomb";
	public const string COMBO_SUPER_BOMB = "SuperBomb";
	public const string COMBO_CROSS_BOMB = "CrossBomb";

	public const string ITEM_COLLECT = "Destroy";

	public const string RETURN_TO_NORMAL = "ReturnToActive";
}
