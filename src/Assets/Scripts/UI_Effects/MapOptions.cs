using UnityEngine;

public class MapOptions : DCUIComponent
{
}
