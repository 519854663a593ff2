public interface ILottoGenerator
{
	bool GetLottoResult();

	double WaitingTimeInHour();
}
