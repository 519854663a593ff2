/*
 * Abstract base for components that adjust the importance of a list of possible moves in place,
 * with a chance and name.
 */
using UnityEngine;
using System.Collections.Generic;

public abstract class CombinationFilter : MonoBehaviour {
	[Range(0,100)]
	public float		m_Chance;
	public int			m_PreferencePoints;

	protected string	m_sName;

	public abstract bool Exec(List<GameBoard<Transform>.PossibleMove> Moves);
	
	public abstract float Chance { get; set; }
	public abstract string Name { get; set; }
}
