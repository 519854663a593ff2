public class DCGachaponSixByOneTargeting : DCGachaponRectangleTargetting
{
	public DCGachaponSixByOneTargeting (int pBoardWidth, int pBoardHeight, DiggyCubesGameScene pDcGameScene, DCGachapon pGachapon) :
			base (pBoardWidth, pBoardHeight, pDcGameScene, pGachapon, 6, 1)
	{
	}
}
