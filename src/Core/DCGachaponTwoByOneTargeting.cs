public class DCGachaponTwoByOneTargeting : DCGachaponRectangleTargetting
{
	public DCGachaponTwoByOneTargeting (int pBoardWidth, int pBoardHeight, DiggyCubesGameScene pDcGameScene, DCGachapon pGachapon) :
			base (pBoardWidth, pBoardHeight, pDcGameScene, pGachapon, 2, 1)
	{
	}
}
