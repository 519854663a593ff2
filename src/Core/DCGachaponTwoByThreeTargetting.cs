public class DCGachaponTwoByThreeTargetting : DCGachaponRectangleTargetting
{
	public DCGachaponTwoByThreeTargetting (int pBoardWidth, int pBoardHeight, DiggyCubesGameScene pDcGameScene, DCGachapon pGachapon) :
			base (pBoardWidth, pBoardHeight, pDcGameScene, pGachapon, 2, 3)
	{
	}
}
