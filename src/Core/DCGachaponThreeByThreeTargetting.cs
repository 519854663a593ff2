public class DCGachaponThreeByThreeTargetting : DCGachaponRectangleTargetting
{
	public DCGachaponThreeByThreeTargetting (int pBoardWidth, int pBoardHeight, DiggyCubesGameScene pDcGameScene, DCGachapon pGachapon) :
			base (pBoardWidth, pBoardHeight, pDcGameScene, pGachapon, 3, 3)
	{
	}
}
