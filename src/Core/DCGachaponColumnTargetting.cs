public class DCGachaponColumnTargetting : DCGachaponRectangleTargetting
{
	public DCGachaponColumnTargetting (int pBoardWidth, int pBoardHeight, DiggyCubesGameScene pDcGameScene, DCGachapon pGachapon) :
			base (pBoardWidth, pBoardHeight, pDcGameScene, pGachapon, 1, WHOLE_BOARD)
	{
	}
}
