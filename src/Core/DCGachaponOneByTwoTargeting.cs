public class DCGachaponOneByTwoTargeting : DCGachaponRectangleTargetting
{
	public DCGachaponOneByTwoTargeting (int pBoardWidth, int pBoardHeight, DiggyCubesGameScene pDcGameScene, DCGachapon pGachapon) :
			base (pBoardWidth, pBoardHeight, pDcGameScene, pGachapon, 1, 2)
	{
	}
}
