/*
 * An empty MonoBehaviour that can only be attached as a component.
 */
using UnityEngine;

public class StateController : MonoBehaviour
{
}
