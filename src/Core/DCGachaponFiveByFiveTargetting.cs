public class DCGachaponFiveByFiveTargetting : DCGachaponRectangleTargetting
{
	public DCGachaponFiveByFiveTargetting (int pBoardWidth, int pBoardHeight, DiggyCubesGameScene pDcGameScene, DCGachapon pGachapon) :
			base (pBoardWidth, pBoardHeight, pDcGameScene, pGachapon, 5, 5)
	{
	}
}
