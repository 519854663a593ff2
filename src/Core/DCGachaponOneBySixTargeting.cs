public class DCGachaponOneBySixTargeting : DCGachaponRectangleTargetting
{
	public DCGachaponOneBySixTargeting (int pBoardWidth, int pBoardHeight, DiggyCubesGameScene pDcGameScene, DCGachapon pGachapon) :
			base (pBoardWidth, pBoardHeight, pDcGameScene, pGachapon, 1, 6)
	{
	}
}
