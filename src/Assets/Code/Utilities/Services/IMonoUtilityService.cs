using System.Collections;

namespace NorneRel.Utilities.Mono
{
	/** A service updated every frame by the MonoUtility's main coroutine **/
	public interface IMonoUtilityService
	{
		IEnumerator Update(float deltaTime);
	}
}
