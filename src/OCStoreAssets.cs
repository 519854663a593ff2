using UnityEngine;
public class OCStoreAssets  {
	
}
