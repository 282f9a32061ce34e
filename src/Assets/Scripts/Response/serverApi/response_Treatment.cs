/*
 * Serializable reply with an array of abnormal_result entries, each tied to a character stack by
 * id, plus the updated character stacks.
 */
using System;
using trn;

namespace response
{
	[Serializable]
	public class response_Treatment : response.ResponseBase
	{
		public	abnormal_result[]	abnormal_result;					// 治療結果
		public	CharacterStack		trn_character_stack;				// キャラスタック
	}

	[Serializable]
	public class abnormal_result
	{
		public string id;												// キャラスタックID
		public string status;											// 1:成功
		public string dead_flg;											// 失敗時の状態
	}
}
