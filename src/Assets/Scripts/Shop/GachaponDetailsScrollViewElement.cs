public class GachaponDetailsScrollViewElement : uGachaElementDetails
{
}
