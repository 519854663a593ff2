public class DCGachaponFourByOneTargeting : DCGachaponRectangleTargetting
{
	public DCGachaponFourByOneTargeting (int pBoardWidth, int pBoardHeight, DiggyCubesGameScene pDcGameScene, DCGachapon pGachapon) :
			base (pBoardWidth, pBoardHeight, pDcGameScene, pGachapon, 4, 1)
	{
	}
}
