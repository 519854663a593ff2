public class DCGachaponFiveByOneTargeting : DCGachaponRectangleTargetting
{
	public DCGachaponFiveByOneTargeting (int pBoardWidth, int pBoardHeight, DiggyCubesGameScene pDcGameScene, DCGachapon pGachapon) :
			base (pBoardWidth, pBoardHeight, pDcGameScene, pGachapon, 5, 1)
	{
	}
}
