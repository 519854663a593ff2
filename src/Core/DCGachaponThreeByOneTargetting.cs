public class DCGachaponThreeByOneTargetting : DCGachaponRectangleTargetting
{
	public DCGachaponThreeByOneTargetting (int pBoardWidth, int pBoardHeight, DiggyCubesGameScene pDcGameScene, DCGachapon pGachapon) :
			base (pBoardWidth, pBoardHeight, pDcGameScene, pGachapon, 3, 1)
	{
	}
}
