public class DCGachaponEntireBoardTargetting : DCGachaponRectangleTargetting
{
	public DCGachaponEntireBoardTargetting (int pBoardWidth, int pBoardHeight, DiggyCubesGameScene pDcGameScene, DCGachapon pGachapon) :
			base (pBoardWidth, pBoardHeight, pDcGameScene, pGachapon, WHOLE_BOARD, WHOLE_BOARD)
	{
	}
}
