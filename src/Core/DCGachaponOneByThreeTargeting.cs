public class DCGachaponOneByThreeTargeting : DCGachaponRectangleTargetting
{
	public DCGachaponOneByThreeTargeting (int pBoardWidth, int pBoardHeight, DiggyCubesGameScene pDcGameScene, DCGachapon pGachapon) :
			base (pBoardWidth, pBoardHeight, pDcGameScene, pGachapon, 1, 3)
	{
	}
}
