public enum FLOW_DIRECTION
{
	LEFT,
	RIGHT,
	UP,
	DOWN
}
