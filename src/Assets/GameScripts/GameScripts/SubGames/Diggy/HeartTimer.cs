public class HeartTimer : uHeartTimer
{
}
