public class DCGachaponFiveByFourTargeting : DCGachaponRectangleTargetting
{
	public DCGachaponFiveByFourTargeting (int pBoardWidth, int pBoardHeight, DiggyCubesGameScene pDcGameScene, DCGachapon pGachapon) :
			base (pBoardWidth, pBoardHeight, pDcGameScene, pGachapon, 5, 4)
	{
	}
}
