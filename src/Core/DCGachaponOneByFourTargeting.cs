public class DCGachaponOneByFourTargeting : DCGachaponRectangleTargetting
{
	public DCGachaponOneByFourTargeting (int pBoardWidth, int pBoardHeight, DiggyCubesGameScene pDcGameScene, DCGachapon pGachapon) :
			base (pBoardWidth, pBoardHeight, pDcGameScene, pGachapon, 1, 4)
	{
	}
}
