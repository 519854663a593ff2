namespace BubbleGame
{
}
