public class DCGachaponSevenByOneTargeting : DCGachaponRectangleTargetting
{
	public DCGachaponSevenByOneTargeting (int pBoardWidth, int pBoardHeight, DiggyCubesGameScene pDcGameScene, DCGachapon pGachapon) :
			base (pBoardWidth, pBoardHeight, pDcGameScene, pGachapon, 7, 1)
	{
	}
}
