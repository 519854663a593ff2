public class DCGachaponTripleRowTargetting : DCGachaponRectangleTargetting
{
	public DCGachaponTripleRowTargetting (int pBoardWidth, int pBoardHeight, DiggyCubesGameScene pDcGameScene, DCGachapon pGachapon) :
			base (pBoardWidth, pBoardHeight, pDcGameScene, pGachapon, WHOLE_BOARD, 3)
	{
	}
}
