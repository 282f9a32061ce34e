/// <summary>
/// 確率判定
/// </summary>
public static class Probability
{
	/// <summary>
	/// p (0～1) の確率で true
	/// </summary>
	public static bool IsHit(float p)
	{
		return UnityEngine.Random.value < p;
	}
}
