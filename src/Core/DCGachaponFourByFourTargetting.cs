public class DCGachaponFourByFourTargetting : DCGachaponRectangleTargetting
{
	public DCGachaponFourByFourTargetting (int pBoardWidth, int pBoardHeight, DiggyCubesGameScene pDcGameScene, DCGachapon pGachapon) :
			base (pBoardWidth, pBoardHeight, pDcGameScene, pGachapon, 4, 4)
	{
	}
}
