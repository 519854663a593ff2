public class DCGachaponRowTargetting : DCGachaponRectangleTargetting
{
	public DCGachaponRowTargetting (int pBoardWidth, int pBoardHeight, DiggyCubesGameScene pDcGameScene, DCGachapon pGachapon) :
			base (pBoardWidth, pBoardHeight, pDcGameScene, pGachapon, WHOLE_BOARD, 1)
	{
	}
}
