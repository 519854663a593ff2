public class DCGachaponOneByFiveTargeting : DCGachaponRectangleTargetting
{
	public DCGachaponOneByFiveTargeting (int pBoardWidth, int pBoardHeight, DiggyCubesGameScene pDcGameScene, DCGachapon pGachapon) :
			base (pBoardWidth, pBoardHeight, pDcGameScene, pGachapon, 1, 5)
	{
	}
}
