/*
 * Adds preference points to each move whose destination Y equals the largest Y in the list, then
 * reports success.
 */
using System.Collections.Generic;
using System.Linq;

public class DeepestCombinationFilter : CombinationFilter {
	public DeepestCombinationFilter() {
		m_PreferencePoints = 1;
		m_sName = "Deepest Combination Chance";
		m_Chance = 100.0f;
	}

	public override string Name {
		get { return m_sName; }
		set { m_sName = value; }
	}

	public override float Chance {
		get{ return m_Chance; }
		set{ m_Chance = value; }
	}

	public override bool Exec(List<GameBoard<UnityEngine.Transform>.PossibleMove> Moves) {
		// LINQ Max throws on an empty list, so at least one move must be passed; ties all receive
		// points.
		uint fMax = Moves.Max(x => x.To.Y);
		foreach (GameBoard<UnityEngine.Transform>.PossibleMove Move in Moves) {
			if (Move.To.Y >= fMax)
				Move.iImportanceLevel += m_PreferencePoints;
		}

		return true;
	}
}
