public class DCGachaponThreeByTwoTargeting : DCGachaponRectangleTargetting
{
	public DCGachaponThreeByTwoTargeting (int pBoardWidth, int pBoardHeight, DiggyCubesGameScene pDcGameScene, DCGachapon pGachapon) :
			base (pBoardWidth, pBoardHeight, pDcGameScene, pGachapon, 3, 2)
	{
	}
}
