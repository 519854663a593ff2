public class DCGachaponTripleColumnTargetting : DCGachaponRectangleTargetting
{
	public DCGachaponTripleColumnTargetting (int pBoardWidth, int pBoardHeight, DiggyCubesGameScene pDcGameScene, DCGachapon pGachapon) :
			base (pBoardWidth, pBoardHeight, pDcGameScene, pGachapon, 3, WHOLE_BOARD)
	{
	}
}
