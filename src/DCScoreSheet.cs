using UnityEngine;


/// <summary>
/// Point values for scoring. By the comments below, a 7-cube match would score 500 + 2 × 50 = 600.
/// </summary>
public class DCScoreSheet{

	//Match Of 3
	public const int MATCH_OF_3 = 150;
	//Match Of 4
	public const int MATCH_OF_4 = 300;
	//Match Of 5
	public const int MATCH_OF_5 = 500;
	//For cubes that score passed the 5th 
	public const int CUBES_AFTER_5 = 50;
	//Max for any resource expected to transform to bombs be it line or color. X cubes which may vary depending from where bombs are being created, e.i. match3, match4 or match5. Prioritizing this will evitably lower the TOTAL_TRANSFORMED_CUBES. latest = 5
	public const int CUBE_MAX_BEFORE_EXCESS = 5;

	//Bomb Line Creation
	public const int BOMB_LINE_CREATION = 100;
	//Bomb Color Creation
	public const int BOMB_COLOR_CREATION = 250; 
	//Bomb Area Creation
	public const int BOMB_AREA_CREATION = 150; 

	//Bomb Line Explosion
	public const int BOMB_LINE_EXPLOSION = 200; 
	//Bomb Color Explosion
	public const int BOMB_COLOR_EXPLOSION = 500; 
	//Bomb Area Explosion
	public const int BOMB_AREA_EXPLOSION = 250; 

	public const int MOVES_COMP_SCORE = 1500;

	public const int EEL_TARGET_POINTS = 100;

	public const int GACHA_TARGET_POINTS = 50;
    
}
