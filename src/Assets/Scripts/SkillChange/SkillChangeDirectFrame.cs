using UnityEngine;

namespace SkillChange
{
	/// <summary>
	/// 継承演出の処理.
	/// </summary>
	public class SkillChangeDirectFrame : MonoBehaviour
	{
		//スクリーンをタップしてから一定時間はスキップ無効.
		private const float SKIP_VALID_TIME = 0.5f;

		//演出ステージへのポインタ
		[SerializeField]
		private SkillChangeDirectStage DirectStage;
		//タップスキップ用
		[SerializeField]
		private ClickCallback clickCallback;

		/// <summary>
		/// Time.time at the last enable. A tap less than SKIP_VALID_TIME after it is ignored:
		/// enabled at 10.0, a tap at 10.3 does nothing and a tap at 10.6 closes.
		/// </summary>
		private float keepTime;

		// Use this for initialization
		private void OnEnable()
		{
			//タップ有効開始時間セーブ
			keepTime = Time.time;

			//タップスキップ
			clickCallback.SetCallback(OnClickSkip);
		}

		/// <summary>
		/// スキップボタン.
		/// </summary>
		private void OnClickSkip()
		{
			//一定時間はスキップ不可
			if (Time.time - keepTime < SKIP_VALID_TIME)
			{
				return;
			}

			AnimationEnd();

		}

		/// <summary>
		/// メッセージの再生が終了したときの処理.
		/// </summary>
		public void AnimationEnd()
		{
			DirectStage.Close();
		}
	}
}
